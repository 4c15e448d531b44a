/*
 * An empty MonoBehaviour with only an empty constructor.
 */
using Patterns.Portable.Singletons;

using UnityEngine;

namespace Game.Craft
{
    public class CraftWorkbenchManager : MonoBehaviour
    {
        public CraftWorkbenchManager()
        {
        }
    }
}
