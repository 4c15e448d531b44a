/*
 * IslandData rows come from the balance database. On Start, each IslandInfo map object selects the
 * rows whose Name equals its GameObject name. It enables itself and its collider only when at
 * least one row matches.
 */
using System.Linq;
using UnityEngine;

namespace Game.GlobalMap
{
    [System.Serializable]
    public struct IslandData
    {
        [SerializeField]
        string _displayName;

        public string Name { get; set; }
        public string DisplayName { get { return _displayName; } set { _displayName = value; } }
        public Danger Danger { get; set; }
        public bool PvpEnabled { get; set; }
        public int Resources { get; set; }
    }
    public class IslandInfo : TrackingObject
    {
        [Header("Danger")]
        public Danger danger;
        public IslandData[] IslandDatas;

        public GameObject collider;

        public Color[] colors = new Color[]{
          Color.white,
          Color.green + Color.gray,
          Color.yellow + Color.gray,
          Color.red + Color.gray
        };

        [ContextMenu("Init")]
        void Start()
        {
            Initialize(DataBase.DataBaseManager.BalanceDataBase.Table<IslandData>().Where(x => x.Name == name).ToArray());
        }


        /// <summary>
        /// Null or empty input changes nothing, so an island with no rows keeps its current enabled
        /// state.
        /// </summary>
        public void Initialize(IslandData[] datas)
        {
            if (datas == null || datas.Length == 0)
                return;

            IslandDatas = datas;
            SetActive(true);
        }

        public void SetActive(bool state)
        {
            if (collider)
            {
                collider.SetActive(state);
            }
            enabled = state;
        }
    }
}
