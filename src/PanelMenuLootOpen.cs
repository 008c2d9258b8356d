/*
 * InitLootOpen fits the grid to the given width. LootOpenToggle resets the list and shows it, or
 * hides it. Each LootOpened shows one more item, reusing item views before creating new ones.
 * LootOpenedReset hides every view and starts the count again.
 */
using System.Collections.Generic;
using UnityEngine;

// The loot opening view: while cases are being opened it lists the items that came out of
// them, the newest one named at the top.
public class PanelMenuLootOpen : PanelBase
{
    public UILabel labelItem;
    public UILabel labelCount;
    public UIGrid gridItems;

    private GameObject _prefab;
    private List<PanelMenuItemObject> _items = new List<PanelMenuItemObject>();
    private int _shown;

    public void InitLootOpen(float width)
    {
        _prefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemObject");
        // Width 1000 with 120-wide cells gives floor(872 / 120) = 7 per line, never fewer than 1.
        gridItems.maxPerLine = Mathf.Max(1, Mathf.FloorToInt((width - 128f) / gridItems.cellWidth));
        // Shifts the grid left by half of one full row less a cell so the row is centred: 7 per
        // line of 120 gives x = -360.
        gridItems.transform.localPosition = new Vector3((gridItems.maxPerLine - 1) * -gridItems.cellWidth / 2f, gridItems.transform.localPosition.y);
        LootOpenedReset();
        Initialize(true);
    }

    public void LootOpenToggle(bool toggle, bool instant, eLootGachaState state)
    {
        if (toggle)
        {
            LootOpenedReset();
            Enable(instant);
        }
        else if (Active) Disable(instant);
    }

    public void LootOpened(GachaItem item)
    {
        if (item == null) return;
        ItemInfo info = new ItemInfo(new RewardItem(item.ItemCat, item.SubType1, item.SubType2, item.Quantity));
        PanelMenuItemObject obj;
        // Views are pooled across openings; the pool grows only when more items come out than ever
        // before.
        if (_shown < _items.Count) obj = _items[_shown];
        else
        {
            obj = NGUITools.AddChild(gridItems.gameObject, _prefab).GetComponent<PanelMenuItemObject>();
            // Named in order of creation with two digits, such as Item_07.
            obj.name = "Item_" + _items.Count.ToString("00");
            obj.InitItem(true);
            _items.Add(obj);
        }
        obj.EnableItem(info);
        _shown++;

        labelItem.text = PanelMenuItemObject.GetTitle(info);
        // Currency shows its Value, and every other item its Quantity.
        labelCount.text = string.Format("x{0}", info.Item == eItemCategory.CURRENCY ? info.Value : info.Quantity);
        gridItems.enabled = true;
        gridItems.Reposition();
    }

    public void LootOpenedReset()
    {
        for (int i = 0; i < _items.Count; i++) _items[i].DisableItem();
        _shown = 0;
        labelItem.text = string.Empty;
        labelCount.text = string.Empty;
    }
}
