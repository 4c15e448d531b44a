/*
 * Map-screen UI controller that shows its panel and turns on map input only when GameUIManager
 * announces this type as active. BackToGame loads GameScene in a coroutine and, once loaded, turns
 * map input off and reactivates the game canvas.
 */
using Game.UI;
using Patterns.Portable;
using Patterns.Portable.Singletons;
using Patterns.Portable.UI.UIController;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Systems.SceneLoader;
using System;
using Systems.TimeManager;
using Patterns.Portable.CNControls.Scripts.CnInputSystem;

namespace Game.GlobalMap
{
    public class GlobalMapUIController : UIController
    {
        public GameObject Panel;

        IEnumerator _loading;

        void Start()
        {
            SetActive(false);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Every controller change arrives here, and any type other than this one hides the
            // map.
            GameUIManager.OnChangeActive += SetActive;
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            GameUIManager.OnChangeActive -= SetActive;
        }

        public void BackToGame()
        {
            // _loading holds the running coroutine and is cleared inside the completion callback.
            _loading = SceneLoader.Loading("GameScene", () => {
                SingletonMono<MapInputManager>.Instance.SetActive(false);
                _loading = null;               
                GameUIManager.Instance.SetActiveController<GameCanvasUIController>(true);
            });
            StartCoroutine(_loading);
        }

        public void ScaleValueChanged(Slider slider)
        {
            SingletonMono<MapInputManager>.Instance._LookController.SetHieght(slider.value);
        }

        public void SetActive(Type controller)
        {
            Debug.Log("[UIController] Set Active " + controller + " " + (controller == GetType()));
            SetActive(controller == GetType());
        }

        /// <summary>
        /// The panel, the map camera and input, and OnActivate always receive the same state
        /// together.
        /// </summary>
        public override void SetActive(bool state)
        {
            Panel.SetActive(state);
            SingletonMono<MapInputManager>.Instance.SetActive(state);
            OnActivate(state);
        }
    }
}
