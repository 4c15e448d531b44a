using Patterns.Portable.Singletons;
using UnityEngine;

public class LeaderBoardManager : SingletonMono<LeaderBoardManager>
{
    public bool CanCallAuth;
    private AbstractLeaderBoardBehaviour behaviour;
    public AbstractLeaderBoardBehaviour Behaviour
    {
        get
        {
            if (behaviour == null)
            {
#if UNITY_IPHONE && !UNITY_EDITOR
                behaviour = new IPhoneLeaderBoardBehaviour(this);
#elif UNITY_ANDROID && !UNITY_EDITOR
         behaviour = new AndroidLeaderBoardBehaviour(this);
#else
                behaviour = new DummyLeaderBoardBehaviour(this);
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
}
