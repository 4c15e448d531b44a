/*
 * Attaches GlobalMap to MapInputManager.OnGlobalMapSetActive while enabled and detaches it on
 * disable, so no subscription outlives the component; the handler's body is empty.
 */
using Game.GlobalMap;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class GameEventsManager : MonoBehaviour
    {
        public SimpleGameEvent[] array;
        public List<SimpleGameEvent> _ActiveEvents;
        private void OnEnable()
        {
            MapInputManager.OnGlobalMapSetActive += GlobalMap;
        }

        private void OnDisable()
        {
            MapInputManager.OnGlobalMapSetActive -= GlobalMap;
        }

        void GlobalMap(bool state)
        {

        }
    }

}
