using System.Collections.Generic;
using Patterns.Portable.Singletons;
using UnityEngine;

namespace Systems.SoundSystem
{
    /// <summary>
    /// Knows the sound zones and finds the one around a position.
    /// </summary>
    public class SoundZoneManager : SingletonMono<SoundZoneManager>
    {
        public List<SoundZone> Zones = new List<SoundZone>();

        [ContextMenu("Collect Zones")]
        public void CollectZones()
        {
            Zones = new List<SoundZone>(FindObjectsOfType<SoundZone>());
        }

        /// <summary>
        /// The first zone whose bounds hold the position, or null outside all zones.
        /// </summary>
        public SoundZone GetZone(Vector3 position)
        {
            if (Zones == null || Zones.Count == 0)
                CollectZones();
            foreach (var zone in Zones)
            {
                if (zone != null && zone.Check(position))
                    return zone;
            }
            return null;
        }
    }
}
