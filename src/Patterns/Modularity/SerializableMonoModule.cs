namespace Patterns.Modularity
{
    /// <summary>
    /// Non ScriptabelObject module mono behaviour
    /// </summary>
    public abstract class SerializableMonoModule : MonoModule<UnityEngine.MonoBehaviour>
    {

    }
}
