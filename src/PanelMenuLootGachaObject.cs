/*
 * InitGacha creates MAX_CONTENTS item views once. EnableGacha reads the gacha and the player's
 * inventory to fill in the count, shard progress, timer, open button and sorted contents.
 * UpdateContents steps through the pages of contents in turn, and the buttons pass the type and
 * count on through the loot panel's static events.
 */
using System.Collections.Generic;
using UnityEngine;

// One loot case of the loot screen's list: its art, name, how many are owned (or its shards),
// the time until it can be opened, and its possible contents, MAX_CONTENTS a page.
public class PanelMenuLootGachaObject : MonoBehaviour
{
    private const int MAX_CONTENTS = 6;

    public UILabel labelTitle;
    public UILabel labelCount;
    public UILabel labelTimer;
    public UISprite spriteGacha;
    public UISprite spriteGachaOverlay;
    public UISprite spriteGachaOverlay2;
    public UIProgressBar progressShards;
    public UILabel labelShards;
    public UIGrid gridContents;
    public GameObject buttonOpen;

    private Gacha _gacha;
    private int _count;
    private int _page;
    private List<ItemInfo> _contents;
    private List<PanelMenuItemObject> _items;

    /// <summary>
    /// MAX means no gacha is set.
    /// </summary>
    public GachaType Type { get { return _gacha != null ? _gacha.m_eGachaCollectionType : GachaType.MAX; } }

    public void InitGacha()
    {
        GameObject prefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemObject");
        _items = new List<PanelMenuItemObject>();
        for (int i = 0; i < MAX_CONTENTS; i++)
        {
            GameObject obj = NGUITools.AddChild(gridContents.gameObject, prefab);
            obj.name = "Item_" + i;
            PanelMenuItemObject item = obj.GetComponent<PanelMenuItemObject>();
            item.InitItem(true);
            _items.Add(item);
        }
        DisableGacha();
    }

    public void EnableGacha(Gacha gacha)
    {
        _gacha = gacha;
        GachaType type = gacha.m_eGachaCollectionType;
        ItemInventory inventory = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory;

        labelTitle.text = PanelMenuItemObject.GetTitle(eItemCategory.GACHA, (int)type, 0);
        spriteGacha.spriteName = gacha.m_Path2DBase;
        spriteGacha.color = gacha.m_ColorBase;
        SetOverlay(spriteGachaOverlay, gacha.m_Path2DOverlay1);
        SetOverlay(spriteGachaOverlay2, gacha.m_Path2DOverlay2);

        TimedGacha timed = null;
        // Hourly and daily counts come from the timed inventory when it has an entry; otherwise
        // the plain quantity is used and timed stays null.
        if ((type == GachaType.HOURLY || type == GachaType.DAILY) && inventory.TimedGachaInventory.ContainsKey(type))
        {
            timed = inventory.TimedGachaInventory[type];
            _count = timed.Quantity;
        }
        else _count = inventory.GetGachaQuantity(type);
        labelCount.text = string.Format("x{0}", _count);

        OwnedGacha owned = inventory.GetGacha(type);
        // The bar shows only for a shard gacha with a positive limit, so the division below never
        // divides by zero: 3 of 10 shards gives 0.3 and "3/10".
        bool shards = gacha.m_IsShardGacha && gacha.m_MaxShardLimit > 0;
        progressShards.gameObject.SetActive(shards);
        if (shards)
        {
            int have = owned != null ? owned.Shards : 0;
            progressShards.value = have / (float)gacha.m_MaxShardLimit;
            labelShards.text = string.Format("{0}/{1}", have, gacha.m_MaxShardLimit);
        }

        // A wait of zero or less means the open time has passed.
        long wait = gacha.m_OpenEpocTime - GameManager.TimeInSeconds;
        // A countdown shows only with cases in hand and a future open time; with no cases, a timed
        // gacha shows its own timer; otherwise the label is blank.
        if (_count > 0 && gacha.m_OpenEpocTime > 0 && wait > 0) labelTimer.text = PanelMenuItemObject.GetTimer(wait);
        else if (_count <= 0 && timed != null) labelTimer.text = timed.MyGachaTimer.TimeStr;
        else labelTimer.text = string.Empty;
        // Opening needs at least one case and a wait of zero or less.
        buttonOpen.SetActive(_count > 0 && wait <= 0);

        // Hidden contents leave _contents null, so every item view is disabled.
        _contents = gacha.HideItems ? null : gacha.GetGachaInfo();
        if (_contents != null) _contents.Sort((x, y) => x.Compare(y));
        _page = 0;
        LoadContents();

        if (!gameObject.activeSelf) gameObject.SetActive(true);
    }

    public void DisableGacha()
    {
        _gacha = null;
        _count = 0;
        if (gameObject.activeSelf) gameObject.SetActive(false);
    }

    public void UpdateContents()
    {
        if (_gacha == null || _contents == null || _contents.Count <= MAX_CONTENTS) return;
        // Pages turn only when there are more than MAX_CONTENTS: 14 contents make 3 pages, and the
        // page runs 0, 1, 2, 0.
        _page = (_page + 1) % Mathf.CeilToInt(_contents.Count / (float)MAX_CONTENTS);
        LoadContents();
    }

    private void LoadContents()
    {
        // Page 2 of 14 starts at 12, fills two views and disables the other four.
        int start = _page * MAX_CONTENTS;
        for (int i = 0; i < _items.Count; i++)
        {
            if (_contents != null && start + i < _contents.Count) _items[i].EnableItem(_contents[start + i]);
            else _items[i].DisableItem();
        }
        gridContents.enabled = true;
        gridContents.Reposition();
    }

    private static void SetOverlay(UISprite sprite, string name)
    {
        sprite.enabled = !string.IsNullOrEmpty(name);
        if (sprite.enabled) sprite.spriteName = name;
    }

    private void OnButton_Info()
    {
        if (_gacha != null && PanelMenuLoot.OnAttemptLootInfoEvent != null) PanelMenuLoot.OnAttemptLootInfoEvent(Type, _count);
    }

    private void OnButton_Open()
    {
        if (_gacha != null && _count > 0 && PanelMenuLoot.OnAttemptLootClaimEvent != null) PanelMenuLoot.OnAttemptLootClaimEvent(Type, false);
    }
}
