/*
 * Shows short item messages in the UI log. While enabled it listens to DropModule's got-drop and
 * lost-drop events. Each message is a pooled prefab with a SimpleUISlot, filled with the localized
 * item name, count and sprite. It is then handed back to the pool with a delay of 2.
 */
using System.Collections.Generic;
using UnityEngine;
using Patterns.Portable.Singletons;
using Patterns.Portable.UI.UISlot;
using Systems.Pool;
using Game.Constants;
using Game.DataBase.Classes;
using Game.Interaction.GameInteractables;
using Plugins.SmartLocalization;

public class ItemsLogManager : SingletonMono<ItemsLogManager>
{
    public static ItemsLogManager instance;

    public GameObject prefab;
    public Transform root;

    private void OnEnable()
    {
        DropModule.OnGotDrop += AddLog;
        DropModule.OnLooseDrop += AddLogLoosed;
    }

    private void OnDisable()
    {
        DropModule.OnGotDrop -= AddLog;
        DropModule.OnLooseDrop -= AddLogLoosed;
    }

    public void AddLog(int id, int count, string additive = "")
    {
        // Unlike the record overloads, this message is parented by hand and falls back to this
        // object's transform when root is unset. It shows the raw id plus additive and is not
        // despawned here.
        GameObject newMessage = AutoMonoSingleton<SmartPool>.Instance.Spawn(prefab);

        newMessage.transform.SetParent(root ? root : transform);
        newMessage.transform.localScale = Vector3.one;

        SimpleUISlot slot = newMessage.GetComponent<SimpleUISlot>();
        slot.Clear();
        slot.Init(id.ToString() + additive);
    }
    public void AddLog(List<ItemRecord> list)
    {
        foreach (var item in list)
        {
            AddLog(item);
        }
    }
    public void AddLog(ItemRecord rec)
    {
        GameObject newMessage = AutoMonoSingleton<SmartPool>.Instance.Spawn(prefab, root, Vector3.one);
        SimpleUISlot slot = newMessage.GetComponent<SimpleUISlot>();
        slot.Clear();
        slot.Init(LocalizationManager.GetItemName(rec.Name) + " x" + rec.Count, GameConveter.ToSprite(rec.Id), Color.white);
        AutoMonoSingleton<SmartPool>.Instance.Despawn(newMessage, 2);
    }

    /// <summary>
    /// A call with only a list binds here rather than to the overload with the optional suffix;
    /// each item still gets the single-record default suffix.
    /// </summary>
    public void AddLogLoosed(List<ItemRecord> itemRecords)
    {
        foreach (var item in itemRecords)
        {
            AddLogLoosed(item);
        }
    }

    public void AddLogLoosed(List<ItemRecord> list, string additive = " dropped.")
    {
        foreach (var item in list)
        {
            AddLogLoosed(item, additive);
        }
    }

    public void AddLogLoosed(ItemRecord inventoryRecord, string additive = " dropped.")
    {
        GameObject newMessage = AutoMonoSingleton<SmartPool>.Instance.Spawn(prefab, root, Vector3.one);
        SimpleUISlot slot = newMessage.GetComponent<SimpleUISlot>();
        slot.Clear();
        var itemName = LocalizationManager.GetItemName(inventoryRecord.Name);
        // A count of 0 or less is left out of the text.
        if (inventoryRecord.Count > 0)
        {
            itemName += " x" + inventoryRecord.Count;
        }

        itemName += additive;
        // Color.red + Color.grey adds channel by channel to (1.5, 0.5, 0.5, 2), a light red used
        // for both the slot and its text.
        slot.Init(itemName, GameConveter.ToSprite(inventoryRecord.Id), Color.red + Color.grey);
        slot.SetTextColor(Color.red + Color.grey);
        AutoMonoSingleton<SmartPool>.Instance.Despawn(newMessage, 2);
    }
}
