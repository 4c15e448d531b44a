/*
 * On save, records the moment after which a saved scene object may come back. On load, destroys
 * the object if it may not come back yet or never respawns. The record is keyed by the scene name
 * and handler id of the ConstantInstanceID this module works with, and the current time comes from
 * TimeManager.
 */
using UnityEngine;
using System;
using Systems.TimeManager;

using Game.Environment;
using Patterns.SaveSystems.Interfaces;
using Patterns.Portable.SQLiteDatabase.DatabasePrefs;

namespace Patterns.SaveSystems
{
    public class RespawnModule : LogicComponent<ConstantInstanceID>, IRespawnable
    {
        public bool _respawn = false;

        [SerializeField]
        private float _respawnTime;
        public bool Respawn
        {
            get
            {
                return _respawn;
            }

            set
            {
                _respawn = value;
            }
        }
        public float RespawnTime
        {
            get
            {
                return _respawnTime;
            }

            set
            {
                _respawnTime = value;
            }
        }

        /// <summary>
        /// The default of -1 keeps the serialized respawn time, and any other value replaces it.
        /// Respawn follows from the result: Initialize(30) enables it, Initialize(0) disables it.
        /// </summary>
        public void Initialize(float respawnTime = -1)
        {
            if (respawnTime != -1)
            {
                RespawnTime = respawnTime;
            }
            Respawn = RespawnTime > 0;
        }

        public void Save(int saveId)
        {
            if (Entity._handlerId == 0)
            {
                Debug.LogWarning("[RespawnModule] SaveGameFiles Not Initialized " + gameObject.name);
                return;
            }

            // Stores the current time plus the respawn delay as text; with a delay of 60, the
            // stored moment is one minute after the save.
            var date = TimeManager.CurrentDateTime.AddSeconds(RespawnTime).ToString();

            DataBasePrefs.WriteKey(Entity.FullKey, date);
        }

        public void Load(int saveId)
        {
           
            if (Entity._handlerId == 0 || String.IsNullOrEmpty(Entity.Scene))
            {                
                return;
            }
            
            // Scene plus id builds the same string as FullKey, so reads and writes share one key.
            if (DataBasePrefs.HasKey(Entity.Scene + Entity._handlerId) == false)
            {
                return;
            }
            
            string date = DataBasePrefs.GetKey<string>(Entity.Scene + Entity._handlerId);

            // For an object that does not respawn, any saved record means it is gone for good.
            if (Respawn == false)
            {
                Destroy(gameObject);
                return;
            }
            DateTime futureTime = new DateTime(); ;

            futureTime = DateTime.Parse(date);

            // Until the stored moment has passed, the object stays removed. Once it has passed,
            // the object is kept and its record is deleted, so it is treated as never saved.
            if (DateTime.Compare(TimeManager.CurrentDateTime, futureTime) <= 0)
            {
                Destroy(gameObject);
            }
            else
            {
                 DataBasePrefs.DeleteKey(Entity.FullKey); 
            }
        }
     
    }
}
