/*
 * Holds build-wide test flags; IS_TEST reports the external-test constant, which is false here, as
 * is IS_PRODUCTION.
 */
using UnityEngine;
using Patterns.Portable.Singletons;

namespace Game.GameSetups
{
    public class GlobalGameManager : SingletonMono<GlobalGameManager>
    {
        private const bool IS_EDITOR_TEST = true;
        private const bool IS_EXTERNAL_TEST = false;

        public const bool IS_PRODUCTION = false;
        public static bool IS_TEST
        {
            get
            {
                return IS_EXTERNAL_TEST;
            }
        }
    }
}
