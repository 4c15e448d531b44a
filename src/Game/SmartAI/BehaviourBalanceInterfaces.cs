namespace Game.SmartAI
{
    /// <summary>
    /// Speeds an AI moves at.
    /// </summary>
    public interface IMoveBehaviourBalance
    {
        float WalkSpeed { get; }

        float RunSpeed { get; }
    }

    /// <summary>
    /// Taming values: an animal can be tamed at or below TameHealth, and it holds up to Hunger.
    /// </summary>
    public interface ITameBalance
    {
        float TameHealth { get; }

        int Hunger { get; }
    }
}
