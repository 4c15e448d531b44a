// Stand-in for the maker's PG.Billing.Verification.BillingVerificator: no server is reached and every purchase is refused.
using System;
using UnityEngine;

namespace PG.Billing.Verification
{
    public class BillingVerificator : MonoBehaviour
    {
        public event Action<VerificationResult, IPurchaseData> OnVerificationResult;

        public void Setup(int rounds, VerificationTimers timers, ConnectionInfo connection, ResourcesCertificateStorage certificates)
        {
        }

        public void WritePurchaseData(VerificationData data)
        {
            Debug.Log("[BillingVerificator] Refused " + data.ProductID);
            OnVerificationResult?.Invoke(VerificationResult.Failed, data);
        }
    }
}
