// Stand-in for the maker's PG.Billing.Verification data types: the purchase to verify and the verifier's settings.
namespace PG.Billing.Verification
{
    public enum VerificationResult
    {
        Verified,
        Failed,
        ConnectionFailed
    }

    public enum PurchaseType
    {
        INAPP
    }

    public enum StoreType
    {
        GooglePlay
    }

    public interface IPurchaseData
    {
        string ProductID { get; }
        string Token { get; }
    }

    public class VerificationData : IPurchaseData
    {
        public VerificationData(string productId, string token, string account, PurchaseType purchaseType, StoreType storeType)
        {
            ProductID = productId;
            Token = token;
        }

        public string ProductID { get; }
        public string Token { get; }
    }

    public class VerificationTimers
    {
        public VerificationTimers(float delay, float maxVerificationTime, float reconnectionTime)
        {
        }
    }

    public class ConnectionInfo
    {
        public ConnectionInfo(string address, int port)
        {
        }
    }

    /// <summary>Names a certificate in Resources; it is never loaded, as nothing is sent.</summary>
    public class ResourcesCertificateStorage
    {
        public ResourcesCertificateStorage(string path, string password)
        {
        }
    }
}
