using Game.Player;
using Patterns.Portable.Singletons;
using UnityEngine;

namespace SciptableObjects.PowerupEffects.Complete
{
    /// <summary>
    /// The bought premium account: once bought it is remembered in PlayerPrefs, and its effect is
    /// applied to the player on every start.
    /// </summary>
    public class PremiumAccountEffectController : AutoMonoSingleton<PremiumAccountEffectController>
    {
        public const string PREMIUM_KEY = "PREMIUM_ACCOUNT";

        /// <summary>
        /// The effect a premium account gives (for example an experience bonus).
        /// </summary>
        public AbstractEffect Effect;

        public static bool IsPremium => PlayerPrefs.GetInt(PREMIUM_KEY, 0) == 1;

        private void Start()
        {
            if (IsPremium)
            {
                Apply();
            }
        }

        public void AddEffect()
        {
            PlayerPrefs.SetInt(PREMIUM_KEY, 1);
            PlayerPrefs.Save();
            Apply();
        }

        private void Apply()
        {
            if (Effect == null)
            {
                return;
            }
            GameObject target = PlayerObject.HasInstance ? PlayerObject.Instance.gameObject : gameObject;
            Effect.ApplyTo(gameObject, target);
        }
    }
}
