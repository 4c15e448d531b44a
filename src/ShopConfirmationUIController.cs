/*
 * Shows the confirmation panel for one shop entry and carries out the purchase. AskConfirmation
 * reads the entry's balance rows and purchase history, then fills the item slot with name, price,
 * remaining purchases and contents. It also stores the pivot in ActivePivot, which Buy then uses
 * to spend gold, grant the rows through ShopManager, record the purchase and rebuild the shop
 * list.
 */
using Game;
using Game.Constants;
using Game.DataBase;
using Game.DataBase.Classes;
using Game.Shop;
using Game.Tips;
using Patterns.Portable.SQLiteDatabase;
using Patterns.Portable.UI.UISlot;
using Patterns.Portable.UI.UISlot.Modules;
using Plugins.SmartLocalization;
using System.Linq;
using Systems.TimeManager;
using Systems.Wallet;
using UnityEngine;
using UnityEngine.UI;
using Patterns.Portable.UI.UIController;
using Game.UI;

public class ShopConfirmationUIController : UIController
{
    public GameObject MultipleBuyButton;

    public Button SingleBuyButton;

    public Text TypeText;

    public SimpleUISlot ItemSlot;

    public ShopPivot ActivePivot;

    public GameObject _contentPanel;


    public void AskConfirmation(ShopPivot pivot)
    {
        if (pivot == null) return;

        var arr = DataBaseManager.BalanceDataBase.Table<ShopBalance>().Where(x => x.ShopId == pivot.ShopId).ToArray();
        // With no balance rows there is nothing to grant, so the panel hides and ActivePivot keeps
        // its previous value.
        if (arr.Length == 0)
        {
            Debug.LogError("No Shop Balance " + pivot.ShopId);
            SetActive(false);
            return;
        }

        ActivePivot = pivot;
        SetActive(true);

        var sp = pivot.IconName.ToSprite();
        var name = LocalizationManager.GetValueWithinCategory("Shop.", pivot.ShopName);

        ItemSlot.Clear();
        ItemSlot.Init(name, sp, Color.white);
        ItemSlot.FirstOrCreate<DescriptionUIModule>().SetDescription(LocalizationManager.GetValueWithinCategory("Shop.", pivot.Description));
        // A cost of 0 hides the coin image and shows the text FREE.
        ItemSlot.FirstOrCreate<ShopPriceUIModule>().SetActiveCoinsImage(!(pivot.Cost == 0));
        ItemSlot.FirstOrCreate<ShopPriceUIModule>().SetPrice(pivot.Cost == 0 ? "FREE" : pivot.Cost.ToString());

        var history = DataBaseManager.GameDataBase.GetRecord<ShopHistoryData>(x => x.ShopId == pivot.ShopId);

        // For example, MultipleBuy 3 with 1 recorded transaction leaves 2; with no history row,
        // the full MultipleBuy remains.
        var restMultBuy = history != null ? pivot.MultipleBuy - history.TransactionsCount : pivot.MultipleBuy;

        ItemSlot.FirstOrCreate<ShopLimitationUIModule>().SetLimit(restMultBuy);

        // A MultipleBuy of -1 keeps the button enabled whatever the count. Buy itself does not
        // read the limit.
        SingleBuyButton.interactable = restMultBuy > 0 || pivot.MultipleBuy == -1;

        SpawnerUIModule spam = ItemSlot.FirstOrCreate<SpawnerUIModule>();


        var all = DataBaseManager.BalanceDataBase.Table<ShopBalance>().Where(x => x.ShopId == pivot.ShopId);
        foreach (var item in all)
        {
            // A chest expands into one slot per item in its pack, each labelled %, instead of a
            // single slot for the chest.
            if (item.ItemName.ToItemType() == ItemTypes.Chest)
            {
                var chestId = item.ItemName.ToId();
                var pak = DataBaseManager.BalanceDataBase.GetUltimateRecord<Pack, UltimateData>(chestId, x => x.Id == chestId);
                foreach (var p in pak.pairs.pairs)
                {
                    var slot = spam.Spawn();
                    slot.Clear();
                    slot.Init("%", p.itemId.ToSprite(), Color.white);
                }
                continue;
            }

            var simple = spam.Spawn();
            simple.Clear();
            // The count label appears only for more than one item.
            simple.Init(item.ItemCount>1 ? item.ItemCount.ToString(): string.Empty, item.ItemName.ToSprite(), Color.white);
        }

        if (_contentPanel)
            _contentPanel.SetActive(spam._spawned.Count > 1);
        // Pads with empty slots up to 15; for example, 4 filled slots get 11 blanks.
        for (int itr = spam._spawned.Count ; itr < 15; itr++)
        {
            var s = spam.Spawn();
            s.Clear();
        }
    }
    /// <summary>
    /// Requires ActivePivot to have been set by AskConfirmation. The purchase is made only when
    /// gold covers the cost; either way the panel closes and the shop slots are rebuilt.
    /// </summary>
    public void Buy()
    {
        var bals = DataBaseManager.BalanceDataBase.Table<ShopBalance>().Where(x => x.ShopId == ActivePivot.ShopId).ToArray();
        if (Wallet.GetCurrency("GOLD") >= ActivePivot.Cost)
        {
            Wallet.Spend("GOLD", ActivePivot.Cost);
            // Records an analytics purchase event with quantity 1 and the gold cost.
            DevToDev.Analytics.InAppPurchase(ActivePivot.ShopName,ActivePivot.Description,1,ActivePivot.Cost,"Gold");
            ShopManager.Activate(bals);
            var history = DataBaseManager.GameDataBase.Table<ShopHistoryData>().FirstOrDefault(x => x.ShopId == ActivePivot.ShopId);


            // An existing history row is incremented in place; otherwise a new row starts at 1.
            // WriteSingle stores either.
            if (history != null)
            {
                history.TransactionsCount += 1;
                history.TransactionTime = TimeManager.CurrentDateTime;
            }
            else
            {
                history = new ShopHistoryData
                {
                    ShopId = ActivePivot.ShopId,
                    TransactionsCount = 1,
                    TransactionTime = TimeManager.CurrentDateTime
                };
            }


            DataBaseManager.GameDataBase.WriteSingle(history);

        }
        else
        {
            ShopManager.OpenHardShop();
            if (Patterns.Portable.Singletons.AutoMonoSingleton<Game.Tips.TipsManager>.HasInstance)
                Patterns.Portable.Singletons.AutoMonoSingleton<Game.Tips.TipsManager>.Instance.AddTip("Recharge the balance to continue shopping.", care: Game.Tips.Care.Middle);
        }
        SetActive(false);
        GameUIManager.Instance.GetController<ShopCanvasUIController>().GetController<ShopMenuUIController>().CreateSlots(-1);

    }
}
