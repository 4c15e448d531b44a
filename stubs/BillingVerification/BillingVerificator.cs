// Stand-in for the maker's PG.Billing.Verification.BillingVerificator: no server is reached and every purchase is refused.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PG.Billing.Verification
{
    public class BillingVerificator : MonoBehaviour
    {
        private readonly List<VerificationData> _refused = new List<VerificationData>();

        public event Action<VerificationResult, IPurchaseData> OnVerificationResult;

        public int Rounds { get; private set; }
        public VerificationTimers Timers { get; private set; }
        public ConnectionInfo Connection { get; private set; }
        public ResourcesCertificateStorage Certificates { get; private set; }

        /// <summary>The purchases asked about so far, all refused.</summary>
        public IReadOnlyList<VerificationData> Refused => _refused;

        public void Setup(int rounds, VerificationTimers timers, ConnectionInfo connection, ResourcesCertificateStorage certificates)
        {
            Rounds = rounds;
            Timers = timers;
            Connection = connection;
            Certificates = certificates;
        }

        public void WritePurchaseData(VerificationData data)
        {
            _refused.Add(data);
            Debug.Log("[BillingVerificator] Refused " + data.ProductID);
            OnVerificationResult?.Invoke(VerificationResult.Failed, data);
        }
    }
}
