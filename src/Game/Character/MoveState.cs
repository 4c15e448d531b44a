namespace Game.Character
{
    /// <summary>
    /// How a humanoid moves this frame. None means "work it out from the input flags".
    /// </summary>
    public enum MoveState
    {
        None = 0,
        Walk = 1,
        Run = 2,
        Crouch = 3,
        Jump = 4,
        Lay = 5,
        Dead = 6
    }
}
