/*
 * Builds the drop-rate popup for a gacha. PanelPopupItemGachaInfo asks the gacha for its
 * GachaItemInfoGroup list, sorts featured groups first and spawns one
 * PanelPopupItemGachaInfoObject row per group that has items. Each row holds six
 * PanelPopupItemGachaInfoItemObject slots. When a group has more than six items, a coroutine pages
 * through them every 2.75 seconds, starting each row 0.75 seconds after the one before it, while
 * marker sprites show the current page. Re-enabling the popup calls EnableInfo on every row, which
 * restarts that rotation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

/// <summary>
/// Pairs one item with its drop probability; the item slot can show that probability as a
/// percentage label.
/// </summary>
public class GachaItemInfo
{
    public GachaItemInfo(ItemInfo i, float p)
    {
        this.Info = i;
        this.Probability = p;
    }

    /// <summary>
    /// Finalizer drops the item reference and zeroes the probability; it runs only when the garbage
    /// collector collects the object.
    /// </summary>
    ~GachaItemInfo()
    {
        this.Info = null;
        this.Probability = 0f;
    }

    /// <summary>
    /// Orders by the wrapped ItemInfo's own comparison, so Info must be non-null on both sides.
    /// </summary>
    public int Compare(GachaItemInfo i)
    {
        return this.Info.Compare(i.Info);
    }

    public ItemInfo Info;

    public float Probability;
}

/// <summary>
/// One group of possible drops: its items, a whole-number probability shown with a percent sign,
/// and whether it is the featured group. The constructor leaves Info null.
/// </summary>
public class GachaItemInfoGroup
{
    public GachaItemInfoGroup(int i, eItemCategory it, int s, int p, bool f)
    {
        this.Index = i;
        this.Item = it;
        this.Subtype = s;
        this.Probability = p;
        this.Featured = f;
        this.Info = null;
    }

    ~GachaItemInfoGroup()
    {
        this.Probability = -1;
        this.Featured = false;
        // Info may never have been assigned, since the constructor leaves it null.
        if (this.Info != null)
        {
            this.Info.Clear();
        }
        this.Info = null;
    }

    /// <summary>
    /// Featured groups sort first, because bool.CompareTo ranks true above false and the operands
    /// are swapped. For example, a featured group compared with a plain one returns
    /// false.CompareTo(true) = -1. Groups with the same flag compare their first items, so both
    /// need at least one entry in Info.
    /// </summary>
    public int Compare(GachaItemInfoGroup item)
    {
        if (this.Featured != item.Featured)
        {
            return item.Featured.CompareTo(this.Featured);
        }
        return this.Info[0].Compare(item.Info[0]);
    }

    public eItemCategory Item;

    public int Subtype;

    public int Index;

    public int Probability;

    public bool Featured;

    public List<GachaItemInfo> Info;
}

public class PanelPopupItemGachaInfo : PopUpBase
{
    /// <summary>
    /// Releases the group list when the panel is torn down; LoadContents must have run first, since
    /// gachaInfo is null until then.
    /// </summary>
    public override void DestroyPanel()
    {
        this.gachaInfo.Clear();
        this.gachaInfo = null;
    }

    private void OnEnable()
    {
        this.RefreshPopup();
    }

    /// <summary>
    /// Restarts each row's page rotation, using the row's list position as its stagger index. Does
    /// nothing before LoadContents has created the rows.
    /// </summary>
    protected virtual void RefreshPopup()
    {
        if (this.infoObjects == null)
        {
            return;
        }
        for (int i = 0; i < this.infoObjects.Count; i++)
        {
            this.infoObjects[i].EnableInfo(i);
        }
    }

    public void ShowPopup(Gacha gacha)
    {
        AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup", false);
        this.labelTitle.text = ScriptLocalization.Get("k_LOOT_" + gacha.m_eGachaCollectionType.ToString().ToUpper());
        this.LoadContents(gacha);
    }

    private void LoadContents(Gacha gacha)
    {
        GameObject gameObject = null;
        // Three prefabs: the row, the item slot inside a row, and the item icon placed in each
        // slot.
        GameObject original = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Popup/PanelPopupItemGachaInfoObject");
        GameObject original2 = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Popup/PanelPopupItemGachaInfoItemObject");
        GameObject original3 = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemObject");
        PanelPopupItemGachaInfoObject panelPopupItemGachaInfoObject = null;
        this.gachaInfo = gacha.GetGachaProbabilityInfo();
        // Sorting puts featured groups at the top; see GachaItemInfoGroup.Compare.
        this.gachaInfo.Sort((GachaItemInfoGroup x, GachaItemInfoGroup y) => x.Compare(y));
        this.infoObjects = new List<PanelPopupItemGachaInfoObject>();
        for (int i = 0; i < this.gachaInfo.Count; i++)
        {
            // Groups with null or empty Info, or a null first item, get no row. InitInfo still
            // receives the group position i, so row count and names can skip numbers.
            if (this.gachaInfo[i].Info != null && this.gachaInfo[i].Info.Count > 0)
            {
                if (this.gachaInfo[i].Info[0] != null)
                {
                    gameObject = NGUITools.AddChild(this.gridContents.gameObject, original);
                    // Zero-padded names, for example group 3 becomes "03_Info".
                    gameObject.name = i.ToString("00") + "_Info";
                    panelPopupItemGachaInfoObject = gameObject.GetComponent<PanelPopupItemGachaInfoObject>();
                    panelPopupItemGachaInfoObject.InitInfo(i, original2, original3, this.gachaInfo[i]);
                    this.infoObjects.Add(panelPopupItemGachaInfoObject);
                }
            }
        }
        // Lays out the rows once all are added, then scrolls back to the top.
        this.gridContents.Reposition();
        this.scrollContents.ResetPosition();
    }

    public UILabel labelTitle;

    public UIGrid gridContents;

    public UIScrollView scrollContents;

    private List<GachaItemInfoGroup> gachaInfo;

    private List<PanelPopupItemGachaInfoObject> infoObjects;
}

public class PanelPopupItemGachaInfoItemObject : MonoBehaviour
{
    /// <summary>
    /// Takes a freshly spawned item icon, initialises it and disables its collider so the icon
    /// takes no taps inside the popup.
    /// </summary>
    public void InitItem(PanelMenuItemObject item)
    {
        this._item = item;
        this._item.InitItem(false);
        this._item.GetComponent<Collider>().enabled = false;
    }

    /// <summary>
    /// Shows the item with an empty probability label; non-featured rows show their rate in the row
    /// title instead.
    /// </summary>
    public void EnableItem(GachaItemInfo info)
    {
        this._item.EnableItem(info.Info);
        this.labelProbability.text = string.Empty;
        if (!base.gameObject.activeSelf)
        {
            base.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The label shows info.Probability with up to two decimals, for example 12.5 becomes "12.5%"
    /// and 5 becomes "5%".
    /// </summary>
    public void EnableItem(GachaItemInfo info, float probability)
    {
        this._item.EnableItem(info.Info);
        this.labelProbability.text = string.Format("{0}%", string.Format("{0:0.##}", info.Probability));
        if (!base.gameObject.activeSelf)
        {
            base.gameObject.SetActive(true);
        }
    }

    public void DisableItem()
    {
        if (base.gameObject.activeSelf)
        {
            base.gameObject.SetActive(false);
        }
    }

    public GameObject objItem;

    public UILabel labelProbability;

    private PanelMenuItemObject _item;
}

public class PanelPopupItemGachaInfoObject : MonoBehaviour
{
    /// <summary>
    /// Builds a row with six item slots, each holding an icon child, and seeds the marker list with
    /// objMarker as marker 0. Featured groups switch to the featured title. Other groups show the
    /// first item's category name and the group probability as a percent. LoadContents then fills
    /// the slots.
    /// </summary>
    public void InitInfo(int index, GameObject itemInfoBaseObj, GameObject itemBaseObj, GachaItemInfoGroup info)
    {
        // Slots per page; the page math in LoadContents and DelayedUpdateContents also uses 6.
        int num = 6;
        GameObject gameObject = null;
        PanelPopupItemGachaInfoItemObject item = null;
        this.itemObjects = new List<PanelPopupItemGachaInfoItemObject>();
        this.contentMarkers = new List<UISprite>();
        // objMarker serves as the first marker and as the template GetMarkerObject copies.
        this.contentMarkers.Add(this.objMarker.GetComponent<UISprite>());
        for (int i = 0; i < num; i++)
        {
            gameObject = NGUITools.AddChild(this.gridItems.gameObject, itemInfoBaseObj);
            gameObject.name = i.ToString() + "_Item";
            item = gameObject.GetComponent<PanelPopupItemGachaInfoItemObject>();
            item.InitItem(NGUITools.AddChild(item.objItem, itemBaseObj).GetComponent<PanelMenuItemObject>());
            this.itemObjects.Add(item);
        }
        this._index = index;
        this._info = info;
        if (this._info.Featured)
        {
            this.objTitleDefault.SetActive(false);
            this.objTitleFeatured.SetActive(true);
        }
        else
        {
            UILabel uILabel = this.labelTitle;
            string text;
            if (this._info.Featured)
            {
                text = ScriptLocalization.Get("k_STORE_FEATURED");
            }
            else
            {
                text = GameVariables.GetItemCatName(this._info.Info[0].Info);
            }
            uILabel.text = text;
            UILabel uILabel2 = this.labelProbability;
            string text2;
            if (info.Featured)
            {
                text2 = string.Empty;
            }
            else
            {
                text2 = string.Format("{0}%", info.Probability);
            }
            uILabel2.text = text2;
        }
        this.LoadContents(info.Featured);
    }

    public void EnableInfo(int i)
    {
        // Sets the stagger index to the row position and restarts page rotation after the popup
        // is re-enabled.
        this._index = i;
        this._timer = TIME_TOGGLE * i;
        // Rotation runs only for groups spanning more than one page, and only on an active object,
        // since Unity cannot start coroutines on inactive ones.
        if (base.gameObject.activeInHierarchy && this.contentIndexMax > 1)
        {
            base.StopCoroutine("DelayedUpdateContents");
            base.StartCoroutine("DelayedUpdateContents");
        }
    }

    /// <summary>
    /// Fills the first page, sets up page markers and, for multi-page groups on an active object,
    /// starts rotation.
    /// </summary>
    private void LoadContents(bool featured)
    {
        int count = this._info.Info.Count;
        int num = 0;
        for (int i = 0; i < this.itemObjects.Count; i++)
        {
            if (i < count)
            {
                if (this._info.Featured)
                {
                    this.itemObjects[i].EnableItem(this._info.Info[i], (float)this._info.Probability);
                }
                else
                {
                    this.itemObjects[i].EnableItem(this._info.Info[i]);
                }
                // Zero-duration tweens set the slot at once to full scale and full alpha.
                TweenScale.Begin(this.itemObjects[i].gameObject, 0f, Vector3.one);
                TweenAlpha.Begin(this.itemObjects[i].gameObject, 0f, 1f, 0f);
                num++;
            }
            else
            {
                this.itemObjects[i].DisableItem();
            }
        }
        // Example: 14 items give contentIndex 0 and contentIndexMax = ceil(14/6) = 3 pages. 4
        // items give -1 and 1, so there are no markers and no rotation.
        this.contentIndex = ((count <= 6) ? -1 : 0);
        this.contentIndexMax = Mathf.CeilToInt((float)count / 6f);
        num = 0;
        UISprite uisprite = null;
        // Only marker 0 starts bright; GetMarkerObject creates any markers the list does not have
        // yet.
        if (this.contentIndexMax > 1)
        {
            for (int j = 0; j < this.contentIndexMax; j++)
            {
                uisprite = this.GetMarkerObject(num);
                if (uisprite != null)
                {
                    uisprite.cachedGameObject.SetActive(true);
                    uisprite.alpha = ((j != 0) ? 0.25f : 1f);
                }
                num++;
            }
        }
        // Hides every unused marker. For a single page that is all of them, objMarker included.
        for (int k = num; k < this.contentMarkers.Count; k++)
        {
            this.contentMarkers[k].cachedGameObject.SetActive(false);
        }
        this.gridMarkers.enabled = true;
        this.gridMarkers.Reposition();
        if (base.gameObject.activeInHierarchy && this.contentIndexMax > 1)
        {
            base.StartCoroutine("DelayedUpdateContents");
        }
        else if (!featured)
        {
            // Reached only when no rotation starts; featured rows keep the grid where it was.
            this.gridItems.transform.localPosition = new Vector3(0f, -44f);
        }
    }

    /// <summary>
    /// Returns the marker at index, or adds a dimmed copy of objMarker. It is called with
    /// consecutive indices, so each new marker lands at the requested index.
    /// </summary>
    private UISprite GetMarkerObject(int index)
    {
        if (index < this.contentMarkers.Count)
        {
            return this.contentMarkers[index];
        }
        UISprite component = NGUITools.AddChild(this.gridMarkers.gameObject, this.objMarker).GetComponent<UISprite>();
        component.alpha = 0.25f;
        this.contentMarkers.Add(component);
        return component;
    }

    /// <summary>
    /// Endless page loop. It first waits 0.75 s times the row index, so rows change at different
    /// moments. Then, every 2.75 s, it dims the current marker, advances contentIndex with
    /// wrap-around, brightens the new marker and refills the six slots from Info[page * 6 + i].
    /// Example: with 14 items, page 2 shows items 12 and 13 in slots 0 and 1 and hides slots 2 to
    /// 5.
    /// </summary>
    private IEnumerator DelayedUpdateContents()
    {
        // Item count is read once, when the coroutine starts.
        int max = this._info.Info.Count;
        float timer = TIME_TOGGLE;
        yield return new WaitForSeconds(0.75f * (float)this._index);
        for (;;)
        {
            while (timer > 0f)
            {
                timer -= Time.deltaTime;
                yield return 0;
            }
            this.contentMarkers[this.contentIndex].alpha = 0.25f;
            this.contentIndex++;
            if (this.contentIndex >= this.contentIndexMax)
            {
                this.contentIndex = 0;
            }
            this.contentMarkers[this.contentIndex].alpha = 1f;
            int index = this.contentIndex * 6;
            int i = 0;
            while (i < 6)
            {
                if (max > index + i)
                {
                    if (this._info.Featured)
                    {
                        this.itemObjects[i].EnableItem(this._info.Info[index + i], (float)this._info.Probability);
                    }
                    else
                    {
                        this.itemObjects[i].EnableItem(this._info.Info[index + i]);
                    }
                    // Each shown slot runs its own pop-in, keyed by slot position.
                    base.StartCoroutine("DelayedEnableContent", i);
                }
                else
                {
                    this.itemObjects[i].DisableItem();
                }
                i++;
            }
            this.gridItems.Reposition();
            timer = TIME_TOGGLE;
        }
    }

    /// <summary>
    /// Pop-in for one slot. The slot starts invisible at 0.2 scale and waits 0.075 s per slot
    /// position. It then grows to 1.25 over 0.125 s while fading in over 0.25 s, and settles back
    /// to 1. Slot 4 therefore starts after 0.3 s.
    /// </summary>
    private IEnumerator DelayedEnableContent(int index)
    {
        GameObject obj = this.itemObjects[index].gameObject;
        obj.GetComponent<UIWidget>().alpha = 0f;
        obj.transform.localScale = Vector3.one * 0.2f;
        yield return new WaitForSeconds(0.075f * (float)index);
        TweenScale.Begin(obj, 0.125f, Vector3.one * 1.25f);
        TweenAlpha.Begin(obj, 0.25f, 1f, 0f);
        yield return new WaitForSeconds(0.125f);
        TweenScale.Begin(obj, 0.125f, Vector3.one);
        yield break;
    }

    private const float TIME_TOGGLE = 2.75f;

    private const int INIT_ITEMS = 6;

    public GameObject objTitleDefault;

    public UILabel labelTitle;

    public UILabel labelProbability;

    public GameObject objTitleFeatured;

    public UIGrid gridItems;

    public UIGrid gridMarkers;

    public GameObject objMarker;

    /// <summary>
    /// Stays -1 until LoadContents sets it, and remains -1 for groups of six items or fewer.
    /// </summary>
    private int contentIndex = -1;

    private int contentIndexMax;

    private List<UISprite> contentMarkers;

    private List<PanelPopupItemGachaInfoItemObject> itemObjects;

    /// <summary>
    /// Row position used to stagger the start of rotation.
    /// </summary>
    private int _index;

    private float _timer;

    private GachaItemInfoGroup _info;
}
