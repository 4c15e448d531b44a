/*
 * Maps each main scene's name to the scenes it needs loaded additively, and on every scene load
 * asks SceneLoader to load that list. Awake fills the table before OnEnable subscribes, so every
 * lookup sees it filled.
 */
using System.Collections.Generic;
using System.Linq;
using Game.GameSetups;
using Patterns.Portable.Singletons;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Systems.SceneLoader
{
    public class SceneLoaderReferencies : SingletonMono<SceneLoaderReferencies>
    {
        public PairStringStringArray[] SceneReferencies;

        protected override void Awake()
        {
            base.Awake();
            Initialize();
        }

        private void Initialize()
        {
            PairStringStringArray gameArray = new PairStringStringArray()
            {
                BaseScene = "GameScene",
                ReferecedScenes = new List<string>()
                {
                    "Weather", "GlobalMap", "UseManager"
                }
            };

            // Only the game entry gets these test scenes; the menu list is the same in every
            // build.
            if (GlobalGameManager.IS_TEST)
            {
                gameArray.ReferecedScenes.Add("Monsters_AI");
                gameArray.ReferecedScenes.Add("Animals_AI");
                gameArray.ReferecedScenes.Add("BuildObjects");
                gameArray.ReferecedScenes.Add("AdminScene");
            }
            SceneReferencies = new PairStringStringArray[]
            {
                new PairStringStringArray()
                {
                    BaseScene = "MenuScene",
                    ReferecedScenes = new List<string>()
                    {
                        "Weather", "GlobalMap"
                    }
                },
                gameArray,
            };
        }

        private void OnEnable()
        {
            SceneManager.sceneLoaded += LoadDependencies;
        }

        private void OnDisable()
        {
            SceneManager.sceneLoaded -= LoadDependencies;
        }

        private void LoadDependencies(Scene scene, LoadSceneMode mode)
        {
            // Only the first entry whose name matches exactly is used; the additive scenes loaded
            // here have no entry, so nothing chains.
            PairStringStringArray array = SceneReferencies.FirstOrDefault(x => x.BaseScene == scene.name);
            if (array != null)
            {
                foreach (var ar in array.ReferecedScenes)
                {
                    // Requests go out in list order, whatever the base scene's load mode;
                    // reloading the base scene requests them again.
                    SceneLoader.Instance.LoadSceneAsync(ar, LoadSceneMode.Additive);
                }
            }
        }
    }
}
