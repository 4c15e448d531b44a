using System;
using Patterns.Portable.Singletons;
using UnityEngine;

namespace Services.GooglePlayService
{
    public class AuthenticationManager : SingletonMono<AuthenticationManager>
    {
        [Header("Add for Cloud Game Saves Support")]
        public CloudServicesManager _cloud;
        public PlayerDataManager _playerData;

        public const string DEFAULT_ACCOUNT_KEY = "DEFAULT_ACCOUNT";

        public static bool IsIncognito
        {
            get
            {
                return PlayerPrefs.HasKey(DEFAULT_ACCOUNT_KEY);
            }
            set
            {
                if (!value)
                    PlayerPrefs.DeleteKey(DEFAULT_ACCOUNT_KEY);
                else
                    PlayerPrefs.SetString(DEFAULT_ACCOUNT_KEY, string.Empty);
            }
        }

        AbstractAuthenticationBehaviour behaviour;
        public AbstractAuthenticationBehaviour Behaviour
        {
            get
            {
                if (behaviour == null)
                {
#if UNITY_IPHONE && !UNITY_EDITOR
            behaviour = new IPhoneAuthenticationBehaviour();
#elif UNITY_ANDROID && !UNITY_EDITOR
                    behaviour = new AndroidAuthenticationBehaviour();
#else
                    behaviour = new DummyAuthenticationBehaviour();
#endif
                    behaviour.Initialize();
                }
                return behaviour;
            }
            set
            {
                behaviour = value;
            }
        }

        public static event Action OnConnectSucseed;

        private void OnEnable()
        {
            AbstractAuthenticationBehaviour.OnConnectResult += RequestAccountSync;
        }

        private void OnDisable()
        {
            AbstractAuthenticationBehaviour.OnConnectResult -= RequestAccountSync;
        }

        private void RequestAccountSync(bool state)
        {
            if (state && OnConnectSucseed != null)
                OnConnectSucseed.Invoke();
        }
    }
}
