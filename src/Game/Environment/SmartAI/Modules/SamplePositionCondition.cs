namespace Game.Environment.SmartAI.Modules
{
    /// <summary>
    /// How far SmartAIMove.RandomNavMeshPoint may search, given as the attempt it starts at: it
    /// gives up after attempt 100, so WholeScene (0) tries all 100 samples and Once only one.
    /// </summary>
    public static class SamplePositionCondition
    {
        public const int WholeScene = 0;
        public const int Once = 100;
    }
}
