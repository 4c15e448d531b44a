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
        Behaviour = new AndroidNotificationBehaviour();
        Behaviour.Initialize();
    }
}
