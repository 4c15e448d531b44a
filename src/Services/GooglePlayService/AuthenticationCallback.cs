/*
 * Turns sign-in results into inspector events: on enable it subscribes to connection results and
 * at once replays the current state, optionally inverted.
 */
using Services.GooglePlayService;
using UnityEngine;
using UnityEngine.Events;

namespace Services.GooglePlayService
{
    public class AuthenticationCallback : MonoBehaviour
    {
        public UnityEvent OnConnect;
        public BoolUnityEvent OnConnectResult;
        public bool InverseResult;

        private void OnEnable()
        {
            AbstractAuthenticationBehaviour.OnConnectResult += ListenConnectResult;
            // This replay lets listeners reflect a sign-in that finished before the component was
            // enabled.
            ListenConnectResult(AuthenticationManager.Instance.Behaviour.IsConnected);
        }

        private void OnDisable()
        {
            AbstractAuthenticationBehaviour.OnConnectResult -= ListenConnectResult;
        }

        private void ListenConnectResult(bool state)
        {
            if (InverseResult)
                state = !state;

            // OnConnect fires only when the state is true after inversion, e.g. a failed sign-in
            // while InverseResult is set.
            if (state)
                OnConnect.Invoke();

            OnConnectResult.Invoke(state);
        }
    }
}
