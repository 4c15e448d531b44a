using System;
using Patterns.Portable.Singletons;

namespace Services.GooglePlayService
{
    /// <summary>
    /// Entry point for signing in to the game service from gameplay code: Connect asks the
    /// authentication behaviour to sign in, and OnConnect reports every sign-in result.
    /// </summary>
    public class GoogleServicesManager : AutoMonoSingleton<GoogleServicesManager>
    {
        private AbstractAuthenticationBehaviour _fallback;

        public static event Action<bool> OnConnect
        {
            add { AbstractAuthenticationBehaviour.OnConnectResult += value; }
            remove { AbstractAuthenticationBehaviour.OnConnectResult -= value; }
        }

        public bool IsConnected
        {
            get { return Behaviour.IsConnected; }
        }

        /// <summary>
        /// The scene's AuthenticationManager behaviour, or a dummy one when there is none.
        /// </summary>
        private AbstractAuthenticationBehaviour Behaviour
        {
            get
            {
                if (AuthenticationManager.HasInstance)
                {
                    return AuthenticationManager.Instance.Behaviour;
                }
                if (_fallback == null)
                {
                    _fallback = new DummyAuthenticationBehaviour();
                    _fallback.Initialize();
                }
                return _fallback;
            }
        }

        public void Connect()
        {
            Behaviour.Connect();
        }
    }
}
