using UnityEngine;

public class LocalNotificationManager : MonoBehaviour
{
    public static LocalNotificationBehaviour Behaviour;
    private void Awake()
    {
        Initialize();
    }

    void Initialize()
    {
#if UNITY_IPHONE && !UNITY_EDITOR
        Behaviour = new IPhoneNotificationBehaviour();
#else
        Behaviour = new AndroidNotificationBehaviour();
#endif
        Behaviour.Initialize();
    }
}
