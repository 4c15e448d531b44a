/*
 * Coordinates the shipwreck events and the wreck spawn points. Initialize hands this manager to
 * every event and generator, then checks the events at once, and they are checked again each time
 * the global map becomes visible. An active event is paired with a generator through AddEvent
 * until RemoveEvent hides it. On each save broadcast, paired generators save their spawned objects
 * and the others have their saved data deleted.
 */
using Game.Environment;
using Game.GlobalMap;
using Patterns.Portable.Singletons;
using Patterns.SaveSystems;
using System.Collections.Generic;
using UnityEngine;

namespace Game.ShipWreck
{
    public class WreckManager : ComponentsManagerBase
    {
        public ShipWreckGenerator[] Awalible;
        /// <summary>
        /// Maps an event key to the generator shown for it; a key holds at most one generator.
        /// </summary>
        public Dictionary<string, ShipWreckGenerator> Active = new Dictionary<string, ShipWreckGenerator>();
        public GameTimeEvent[] AllEvents;

        /// <summary>
        /// Wreck duration in seconds: 60 * 60 = 3600, the same span as WRECK_MINUTES_LENGTH.
        /// </summary>
        public const int WRECK_SECONDS_LENGTH = 60 * 60;
        public const int WRECK_MINUTES_LENGTH = 60;

        public const string WRECK_KEY = "WRECK_INSTANCE";

        protected override void Awake()
        {
            base.Awake();
            Initialize();
        }
        void OnEnable()
        {
            MapInputManager.OnGlobalMapSetActive += ListenSetActive;
            SaveController.OnSave += Save;
        }

        void OnDisable()
        {
            MapInputManager.OnGlobalMapSetActive -= ListenSetActive;
            SaveController.OnSave -= Save;
        }
        void Update()
        {
            foreach (var item in AllEvents)
            {
                if (Active.ContainsKey(item.EVENT_KEY))
                {
                }


            }
        }
        [ContextMenu("Initialize")]
        public override void Initialize()
        {
            base.Initialize();
            if (Active == null)
            {
                Active = new Dictionary<string, ShipWreckGenerator>();
            }
            foreach (var item in AllEvents)
            {
                item.Initialize(this);
            }

            foreach (var item in Awalible)
            {
                item.Initialize(this);
            }

            ListenSetActive(true);
        }

        /// <summary>
        /// Only the map becoming visible triggers a check; hiding it does nothing.
        /// </summary>
        void ListenSetActive(bool state)
        {
            if (state)
            {
                foreach (var item in AllEvents)
                {
                    item.CheckIsActive();
                }
            }

        }

        public void AddEvent(string key, ShipWreckGenerator gen)
        {
            if (!Active.ContainsKey(key))
            {
                MapManager.Instance.PathManager.infoPanel.SetInfo(gen.info);
                MapInputManager.Instance._LookController.SetFocus(gen.transform.position);
                Debug.Log("[WreckManager] SetActive true" + key);
                // A generator with saved objects restores them and marks itself active. Only when
                // nothing is saved does SetActive(true) place a new random layout.
                if (!gen.Load())
                {
                    gen.SetActive(true);
                }
                // A key is added here and removed again by RemoveEvent, which also hides the
                // wreck, so a later add for the same key shows it again.
                Active.Add(key, gen);
            }


        }

        public void RemoveEvent(string Key)
        {
            if (Active.ContainsKey(Key))
            {
                Debug.Log("[WreckManager] SetActive false" + Key);
                Active[Key].SetActive(false);
                Active.Remove(Key);
            }
        }

        /// <summary>
        /// Deleting the saved data of unpaired generators keeps a wreck whose event has ended from
        /// coming back on the next Load.
        /// </summary>
        void Save(int i)
        {

            foreach (var item in Awalible)
            {
                if (Active.ContainsValue(item))
                {
                    item.Save();
                }
                else
                {
                    item.Delete();
                }
            }
        }

    }
}
