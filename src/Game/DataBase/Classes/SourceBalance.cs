/*
 * Holds the stats of one resource source: health, defence, damage absorption, experience, a
 * food-chain value, and timings for interaction, respawn and drop. One object serves every balance
 * interface it implements, so each consumer reads its own slice of the same record. Fields with
 * [SerializeField] backing are kept by Unity serialization. Id, SoundId and BlockAngle are plain
 * auto-properties outside it. IsUsable is the only value derived from the others.
 */
namespace Game.DataBase.Classes {
    using System;
    using UnityEngine;

    [Serializable]
    public class SourceBalance : IDamageRecieverBalance, IRespawnBalance, IEnvironmentBalance, IDropBalance, IBlockBalance, IBalance {
        #region SERIALIZED FIELDS
        [SerializeField] private string _sourceName;
        [SerializeField] private string _displayName;
        [SerializeField] private int _foodChain;
        [SerializeField] private float _defence;
        [SerializeField] private float _damageAbsorption;
        [SerializeField] private float _experience;
        [SerializeField] private float _interactTime;
        [SerializeField] private float _respawnTime;
        [SerializeField] private float _dropPeriod;
        [SerializeField] private int _maxHealth;
        #endregion

        #region PROPERTIES
        public string SourceName {
            get {
                return _sourceName;
            }

            set {
                _sourceName = value;
            }
        }

        /// <summary>
        /// Auto-property with no serialized field, so Unity serialization does not keep it; the
        /// same holds for SoundId and BlockAngle.
        /// </summary>
        public int Id { get; set; }

        public int MaxHealth {
            get {
                return _maxHealth;
            }

            set {
                _maxHealth = value;
            }
        }

        public int SoundId { get; set; }

        public float BlockAngle { get; set; }

        public float Defence {
            get {
                return _defence;
            }

            set {
                _defence = value;
            }
        }

        public float DamageAbsorption {
            get {
                return _damageAbsorption;
            }

            set {
                _damageAbsorption = value;
            }
        }

        public string DisplayName {
            get {
                return _displayName;
            }

            set {
                _displayName = value;
            }
        }

        public float DropPeriod {
            get {
                return _dropPeriod;
            }

            set {
                _dropPeriod = value;
            }
        }


        public float RespawnTime {
            get {
                return _respawnTime;
            }

            set {
                _respawnTime = value;
            }
        }

        /// <summary>
        /// True only when the source has no health (MaxHealth 0 or below) and a non-negative
        /// InteractTime. For example, MaxHealth 0 with InteractTime 1.5 gives true, while MaxHealth
        /// 50 gives false whatever the time.
        /// </summary>
        public bool IsUsable {
            get {
                return MaxHealth <= 0 && InteractTime >= 0f;
            }
        }

        public float InteractTime {
            get {
                return _interactTime;
            }

            set {
                _interactTime = value;
            }
        }

        public int FoodChain {
            get {
                return _foodChain;
            }

            set {
                _foodChain = value;
            }
        }

        public float Experience {
            get {
                return _experience;
            }

            set {
                _experience = value;
            }
        }
        #endregion
        #region OVERRIDE FUNCS
        /// <summary>
        /// Reports only health, defence, absorption and food chain, for example "HP: 100, Defence:
        /// 2, DamageAbsorption: 0.5 FoodChain : 1 ".
        /// </summary>
        public override string ToString() {
            return string.Format("HP: {0}, Defence: {1}, DamageAbsorption: {2} ", MaxHealth, Defence, DamageAbsorption) +
                string.Format("FoodChain : {0} ", FoodChain);
        }
        #endregion
    }

}
