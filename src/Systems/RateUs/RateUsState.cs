namespace Systems.RateUs
{
    /// <summary>
    /// The player's answer to the rate-us window, stored as an int; None means never answered.
    /// </summary>
    public enum RateUsState
    {
        None = 0,
        Later = 1,
        No = 2,
        Yes = 3
    }
}
