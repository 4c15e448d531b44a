namespace Services.Billings
{
    /// <summary>
    /// The store behind BillingManager: the platform's billing where one is built in, otherwise
    /// the dummy store that sells nothing. Made on first use.
    /// </summary>
    public static class BillingBehaviourExtensions
    {
        private static AbstractBillingBehaviour _behaviour;

        extension(BillingManager manager)
        {
            public AbstractBillingBehaviour Behaviour
            {
                get
                {
                    if (_behaviour == null)
                    {
#if UNITY_ANDROID && !UNITY_EDITOR
                        _behaviour = new AndroidBillingBehaviour();
#else
                        _behaviour = new DummyBillingBehaviour();
#endif
                    }
                    return _behaviour;
                }
            }
        }
    }
}
