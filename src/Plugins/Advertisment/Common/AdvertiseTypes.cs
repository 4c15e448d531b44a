/*
 * Kinds of ad a caller can request; only rewarded video exists.
 */
namespace Plugins.Advertisment.Common
{
    public enum AdvertiseTypes
    {
        REWARDED_VIDEO
    }
}
