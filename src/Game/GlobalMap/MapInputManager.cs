/*
 * Switches between the map camera and the player's first-person camera and turns map taps into
 * island selection. SetActive toggles the two cameras in opposite directions and raises
 * OnGlobalMapSetActive. Update waits for the Map Screen Touch button to be released and casts a
 * ray from that screen point.
 */
using UnityEngine;
using Patterns.Portable.Singletons;
using Patterns.Portable.CNControls.Scripts.CnInputSystem;
using Game.Environment;
using Game.GlobalMap.Path;
using Game.UI;
using Game.Player;
using System;

namespace Game.GlobalMap
{
    public class MapInputManager : SingletonMono<MapInputManager>
    {
        public static event Action<bool> OnGlobalMapSetActive;

        public Camera camera;
        public GlobalMapUIController UiController;
        public MapInputModule _LookController;

        void Start()
        {
            SetActive(false);
        }

        public void Update()
        {
            if (CnInputManager.GetButtonUp("Map Screen Touch"))
            {
                CastRange(CnInputManager.GetButtonPossition("Map Screen Touch"));
            }
        }

        public void SetActive(bool state)
        {
            camera.gameObject.SetActive(state);

            // Guarded so the map can be toggled while no player instance exists.
            if(PlayerObject.HasInstance)
                PlayerObject.Instance.Input._controller._firstPersonCamera.SetActive(!state);

            if(OnGlobalMapSetActive != null)
            {
                OnGlobalMapSetActive(state);
            }
        }

        /// <summary>
        /// Hits only layer 28 within 100000 units. The IslandInfo is looked up from the hit
        /// transform upward, and that island and the hit point are passed to PathManager. A miss
        /// passes null and a zero point.
        /// </summary>
        public void CastRange(Vector3 position)
        {
            Ray mapRay = camera.ScreenPointToRay(position);
            Debug.Log("CastRange " + mapRay.origin);
            Debug.DrawRay(mapRay.origin, mapRay.direction * 100000f, Color.white, 1f);

            RaycastHit hit;
            if (Physics.Raycast(mapRay, out hit, 100000f, 1 << 28))
            {
                Debug.Log("Raycasted " + hit.transform.gameObject);
                var t = hit.transform;

                var inf = t.GetComponentInParent<IslandInfo>() ?? t.GetComponent<IslandInfo>();
                SingletonMono<MapManager>.Instance.PathManager.SetIslandData(inf, hit.point);
            }
            else
            {
                SingletonMono<MapManager>.Instance.PathManager.SetIslandData(null, default(Vector3));
            }
        }
    }
}
