/*
 * Keeps the player's experience total, saves it through the save system and turns it into a
 * fractional level using curves built from the balance database's LevelDot table. Experience
 * arrives through AddExperience, either called directly or relayed from environment objects. Each
 * change passes through the Experience setter, which raises a delta event, and also a level-up
 * event when the whole level changes. UI listeners read the level from the static OnLevelUpdate
 * event, which is raised after each gain and after a load finishes. The stored total is read from
 * DataBasePrefs on first access and written back whenever the save controller raises OnSave.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Patterns.Portable.SQLiteDatabase.DatabasePrefs;
using Patterns.Portable.Singletons;
using Game.DataBase;
using Game.DataBase.Classes;
using Game.Environment;

using Patterns.SaveSystems;

using UnityEngine;

namespace Game.Character
{
    public class PlayerLevelManager : SingletonMono<PlayerLevelManager>
    {
        /// <summary>
        /// A backing value of -1 means the total is not loaded yet, so the first read pulls the
        /// saved total from DataBasePrefs.
        /// </summary>
        public float Experience
        {
            get
            {
                if (_experience == -1)
                {
                    _experience = DataBasePrefs.GetKey<float>(EXPERIENCE_KEY);
                }
                return _experience;
            }
            set
            {
                // Levels are truncated to whole numbers before they are compared. A move from 2.3
                // to 2.9 raises no level-up, while a move from 2.9 to 3.1 raises OnLevelUp with 3.
                var previousLevel = (int)CalculateLevel(_experience);


                // The delta is taken against the backing value before it is overwritten, so
                // listeners get the change and not the new total.
                if (OnExperienceDelta != null)
                {
                    OnExperienceDelta(value - _experience);
                }

                _experience = value;
                var postLevel = (int)CalculateLevel(_experience);
                if (postLevel != previousLevel)
                {
                    if (postLevel == 0)
                    {
                        Debug.LogError("post == 0");
                    }

                    if (OnLevelUp != null)
                        OnLevelUp((int)postLevel);
                }
            }
        }


        public float ExperienceRate
        {
            get { return 1; }
        }

        /// <summary>
        /// These static events belong to the class rather than to an instance, so a subscriber must
        /// remove its handler or it stays attached.
        /// </summary>
        public static event Action<float> OnLevelUp = (a) =>
        {
        };

        public static event Action<float> OnLevelUpdate = (a) =>
        {
        };

        public static event Action<float> OnLevelChanged = (a) =>
        {
        };

        public static event Action<float> OnExperienceAdd = (a) =>
        {
        };

        public static event Action<float> OnExperienceDelta = (a) =>
        {
        };

        [SerializeField] private AnimationCurve _levelCurve;
        [SerializeField] private AnimationCurve _experienceCurve;

        public List<LevelDot> LevelCurves
        {
            get { return (DataBaseManager.BalanceDataBase.Table<LevelDot>()); }
        }


        /// <summary>
        /// Maps a level to the experience it needs. The curve is built once from the LevelDot rows
        /// and cached until Awake clears it.
        /// </summary>
        AnimationCurve LevelCurve
        {
            get
            {
                if (_levelCurve == null)
                {
                    _levelCurve = new AnimationCurve(LevelCurves.Select(x => (Keyframe)x).ToArray());
                }
                return _levelCurve;
            }
        }

        /// <summary>
        /// This is the inverse mapping. Each row becomes a key with its experience Value as time
        /// and its Level as value, so evaluating at an experience total gives a level whose
        /// fraction is the progress toward the next level.
        /// </summary>
        AnimationCurve ExperienceCurve
        {
            get
            {
                if (_experienceCurve == null)
                {
                    var frames = LevelCurves.OrderBy(x => -x.Level).Select(x => new Keyframe(x.Value, x.Level)).ToArray();
                    _experienceCurve = new AnimationCurve(frames);
                }
                return _experienceCurve;
            }
        }


        private float _experience = -1;

        public const string EXPERIENCE_KEY = "EXPERIENCE";

        [ContextMenu("Drop Curves")]
        protected override void Awake()
        {
            base.Awake();
            // The level statistics record every experience gain from the start.
            _ = Singleton<Game.Statistic.GameStatisticManager>.Instance;

            // Serialized curves may hold inspector data. Nulling them forces both curves to be
            // rebuilt from the balance table on next use; the context menu entry runs the same
            // reset in the editor.
            _levelCurve = null;
            _experienceCurve = null;
        }

        /// <summary>
        /// These subscriptions are paired with OnDisable, so a disabled manager neither saves nor
        /// receives environment experience.
        /// </summary>
        public void OnEnable()
        {
            SaveController.OnSave += Serialize;
            SaveController.OnLoadFinished += UpdateUI;
            EnvironmentObject.OnAddExperience += ListenEnvironmentExperience;
        }

        void OnDisable()
        {
            SaveController.OnSave -= Serialize;
            SaveController.OnLoadFinished -= UpdateUI;
            EnvironmentObject.OnAddExperience -= ListenEnvironmentExperience;
        }

        void ListenEnvironmentExperience(float value)
        {
            Debug.Log("[PlayerLevel] ListenEnvironmentExperience " + value);
            AddExperience(value);
        }

        /// <summary>
        /// The save slot id is ignored because experience is stored under one global key.
        /// </summary>
        void Serialize(int id)
        {
            DataBasePrefs.WriteKey(EXPERIENCE_KEY, Experience);
        }

        /// <summary>
        /// Gains are scaled by ExperienceRate, which is fixed at 1, in both the stored total and
        /// the OnExperienceAdd payload. OnLevelUpdate then carries the fractional level, such as
        /// 4.25, not only the whole level.
        /// </summary>
        public void AddExperience(float value)
        {
            Experience += value * ExperienceRate;

            if (OnExperienceAdd != null)
                OnExperienceAdd(value * ExperienceRate);

            if (OnLevelUpdate != null)
                OnLevelUpdate(CalculateLevel(_experience));
        }


        /// <summary>
        /// Runs after a load and when level UI is enabled, so displays show the level without
        /// waiting for a gain.
        /// </summary>
        public void UpdateUI()
        {
            var lvl = CalculateLevel(Experience);

            if (OnLevelUpdate != null)
                OnLevelUpdate(lvl);
        }

        public float ExpToLevel(float level)
        {
            return LevelCurve.Evaluate(level);
        }

        public float Level
        {
            get { return CalculateLevel(Experience); }
        }

        /// <summary>
        /// Works for any experience amount, including hypothetical totals such as the current
        /// experience plus a pending bonus.
        /// </summary>
        public float CalculateLevel(float experience)
        {
            return ExperienceCurve.Evaluate(experience);
        }
    }
}
