using Patterns.Portable.UI.UIController;
using UnityEngine;

namespace Patterns.Bundles_Downloader.AssetBundleManager
{
    /// <summary>
    /// Panel for the bundle download: a status line and a progress bar, both optional.
    /// </summary>
    public class BundleManagerUIController : UIController
    {
        public UnityEngine.UI.Text Status;
        public UnityEngine.UI.Slider Progress;

        public void SetStatus(string text)
        {
            if (Status)
                Status.text = text;
        }

        public void SetProgress(float value)
        {
            if (Progress)
                Progress.value = Mathf.Clamp01(value);
        }
    }
}
