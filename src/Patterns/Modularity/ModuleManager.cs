namespace Patterns.Modularity {
    /// <summary>
    /// This class provides a template typical for us, a pure hack to spare me my nerves 
    /// </summary>
    public abstract class ModuleManager<TParent, TModule>
        where TParent : class
        where TModule : Module<TParent>
    {

    }
}
