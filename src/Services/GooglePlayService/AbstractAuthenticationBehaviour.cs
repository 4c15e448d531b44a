using System;

namespace Services.GooglePlayService
{
    /// <summary>
    /// Sign-in to the platform's game service; the result of each attempt is reported to
    /// OnConnectResult.
    /// </summary>
    public abstract class AbstractAuthenticationBehaviour
    {
        public static event Action<bool> OnConnectResult;

        public abstract bool IsConnected { get; protected set; }

        public abstract void Initialize();

        public abstract void Connect();

        public abstract void Disconnect();

        protected static void RaiseConnectResult(bool state)
        {
            OnConnectResult?.Invoke(state);
        }
    }
}
