/*
 * EnableGroup shows the group's valid items as tiles, reusing free tiles of the same prefab before
 * creating new ones. For each tile it records which list index it shows, works out Width from the
 * number of grid columns, moves itself to the given offset, and hides itself when no item is
 * valid. UpdateItem and GetItemMatch find tiles through these records.
 */
using System.Collections.Generic;
using UnityEngine;

// One group of a store section: a header and the group's valid items as tiles, laid out by the
// grid; the store places the groups one after another by their Width.
public class PanelMenuStoreGroupObject : MonoBehaviour
{
    private const string PATH_PREFAB = "03_UI_Assets/Prefabs/Menu/";

    public UILabel labelTitle;
    public UIGrid gridItems;

    private float _width;
    private float _offset;
    private List<PanelMenuStoreItem> _items = new List<PanelMenuStoreItem>();
    /// <summary>
    /// _shown[k] is the index in the group's list of the item on _tiles[k]; the two lists grow
    /// together.
    /// </summary>
    private List<int> _shown = new List<int>();
    private List<PanelMenuStoreItem> _tiles = new List<PanelMenuStoreItem>();

    public float Width { get { return _width; } }

    public void InitGroup(bool init)
    {
        // Starts hidden with zero width.
        DisableGroup();
    }

    public void EnableGroup(int index, StoreSectionGroup group, float offset)
    {
        _offset = offset;
        _shown.Clear();
        _tiles.Clear();
        // GetItemObject reuses only tiles whose Item is null.
        for (int i = 0; i < _items.Count; i++) _items[i].DisableItem();
        if (!gameObject.activeSelf) gameObject.SetActive(true);

        for (int i = 0; i < group.m_StoreDataItemList.Count; i++)
        {
            StoreDataItem item = group.m_StoreDataItemList[i];
            if (!item.GetItemValid(false, true)) continue;
            PanelMenuStoreItem tile = GetItemObject(GetPrefabName(item.ItemCat));
            // Moved to the end so the grid order follows list order, reused tiles included.
            tile.transform.SetAsLastSibling();
            // The second argument is index * 10 plus the tile's position, so the third shown tile
            // of group 2 gets 22.
            tile.EnableItem(i, index * 10 + _shown.Count, item);
            _shown.Add(i);
            _tiles.Add(tile);
        }

        int n = _shown.Count;
        int per = gridItems.maxPerLine;
        // 7 items at 3 per line make 3 columns when horizontal (min of 7 and 3) and 3 when
        // vertical (ceil of 7 / 3); with no line limit, horizontal uses all 7 and vertical uses 1.
        int cols = gridItems.arrangement == UIGrid.Arrangement.Horizontal ? (per > 0 ? Mathf.Min(n, per) : n) : (per > 0 ? Mathf.CeilToInt(n / (float)per) : Mathf.Min(n, 1));
        _width = cols * gridItems.cellWidth;
        labelTitle.text = (n > 0 && !string.IsNullOrEmpty(group.m_StoreGroupID)) ? I2.Loc.ScriptLocalization.Get(group.m_StoreGroupID) : string.Empty;
        transform.localPosition = new Vector3(offset, transform.localPosition.y);
        gridItems.enabled = true;
        gridItems.Reposition();
        // With no valid item the width is 0 and the group is hidden.
        if (n == 0) gameObject.SetActive(false);
    }

    public void DisableGroup()
    {
        _width = 0f;
        _shown.Clear();
        _tiles.Clear();
        for (int i = 0; i < _items.Count; i++) _items[i].DisableItem();
        if (gameObject.activeSelf) gameObject.SetActive(false);
    }

    // index is the item's place in the group's list; false when no tile shows it.
    public bool UpdateItem(int index)
    {
        int tile = _shown.IndexOf(index);
        return tile >= 0 && _tiles[tile].UpdateItem();
    }

    public bool GetItemMatch(ItemInfo info, out StoreDataItem item, out float pos)
    {
        return GetItemMatch(x => x.GetItemMatch(info.Item, info.Subtype1), out item, out pos);
    }

    public bool GetItemMatch(string productID, out StoreDataItem item, out float pos)
    {
        return GetItemMatch(x => x.GetItemMatch(productID), out item, out pos);
    }

    private bool GetItemMatch(System.Predicate<StoreDataItem> match, out StoreDataItem item, out float pos)
    {
        for (int i = 0; i < _shown.Count; i++)
        {
            PanelMenuStoreItem tile = _tiles[i];
            if (tile.Item != null && match(tile.Item))
            {
                item = tile.Item;
                // Centre of the tile along x in the store's space: the group offset, plus the grid
                // and tile positions, plus half a cell.
                pos = _offset + gridItems.transform.localPosition.x + tile.transform.localPosition.x + gridItems.cellWidth / 2f;
                return true;
            }
        }
        item = null;
        pos = 0f;
        return false;
    }

    private static string GetPrefabName(eItemCategory category)
    {
        switch (category)
        {
            case eItemCategory.GACHA: return "PanelMenuStoreItemGachaObject";
            case eItemCategory.ITEM_BUNDLE: return "PanelMenuStoreItemOfferObject";
        }
        return "PanelMenuStoreItemObject";
    }

    private PanelMenuStoreItem GetItemObject(string prefab)
    {
        for (int i = 0; i < _items.Count; i++)
            if (_items[i].Item == null && _items[i].GetType().Name == prefab) return _items[i];

        GameObject obj = NGUITools.AddChild(gridItems.gameObject, Resources.Load<GameObject>(PATH_PREFAB + prefab));
        // Named by creation order with two digits, such as 03_Item.
        obj.name = string.Format("{0}_Item", _items.Count.ToString("00"));
        PanelMenuStoreItem tile = obj.GetComponent<PanelMenuStoreItem>();
        tile.InitItem(true);
        _items.Add(tile);
        return tile;
    }
}
