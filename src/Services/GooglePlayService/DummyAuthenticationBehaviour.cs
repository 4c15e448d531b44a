using UnityEngine;

namespace Services.GooglePlayService
{
    /// <summary>
    /// Used where no game service exists: sign-in never connects and every attempt reports a
    /// failure.
    /// </summary>
    public class DummyAuthenticationBehaviour : AbstractAuthenticationBehaviour
    {
        public override bool IsConnected { get; protected set; }

        public override void Initialize()
        {
            IsConnected = false;
        }

        public override void Connect()
        {
            Debug.Log("[DummyAuthenticationBehaviour] No game service to connect to");
            IsConnected = false;
            RaiseConnectResult(false);
        }

        public override void Disconnect()
        {
            if (IsConnected)
            {
                IsConnected = false;
                RaiseConnectResult(false);
            }
        }
    }
}
