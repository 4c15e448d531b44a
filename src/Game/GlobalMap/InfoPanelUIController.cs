/*
 * Island info panel on the global map. SetInfo fills in the name, PvP state, swim energy cost and
 * one pooled resource slot per data entry, or hides the panel when given null; Close and a started
 * swim both clear it this way. The drift and swim timers and the swim buttons appear only when
 * BoatManager has a boat controller. SwimButton starts travel through Entity, but an active swim
 * that needs more energy than the player has opens a refill dialog instead.
 */
using Game.Constants;
using Game.Environment;
using Game.GlobalMap.Path;
using Game.Player;
using Game.UI;
using Patterns.Portable;
using Patterns.Portable.Singletons;
using Systems.Pool;
using Systems.TimeManager;
using UnityEngine;
using UnityEngine.UI;
using System;
using Game.DataBase;

namespace Game.GlobalMap
{
    public class InfoPanelUIController : LogicComponent<PathManager>
    {
        public Text NameText;
        public Text PvpText;

        public Transform resourcesRoot;
        public GameObject prefab;

        public GameObject DriftButton;
        public GameObject _swimButton;

        public GameObject _swimPanel;
        public GameObject _tipPanel;

        public Text TimerGo;
        public Text SwimEnergy;
        public Text TimerDrift;

        public void SetInfo(IslandInfo info)
        {
            // Visibility follows whether info is given; an island with an empty data array stays
            // visible but keeps its previous contents.
            gameObject.SetActive(info != null);
            if (info == null)
                return;

            if (info.IslandDatas.Length == 0)
                return;

            Debug.Log("InfoPanelUIController-> SetInfo");
            // Cast to int truncates, so 12.7 shows as 12.
            SwimEnergy.text = ((int)Entity.EnergyValue).ToString();
            // Name and PvP state come from the first entry only.
            NameText.text = info.IslandDatas[0].DisplayName;
            PvpText.text = info.IslandDatas[0].PvpEnabled ? "Enabled" : "Disabled";
            // Old slots go back to the pool before new ones spawn, so entries do not accumulate.
            AutoMonoSingleton<SmartPool>.Instance.DespawnAll(resourcesRoot);
            foreach (var data in info.IslandDatas)
            {
                var g = AutoMonoSingleton<SmartPool>.Instance.Spawn(prefab, resourcesRoot, Vector3.one);
                var slot = g.GetComponent<Patterns.Portable.UI.UISlot.SimpleUISlot>();

                slot.Clear();
                slot.Init(string.Empty, GameConveter.ToSprite(data.Resources), Color.white);
            }

            var buttonInit = SingletonMono<BoatManager>.Instance.boatController != null;
            SetSwimButtons(buttonInit);

            if (buttonInit)
            {
                SetTimer(Entity.DriftTime, Entity.SwimTime);
            }
        }

        /// <summary>
        /// Turns seconds into a span by adding them to a zero DateTime and subtracting it again,
        /// then drops the fraction by cutting at the first dot: 3725.5 prints 01:02:05. A span of a
        /// day or more prints as d.hh:mm:ss, so the cut keeps only the day count. Negative seconds
        /// make AddSeconds throw, because the result would fall before DateTime.MinValue.
        /// </summary>
        public void SetTimer(float secondsDrift, float secondsSeedup)
        {
            DateTime tempDateTime;

            tempDateTime = new DateTime();
            tempDateTime = tempDateTime.AddSeconds(secondsDrift);
            TimeSpan span = tempDateTime - new DateTime();

            TimerDrift.text = span.ToString().Split('.')[0];

            tempDateTime = new DateTime();
            tempDateTime = tempDateTime.AddSeconds(secondsSeedup);
            span = tempDateTime - new DateTime();

            TimerGo.text = span.ToString().Split('.')[0];
        }

        /// <summary>
        /// A passive swim skips the energy check. For an active swim, a cost above the player's
        /// current energy shows the refill dialog, creating GameDialog first if needed, and returns
        /// without travelling. Otherwise travel runs from the player's position to the island
        /// centre, which is its position plus half its Size, and the panel closes.
        /// </summary>
        public void SwimButton(bool passive)
        {
            Debug.Log("InfoPanelUIController-> SwimButton");
            if (!passive)
            {
                if (Entity.EnergyValue > Entity._timeContoller._playerEnergy.Metric.CurrentValue)
                {
                    if (GameDialog.HasInstance)
                    {
                        ShowLowEnergyDialog(true);
                    }
                    else
                    {
                        GameDialog.CreateInstance(this, () =>
                        {
                            ShowLowEnergyDialog(true);
                        });
                    }

                    return;
                }
            }

            Entity.Initialize(PlayerObject.Instance.transform.position, Entity._info.gameObject.transform.position + Entity._info.Size / 2f, passive, Entity._info);
            SetInfo(null);
        }

        void ShowLowEnergyDialog(bool state)
        {
            var d = GameDialog.Instance.GetDialog(GameDialog.Size.Small);
            d.SetActive(state);
            d.SetError("REFILL ENERGY", "Not enought energy. \n - Spend only 2 coins and fully restore energy. \n -Watch an ads restore 20 energy.");
            // The main action runs Entity.SpentCoin and the second runs Entity.WatchAds.
            d.SetActions(Entity.SpentCoin, Entity.WatchAds);
            d.SetActionText("2 Coins");
            d.SetCancelText("ADS");
        }

        /// <summary>
        /// The swim panel and the tip panel are always shown opposite to each other.
        /// </summary>
        public void SetSwimButtons(bool state)
        {
            _swimPanel.SetActive(state);
            _tipPanel.SetActive(!state);
        }

        [ContextMenu("Close")]
        public void Close()
        {
            SetInfo(null);
        }
    }
}
