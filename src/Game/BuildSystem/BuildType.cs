namespace Game.BuildSystem
{
    /// <summary>
    /// Kind of structure piece; decides where a piece may snap and how it is supported. The name
    /// also picks the navigation prefab "DynamicNavMesh/&lt;BuildType&gt;".
    /// </summary>
    public enum BuildType
    {
        Null = 0,
        Foundation = 1,
        Floor = 2,
        Wall = 3,
        Pole = 4,
        Roof = 5,
        Stairs = 6,
        FarmFence = 7
    }

    /// <summary>
    /// State of a piece while it is being placed.
    /// </summary>
    public enum BuildState
    {
        Active = 0,
        Error = 1,
        Builded = 2
    }
}
