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
            Account = account;
            PurchaseType = purchaseType;
            StoreType = storeType;
        }

        public string ProductID { get; }
        public string Token { get; }
        public string Account { get; }
        public PurchaseType PurchaseType { get; }
        public StoreType StoreType { get; }
    }

    public class VerificationTimers
    {
        public VerificationTimers(float delay, float maxVerificationTime, float reconnectionTime)
        {
            Delay = delay;
            MaxVerificationTime = maxVerificationTime;
            ReconnectionTime = reconnectionTime;
        }

        public float Delay { get; }
        public float MaxVerificationTime { get; }
        public float ReconnectionTime { get; }
    }

    public class ConnectionInfo
    {
        public ConnectionInfo(string address, int port)
        {
            Address = address;
            Port = port;
        }

        public string Address { get; }
        public int Port { get; }
    }

    /// <summary>Names a certificate in Resources; it is never loaded, as nothing is sent.</summary>
    public class ResourcesCertificateStorage
    {
        public ResourcesCertificateStorage(string path, string password)
        {
            Path = path;
            Password = password;
        }

        public string Path { get; }
        public string Password { get; }
    }
}
