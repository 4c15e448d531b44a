/*
 * Logging entry points for the quest system; both overloads have empty bodies, so calls have no
 * effect.
 */
using UnityEngine;

namespace Systems.QuestSystem.Helpers
{
    public static class QuestHelper
    {
        public static void Log(string msg)
        {
        }
        public static void Log(string msg, params object[] args)
        {
        }
    }
}
