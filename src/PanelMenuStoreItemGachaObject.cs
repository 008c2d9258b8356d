/*
 * Shows a gacha store entry as artwork plus a paged grid of the gacha's possible items. InitItem
 * must run first because it builds the six reusable item slots. LoadIcon picks the artwork, fills
 * the first page from the sorted contents, and lays out one page marker per page. When there are
 * more than six items, LoadIcon starts DelayedUpdateContents, which uses contents, contentIndex,
 * contentIndexMax and contentMarkers to advance one page every few seconds and replay each slot's
 * pop-in animation. OnDestroy unloads the artwork texture only when it came from Resources.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZalreLia.Utilities;

public class PanelMenuStoreItemGachaObject : PanelMenuStoreItem
{
    /// <summary>
    /// Number of item slots, which is also the page size used to split contents into pages.
    /// </summary>
    private const int MAX_CONTENTS = 6;
    /// <summary>
    /// Seconds a page stays on screen before DelayedUpdateContents moves to the next one.
    /// </summary>
    private const float TIME_CONTENTS = 3.5f;
    /// <summary>
    /// Page count from which markers are shrunk and packed closer, so 14 or more pages use the
    /// small layout.
    /// </summary>
    private const int COUNT_MARKER_SMALL = 14;

    [Header("Gacha Object")]
    public GameObject objTexture;
    public UITexture textureGacha;
    public GameObject objSprite;
    public UISprite spriteGacha;
    public UISprite spriteGachaOverlay;
    public UISprite spriteGachaOverlay2;

    public UILabel labelContents;
    public UIGrid gridContents;
    public UIGrid gridMarkers;
    public GameObject objMarker;

    /// <summary>
    /// Page currently shown; -1 means everything fits on one page and no cycling runs.
    /// </summary>
    private int contentIndex = -1;
    /// <summary>
    /// True only when textureGacha holds a texture loaded through Resources, so OnDestroy knows to
    /// unload it.
    /// </summary>
    private bool textureResources = false;
    /// <summary>
    /// Page count, ceil(contents.Count / 6); for example 13 items give 3 pages and 6 items give 1.
    /// </summary>
    private int contentIndexMax;
    /// <summary>
    /// Page markers: entry 0 is the objMarker already in the scene, and GetMarkerObject adds clones
    /// later, which are kept and reused.
    /// </summary>
    private List<UISprite> contentMarkers;
    private List<ItemInfo> contents;
    private List<PanelMenuItemObject> itemObjects;

    // Extensions
    public override void InitItem(bool postLaunch)
    {
        base.InitItem(postLaunch);

        contentMarkers = new List<UISprite>();
        // The template marker doubles as the first page marker, so one page never needs a clone.
        contentMarkers.Add(objMarker.GetComponent<UISprite>());

        GameObject obj;
        GameObject objPrefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemObject");
        PanelMenuItemObject itemO = null;
        
        // Load Contents
        itemObjects = new List<PanelMenuItemObject>();
        // Slots are created only here; LoadIcon and the coroutine just enable or disable them, so
        // itemObjects holds exactly MAX_CONTENTS entries.
        for (int i = 0; i < MAX_CONTENTS; i++)
        {
            obj = NGUITools.AddChild(gridContents.gameObject, objPrefab);
            obj.name = "Item_" + i;
            
            itemO = obj.GetComponent<PanelMenuItemObject>();
            itemO.InitItem(true);
            
            itemObjects.Add(itemO);
        }
    }

    // Button Events
    protected override void LoadIcon()
    {
        int count;
        int totalCount = 0;

        string path = _item.m_Icon;
        var tmpGacha = GameManager.Instance.MyWareHouse.MyGachaWarehouse.GetGachaReference((GachaType)_item.SubType1);
        // A missing gacha reference leaves contents null, which the code below treats as having no
        // items.
        contents = tmpGacha != null ? tmpGacha.GetGachaInfo() : null;
        if (contents != null)
        {
            // Sorting in place with ItemInfo.Compare sets the order in which items fall onto
            // pages.
            contents.Sort((x, y) =>
            {
                return x.Compare(y);
            });
        }

        textureResources = false;

        Texture finalTexture = null;
        // Artwork source order: a server image first, then a Resources texture named by m_Icon;
        // only the Resources case sets textureResources.
        if (_item.isImageUploadedOnServer())
        {
            finalTexture = RGImageUtil.GetImageFromUrl(_item.m_Icon);
        }
        if (finalTexture == null && !string.IsNullOrEmpty(_item.m_Icon))
        {
            finalTexture = Resources.Load<Texture>(string.Format("03_UI_Assets/Textures/Store/{0}", _item.m_Icon));
            textureResources = true;
        }
        if (finalTexture != null)
        {
            // The old texture is passed to Utility.TextureRemove before the new one is assigned.
            Utility.TextureRemove(textureGacha);
            textureGacha.mainTexture = finalTexture;
            objTexture.SetActive(true);
            objSprite.SetActive(false);
            finalTexture = null;
        }
        else
        {
            // Sprite fallback when no texture was found: m_Icon is used as the sprite name, or the
            // gacha's base sprite when m_Icon is empty.
            spriteGacha.spriteName = string.IsNullOrEmpty(path) ? tmpGacha.m_Path2DBase : path;
            spriteGacha.color = tmpGacha.m_ColorBase;
            spriteGacha.MakePixelPerfect();

            if (!string.IsNullOrEmpty(tmpGacha.m_Path2DOverlay1))
            {
                spriteGachaOverlay.enabled = true;
                spriteGachaOverlay.spriteName = tmpGacha.m_Path2DOverlay1;
                spriteGachaOverlay.color = tmpGacha.m_ColorOverlay;
                spriteGachaOverlay.MakePixelPerfect();
            }
            else spriteGachaOverlay.enabled = false;

            if (!string.IsNullOrEmpty(tmpGacha.m_Path2DOverlay2))
            {
                spriteGachaOverlay2.enabled = true;
                spriteGachaOverlay2.spriteName = tmpGacha.m_Path2DOverlay2;
                spriteGachaOverlay2.MakePixelPerfect();
            }
            else spriteGachaOverlay2.enabled = false;

            objTexture.SetActive(false);
            objSprite.SetActive(true);

            textureResources = false;
        }
        
        if (contents != null)
        {
            // Fills page one. Zero-length tweens snap scale and alpha to full, which clears any
            // half-finished pop-in left by DelayedEnableContent.
            for (count = 0; count < MAX_CONTENTS; count++)
            {
                if (count < contents.Count)
                {
                    itemObjects[count].EnableItem(contents[count]);
                    TweenScale.Begin(itemObjects[count].gameObject, 0f, Vector3.one);
                    TweenAlpha.Begin(itemObjects[count].gameObject, 0f, 1f);
                    totalCount++;
                }
                else
                {
                    itemObjects[count].DisableItem();
                }
            }

            // For 13 items this gives contentIndex 0 and contentIndexMax 3; for 6 items it gives
            // -1 and 1, so no cycling.
            contentIndex = contents.Count > MAX_CONTENTS ? 0 : -1;
            contentIndexMax = Mathf.CeilToInt((float)contents.Count / MAX_CONTENTS);
        }
        else
        {            
            // With no contents, every slot is hidden.
            for (count = 0; count < itemObjects.Count; count++)
            {
                itemObjects[count].DisableItem();
            }
        }

        // Several items use a grid shrunk to 65% and raised, with hideInactive off so empty slots
        // keep their cells. A single item or none uses a full-size, centred grid that closes the
        // gaps.
        if (contents != null && contents.Count > 1)
        {
            labelContents.text = I2.Loc.ScriptLocalization.Get("k_POP_ITEM_CONTENTS_ONE");
            gridContents.transform.localScale = Vector3.one * 0.65f;
            gridContents.hideInactive = false;
            gridContents.transform.localPosition = new Vector3(0f, 124f);
            gridContents.enabled = true;
            gridContents.Reposition();

            // Load Markers
            totalCount = 0;
            UISprite marker = null;
            // One marker per page, with the first page lit and the others dimmed to 0.25. Leftover
            // markers from an earlier, larger load are hidden rather than destroyed.
            for (count = 0; count < contentIndexMax; count++)
            {
                marker = GetMarkerObject(totalCount);
                if (marker != null)
                {
                    marker.cachedGameObject.SetActive(true);
                    marker.alpha = (count == 0) ? 1f : 0.25f;
                }
                totalCount++;
            }
            for (count = totalCount; count < contentMarkers.Count; count++)
            {
                contentMarkers[count].cachedGameObject.SetActive(false);
            }

            // Long marker rows, 14 pages or more, are scaled to 65% with 24-pixel cells; shorter
            // rows use full scale and 26-pixel cells.
            if (contentIndexMax >= COUNT_MARKER_SMALL)
            {
                gridMarkers.transform.localScale = Vector3.one * 0.65f;
                gridMarkers.cellWidth = 24f;
            }
            else
            {
                gridMarkers.transform.localScale = Vector3.one;
                gridMarkers.cellWidth = 26f;
            }
            gridMarkers.enabled = true;
            gridMarkers.Reposition();
        }
        else
        {
            labelContents.text = I2.Loc.ScriptLocalization.Get("k_POP_ITEM_CONTENTS_MIN");
            gridContents.transform.localScale = Vector3.one;
            gridContents.hideInactive = true;
            gridContents.transform.localPosition = Vector3.zero;
            gridContents.enabled = true;
            gridContents.Reposition();

            for (count = 0; count < contentMarkers.Count; count++)
            {
                contentMarkers[count].cachedGameObject.SetActive(false);
            }
        }
        // Stops any cycle left from a previous load. Starting the coroutine by name is what lets
        // StopCoroutine find it by name. The active check is there because Unity cannot start
        // coroutines on an inactive object.
        StopCoroutine("DelayedUpdateContents");
        if (gameObject.activeInHierarchy && contentIndex > -1) StartCoroutine("DelayedUpdateContents", _index);
    }

    /// <summary>
    /// Returns an existing marker or clones objMarker into gridMarkers. LoadIcon asks for indices
    /// in order from 0, so each clone lands at the index asked for. Clones start dimmed.
    /// </summary>
    private UISprite GetMarkerObject(int index)
    {
        if (index < contentMarkers.Count) return contentMarkers[index];

        var obj = NGUITools.AddChild(gridMarkers.gameObject, objMarker).GetComponent<UISprite>();
        obj.alpha = 0.25f;
        contentMarkers.Add(obj);
        return obj;
    }
    
    // Contents
    private IEnumerator DelayedUpdateContents(int gachaIndex)
    {
        float timer = TIME_CONTENTS;
        // Staggers the first page change between entries by 0.75 seconds per _indexDisplay; for
        // example, _indexDisplay 2 waits 1.5 seconds.
        yield return new WaitForSeconds(0.75f * _indexDisplay);
        while (true)
        {
            // Counts the page time down by frame time.
            while (timer > 0f)
            {
                timer -= Time.deltaTime;
                yield return null;
            }

            // Markers
            contentMarkers[contentIndex].alpha = 0.25f;

            // Dims the old marker, then wraps the page index; with 3 pages it goes 0, 1, 2, 0.
            contentIndex += 1;
            if (contentIndex >= contentIndexMax) contentIndex = 0;

            contentMarkers[contentIndex].alpha = 1f;

            // Contents
            int index = contentIndex * MAX_CONTENTS;
            // A page starts at contentIndex * 6, so page 2 shows contents[12] onward, and slots
            // past the end of the list are hidden.
            for (int i = 0; i < MAX_CONTENTS; i++)
            {
                if (contents.Count > index + i) 
                {
                    itemObjects[i].EnableItem(contents[index + i]);
                    // Each filled slot replays its pop-in, delayed by its slot number.
                    StartCoroutine("DelayedEnableContent", i);
                }
                else
                {
                    itemObjects[i].DisableItem();
                }
            }

            timer = TIME_CONTENTS;
        }
    }

    /// <summary>
    /// Pop-in: the slot is hidden and scaled to 0.2, then waits 0.075 seconds per slot index (slot
    /// 5 waits 0.375 seconds). It then grows to 1.5 over 0.125 seconds while fading in over 0.25
    /// seconds, and settles back to scale 1.
    /// </summary>
    private IEnumerator DelayedEnableContent(int index)
    {
        var obj = itemObjects[index].gameObject;

        obj.GetComponent<UIWidget>().alpha = 0f;
        obj.transform.localScale = Vector3.one * 0.2f;

        yield return new WaitForSeconds(0.075f * index);

        TweenScale.Begin(obj, 0.125f, Vector3.one * 1.5f);
        TweenAlpha.Begin(obj, 0.25f, 1f);

        yield return new WaitForSeconds(0.125f);

        TweenScale.Begin(obj, 0.125f, Vector3.one);
    }

    private void OnDestroy()
    {
        if (textureGacha != null)
        {
            // Server images are left alone; only Resources-loaded textures are unloaded.
            if (textureResources) Resources.UnloadAsset(textureGacha.mainTexture);
            textureGacha = null;
        }
    }
}
