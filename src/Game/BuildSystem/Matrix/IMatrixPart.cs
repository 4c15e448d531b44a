namespace Game.BuildSystem.Matrix
{
    /// <summary>
    /// A piece that can sit in a structure grid; MatrixId 0 means it belongs to no grid.
    /// </summary>
    public interface IMatrixPart
    {
        int MatrixId { get; set; }
    }
}
