// Stand-in for Ultimate Mobile's game service manager and example status bar (global namespace): never connected.
using SA.Common.Pattern;

public enum UM_ConnectionState
{
    DISCONNECTED
}

public class UM_GameServiceManager : Singleton<UM_GameServiceManager>
{
    public UM_ConnectionState ConnectionSate => UM_ConnectionState.DISCONNECTED;
}

public static class UM_ExampleStatusBar
{
    public static string text { get; set; }
}
