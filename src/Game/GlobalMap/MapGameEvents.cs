/*
 * Empty singleton component that declares no members beyond its SingletonMono base.
 */
using UnityEngine;
using Patterns.Portable.Singletons;
using Game.UI;
using Game.Player;

namespace Game.GlobalMap
{
    public class MapGameEvents : SingletonMono<MapGameEvents>
    {
    }
}
