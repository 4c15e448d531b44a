/*
 * Game-over screen with two ways back. Respawn forwards to GameOverManager.RespawnImmidiate.
 * RespawnHere charges RespawnCost of the SOFT currency and calls RespawnWithItems; when the wallet
 * holds too little, it opens a small dialog whose action runs the advertisement caller. Update
 * passes the time left until DieTime to UpdateTimer every frame.
 */
using Game.DataBase;
using Game.GameOver;
using Game.UI;
using Patterns.Portable.Singletons;
using Patterns.Portable.UI.UIController;
using Patterns.SaveSystems;
using Game.Player;
using Systems.SceneLoader;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using Systems.TimeManager;
using Systems.Wallet;

namespace Game.GameOver
{
    public class GameOverUIConroller : UIController
    {
        public Plugins.Advertisment.Common.AdvertiseCaller _AdvertiseCaller;

        /// <summary>
        /// Price in SOFT currency for keeping items; with 90, a balance of 90 succeeds and 89 opens
        /// the dialog.
        /// </summary>
        public int RespawnCost = 90;

        public const string timerFormat = "Respanw in: {0}";
        TimeSpan TimeLasts
        {
            get
            {
                // Starts near two minutes after a first death, because GameOver sets DieTime 120
                // seconds ahead.
                return SingletonMono<GameOverManager>.Instance.DieTime - TimeManager.CurrentDateTime;
            }
        }
        public void Update()
        {
            UpdateTimer(TimeLasts);
        }

        public void UpdateTimer(TimeSpan span)
        {
        }

        public void Respawn()
        {
            SingletonMono<GameOverManager>.Instance.RespawnImmidiate();
        }

        /// <summary>
        /// If no GameDialog exists, one is created first and Show runs in its callback; a false
        /// state with no dialog does nothing.
        /// </summary>
        public void SetActiveDialog(bool state)
        {
            if (GameDialog.HasInstance)
            {
                Show(state);
            }
            else
            {
                if (state)
                {
                    GameDialog.CreateInstance(this, () =>
                    {
                        Show(state);
                    });
                }
            }
        }

        public void Show(bool state)
        {
            var d = GameDialog.Instance.GetDialog(GameDialog.Size.Small);
            d.SetActive(state);
            d.SetError("Not enought currency!", "To get advantage and respawn with items You should get more crystalls.");
            d.SetActions(WatchAds, null);
            d.SetActionText("Watch Ads");
        }

        public void WatchAds()
        {
            _AdvertiseCaller.Call();
        }
        public void RespawnHere()
        {
            if (Wallet.GetCurrency("SOFT") >= RespawnCost)
            {
                Wallet.Spend("SOFT", RespawnCost);

                SingletonMono<GameOverManager>.Instance.RespawnWithItems();
            }
            else
            {
                SetActiveDialog(true);
            }
        }
    }
}
