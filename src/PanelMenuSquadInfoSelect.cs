/*
 * Shows the squad roster as two scrolling grids, owned characters above and unowned ones below,
 * built from a fixed pool of reusable cells. InitializePanel sizes the scroll area to the screen,
 * works out how many cells fit per row, and creates the pools and the filter control. Each time
 * the panel is enabled or the filter changes, LoadSelectObjects sorts and filters the player's
 * characters into selectOwnedCharacters and selectUnownedCharacters and fills the first pool rows.
 * As the grids scroll, WrapSelectObjects and WrapSelectUnownedObjects refill recycled rows from
 * those lists, while the filter control reports changes through OnSquadFilter and
 * OnSquadFilterToggle.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

using System.Diagnostics;
using Debug = UnityEngine.Debug;

using Mathf = UnityEngine.Mathf;

public class PanelMenuSquadInfoSelect : PanelBase
{
    /// <summary>
    /// Gap between the last owned row and the unowned section; doubled in LoadSelectObjects as
    /// extra scroll room when unowned characters are shown.
    /// </summary>
    private const float OFFSET_UNOWNED = 64f;
    /// <summary>
    /// Local y, negated, at which the unowned grid is placed.
    /// </summary>
    private const float OFFSET_UNOWNED_GRID = 224f;
    /// <summary>
    /// Extra scroll length given to the owned grid's scrollbar when the unowned grid's extent is
    /// appended to it.
    /// </summary>
    private const float OFFSET_UNOWNED_SCROLL = 640f;

    /// <summary>
    /// Caps on how many pooled cells may show characters; 999 leaves the pool size as the real
    /// limit until OnSquadFilterToggle sets them.
    /// </summary>
    private int selectMaxOwned = 999;
    private int selectMaxUnowned = 999;
    /// <summary>
    /// Cells per row used for the unowned section's offset math; set from the owned grid's row
    /// width at init and replaced by the filter toggle's gridMax.
    /// </summary>
    private int selectGridMax = 999;

    public GameObject objScroll;
    public UIScrollView scrollView;
    public UIGridWrap gridSquadOwned;
    public GameObject objUnowned;
    public UILabel labelUnowned;
    public UIGridWrap gridSquadUnowned;
    public UIWidget widgetDrag;
    public GameObject objScrollbar;
    public UISprite spriteBottom;

    /// <summary>
    /// Sorted and filtered lists that the pooled cells index into; rebuilt on every
    /// LoadSelectObjects call.
    /// </summary>
    private List<COwnedCharacter> selectOwnedCharacters;
    private List<CharacterDetails> selectUnownedCharacters;

    /// <summary>
    /// Fixed pools of four rows of cells each, created once and reused as rows scroll.
    /// </summary>
    private List<PanelMenuSquadInfoSelectObject> selectOwnedObjects;
    private List<PanelMenuSquadInfoSelectObject> selectUnownedObjects;

    private PanelMenuFilterObject filterObj;
    /// <summary>
    /// The first entry whose Active flag is set picks the sort key and direction.
    /// </summary>
    private Dictionary<eFilterSort, FilterSortInfo> filterSort;
    /// <summary>
    /// Allowed values per category; a category absent from the dictionary is not filtered at all.
    /// </summary>
    private Dictionary<eFilterType, List<int>> filterTypes;

    /// <summary>
    /// Must run before LoadSelectObjects: it sets maxPerLine, which sizes the pools, and creates
    /// filterSort, filterTypes and filterObj.
    /// </summary>
    public override void InitializePanel()
    {
        float screenX = UIManager.RelativeSize.x;
        float gridY = 212f;

        float heightY = 0f;
        float scrollX = 24f;
        float dragH = 780f;

        float dragW = screenX;
        // On this layout the drag area loses 352 units of width and 48 of height, and the
        // scrollbar, drag widget, bottom sprite and scroll root are moved to match.
        if (UIManager.ResolutionX)
        {
            dragW -= 352f;
            heightY += 48f;
            dragH -= 48f;
            scrollX += 22f;

            UIScrollBarWrap scrollbar = objScrollbar.GetComponent<UIScrollBarWrap>();
            scrollbar.widgetForeground.height -= (int)heightY;
            scrollbar.widgetBackground.height -= (int)heightY;

            widgetDrag.height -= (int)heightY;

            Vector3 _vector3 = spriteBottom.cachedTransform.localPosition;
            _vector3.y += heightY;
            spriteBottom.cachedTransform.localPosition = _vector3;

            _vector3 = objScroll.transform.localPosition;
            _vector3.y += 24f;
            objScroll.transform.localPosition = _vector3;
        }

        scrollView.GetComponent<UIPanel>().SetRect(0f, 0f, dragW, dragH);

        widgetDrag.width = (int)dragW;
        widgetDrag.MarkAsChanged();

        // Whole cells that fit across the drag width, e.g. 1280 wide with 200-wide cells gives 6;
        // the unowned grid reuses it so both grids line up.
        selectGridMax = gridSquadOwned.maxPerLine = Mathf.FloorToInt(dragW / gridSquadOwned.cellWidth);

        // Centres the row: 6 cells of width 200 put the first at -500 and the last at +500.
        gridSquadOwned.transform.localPosition = new Vector3((gridSquadOwned.maxPerLine - 1) * -gridSquadOwned.cellWidth / 2f, gridY);
        gridSquadOwned.Init(4, dragH, WrapSelectObjects);

        gridSquadUnowned.maxPerLine = gridSquadOwned.maxPerLine;
        gridSquadUnowned.transform.localPosition = new Vector3((gridSquadOwned.maxPerLine - 1) * -gridSquadOwned.cellWidth / 2f, -OFFSET_UNOWNED_GRID);
        gridSquadUnowned.Init(4, dragH, WrapSelectUnownedObjects);

        objScrollbar.transform.localPosition = new Vector3(dragW / 2f - scrollX, -16f, 0f);

        // Pools need maxPerLine from above; the filter must exist before the first enable, since
        // LoadSelectObjects reads filterSort.
        InitSelectObjects();
        InitFilter();
    }

    public override void PrepareEnablePanel(bool instant)
    {
        PanelMenuSubNavigation.OnSubNavigationNavEvent(-1, null, null);
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        // false springs the view back toward its previous scroll position, clamped to the new
        // content.
        LoadSelectObjects(false);

        RGAdSupportManager.ShowInterstitialAd_Delay("superstar", 1f, null);
    }

    /// <summary>
    /// Builds 4 * maxPerLine cells per grid, each with a squad object child; if either prefab fails
    /// to load it logs and returns before the lists are created.
    /// </summary>
    private void InitSelectObjects()
    {
        int count, i;
        int gridMax = 4 * gridSquadOwned.maxPerLine;

        GameObject goSel;
        GameObject goList = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuSquadListObject");
        GameObject goObj = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuSquadInfoSelectObject");
        PanelMenuSquadInfoSelectObject info = null;

        if (goList == null)
        {
            Debug.LogError("No PanelMenuSquadListObject!");
            return;
        }

        if (goObj == null)
        {
            Debug.LogError("No PanelMenuSquadInfoSelectObject!");
            return;
        }

        selectOwnedObjects = new List<PanelMenuSquadInfoSelectObject>();
        selectUnownedObjects = new List<PanelMenuSquadInfoSelectObject>();

        for (i = 0; i < gridMax; i++)
        {

            goSel = gridSquadOwned.gameObject.AddChild(goObj);

            goSel.name = i.ToString("00") + "_Select";
            info = goSel.GetComponent<PanelMenuSquadInfoSelectObject>();
            info.InitInfo(info.objSquad.AddChild(goList).GetComponent<PanelMenuSquadObject>());
            selectOwnedObjects.Add(info);
        }

        for (i = 0; i < gridMax; i++)
        {

            goSel = gridSquadUnowned.gameObject.AddChild(goObj);

            goSel.name = i.ToString("00") + "_Select";
            info = goSel.GetComponent<PanelMenuSquadInfoSelectObject>();
            info.InitInfo(info.objSquad.AddChild(goList).GetComponent<PanelMenuSquadObject>());
            selectUnownedObjects.Add(info);
        }
    }

    /// <summary>
    /// reset true, used on filter changes, leaves the view at its reset position; false springs it
    /// back toward the old offset.
    /// </summary>
    private void LoadSelectObjects(bool reset)
    {
        GameManager _gameManager = GameManager.Instance;

        List<COwnedCharacter> _ownedCharacters = _gameManager.MyPlayerData.GetOwnedCharacters();
        List<CharacterDetails> _unownedCharacters = _gameManager.MyPlayerData.GetUnownedCharacters();

        int index = 0;

        int countOwned = _ownedCharacters.Count;

        int count, i;

        // Defaults to descending rating when no sort entry is active.
        int dir = 1;
        eFilterSort type = eFilterSort.RATING;
        foreach (KeyValuePair<eFilterSort, FilterSortInfo> pair in filterSort)
        {
            if (pair.Value.Active)
            {
                type = pair.Key;
                dir = pair.Value.Direction;
                break;
            }
        }

#region FILTER SORT
        if (selectOwnedCharacters == null) selectOwnedCharacters = new List<COwnedCharacter>();
        else selectOwnedCharacters.Clear();
        if (selectUnownedCharacters == null) selectUnownedCharacters = new List<CharacterDetails>();
        else selectUnownedCharacters.Clear();

        // A negative direction sorts ascending, anything else descending; LINQ ordering is stable,
        // so ties keep the order the player data returned.
        switch (type)
        {
            case eFilterSort.LEVEL:
                _ownedCharacters = dir < 0 ? _ownedCharacters.OrderBy(x => x.Character.CurrentLevel).ToList() : _ownedCharacters.OrderByDescending(x => x.Character.CurrentLevel).ToList();
                _unownedCharacters = dir < 0 ? _unownedCharacters.OrderBy(x => x.CurrentLevel).ToList() : _unownedCharacters.OrderByDescending(x => x.CurrentLevel).ToList();
                break;
            case eFilterSort.RANK:
                _ownedCharacters = dir < 0 ? _ownedCharacters.OrderBy(x => x.Character.CurrentRank).ToList() : _ownedCharacters.OrderByDescending(x => x.Character.CurrentRank).ToList();
                _unownedCharacters = dir < 0 ? _unownedCharacters.OrderBy(x => x.CurrentRank).ToList() : _unownedCharacters.OrderByDescending(x => x.CurrentRank).ToList();
                break;
            case eFilterSort.RATING:
                _ownedCharacters = dir < 0 ? _ownedCharacters.OrderBy(x => x.Character.CharRating).ToList() : _ownedCharacters.OrderByDescending(x => x.Character.CharRating).ToList();
                _unownedCharacters = dir < 0 ? _unownedCharacters.OrderBy(x => x.CharRating).ToList() : _unownedCharacters.OrderByDescending(x => x.CharRating).ToList();
                break;
            case eFilterSort.TIER:
                _ownedCharacters = dir < 0 ? _ownedCharacters.OrderBy(x => x.Character.CharacterRarity).ToList() : _ownedCharacters.OrderByDescending(x => x.Character.CharacterRarity).ToList();
                _unownedCharacters = dir < 0 ? _unownedCharacters.OrderBy(x => x.CharacterRarity).ToList() : _unownedCharacters.OrderByDescending(x => x.CharacterRarity).ToList();
                break;
        }

        index = 0;

        // Owned entries are tested through their Character details, except tier, which uses the
        // owned record's own rarity; each one kept has its details initialised.
        for (i = 0; i < _ownedCharacters.Count; i++)
        {

            if (filterTypes.ContainsKey(eFilterType.CLASS) && !filterTypes[eFilterType.CLASS].Contains((int)_ownedCharacters[i].Character.CharacterColor)) continue;
            if (filterTypes.ContainsKey(eFilterType.TIER) && !filterTypes[eFilterType.TIER].Contains((int)_ownedCharacters[i].CharacterRarity)) continue;
            if (filterTypes.ContainsKey(eFilterType.TYPE) && !_ownedCharacters[i].Character.GetCharacterShow(filterTypes[eFilterType.TYPE])) continue;
            if (filterTypes.ContainsKey(eFilterType.GENDER) && !_ownedCharacters[i].Character.GetCharacterGender(filterTypes[eFilterType.GENDER])) continue;

            _ownedCharacters[i].Character.InitCharacterDetails(true);
            selectOwnedCharacters.Add(_ownedCharacters[i]);
        }

        for (i = 0; i < _unownedCharacters.Count; i++)
        {

            if (filterTypes.ContainsKey(eFilterType.CLASS) && !filterTypes[eFilterType.CLASS].Contains((int)_unownedCharacters[i].CharacterColor)) continue;
            if (filterTypes.ContainsKey(eFilterType.TIER) && !filterTypes[eFilterType.TIER].Contains((int)_unownedCharacters[i].CharacterRarity)) continue;
            if (filterTypes.ContainsKey(eFilterType.TYPE) && !_unownedCharacters[i].GetCharacterShow(filterTypes[eFilterType.TYPE])) continue;
            if (filterTypes.ContainsKey(eFilterType.GENDER) && !_unownedCharacters[i].GetCharacterGender(filterTypes[eFilterType.GENDER])) continue;

            selectUnownedCharacters.Add(_unownedCharacters[i]);
        }
#endregion
#region LOAD SQUAD

        #region OWNED
        int countOwnedSel = selectOwnedCharacters.Count;

        // Only the first pool rows are filled here; later data rows reach the cells through the
        // wrap callbacks, and cells past count are hidden.
        count = Mathf.Min(new int[] { selectOwnedObjects.Count, countOwnedSel, selectMaxOwned });
        for (i = 0; i < count; i++)
        {
            selectOwnedObjects[i].EnableSelect(i, selectOwnedCharacters[i].CharacterName, selectOwnedCharacters[i].CharacterRarity, true);
            index++;
        }

        for (i = index; i < selectOwnedObjects.Count; i++)
        {
            selectOwnedObjects[i].DisableSelect();
        }
        #endregion

        #region UNOWNED
        int countSel = selectUnownedCharacters.Count;

        count = Mathf.Min(new int[] { selectUnownedObjects.Count, countSel, selectMaxUnowned });
        index = 0;
        for (i = 0; i < count; i++)
        {
            selectUnownedObjects[i].EnableSelect(i, selectUnownedCharacters[i].CharNameEnum, selectUnownedCharacters[i].CharacterRarity, false);
            index++;
        }

        for (i = index; i < selectUnownedObjects.Count; i++)
        {
            selectUnownedObjects[i].DisableSelect();
        }
        #endregion

        filterObj.FilterTotal(countOwnedSel, countSel, 0);

        gridSquadOwned.Reposition(countOwnedSel, 0);
        gridSquadUnowned.Reposition(countSel, 0);

        // The owned scrollbar also spans the unowned section, so that extent is appended only when
        // there are unowned entries.
        if (countSel > 0)
        {
            gridSquadOwned.AppendScrollbar(gridSquadUnowned.ScrollTotal, gridSquadUnowned.MaxRow, OFFSET_UNOWNED_SCROLL);
        }

        // Integer division gives the owned rows below the first: 13 owned at 6 per row puts the
        // section at -2 * cellHeight - 64; with none, -1 / 6 truncates to 0, giving -64.
        TweenPosition.Begin(objUnowned, 0f, new Vector3(0f, - ((countOwnedSel - 1) / selectGridMax * gridSquadOwned.cellHeight) - OFFSET_UNOWNED)).method = UITweener.Method.EaseInOut;
        objUnowned.SetActive(countSel > 0);

        Vector2 posY = scrollView.panel.clipOffset;

        float posMinOwned = posY.y;
        // Lowest scroll position for all rows, e.g. 10 owned plus 5 unowned at 5 per row is 3
        // rows, giving -(2 * cellHeight - ScrollSize / 2); an empty list counts as 0 rows.
        float posMinUnowned = -(Mathf.Max(0, Mathf.CeilToInt((countOwnedSel + countSel) / (float)selectGridMax) - 1) * gridSquadOwned.cellHeight - gridSquadOwned.ScrollSize / 2f);

        float offset;
        if (countSel > 0)
        {
            offset = OFFSET_UNOWNED * 2f;
        }
        else
        {
            offset = 0f;
        }

        // Keeps the old clip offset but limits it to the new content, allowing 128 extra units
        // when the unowned section is shown.
        posY.y = Mathf.Clamp(posMinOwned, posMinUnowned - offset, 0f);

        scrollView.ResetPosition();
        if (!reset)
        {
            SpringPanel.Begin(scrollView.panel.cachedGameObject, -posY, 8f);
        }
        #endregion

        if(PanelMenuNavigation.OnRefreshNavigationEvent != null) PanelMenuNavigation.OnRefreshNavigationEvent(PanelMenuNavigation.NavigationState.SQUAD);
    }

    /// <summary>
    /// Callback given to gridSquadOwned.Init: refills up to maxPerLine cells from slot index with
    /// data row row, e.g. index 12, row 7 at 6 per row fills slots 12-17 with entries 42-47; slots
    /// past the list end are hidden.
    /// </summary>
    private void WrapSelectObjects(int index, int row)
    {
        int i;
        int length = Mathf.Clamp(index + gridSquadOwned.maxPerLine, 0, selectOwnedObjects.Count);
        int off = row * gridSquadOwned.maxPerLine;

        int count = selectOwnedCharacters.Count;
        
        for (i = index; i < length; i++)
        {

            if (off < count)
            {
                selectOwnedObjects[i].EnableSelect(i, selectOwnedCharacters[off].CharacterName, selectOwnedCharacters[off].CharacterRarity, true);
            }
            else
            {
                selectOwnedObjects[i].DisableSelect();
            }

            off++;
        }

        if(PanelMenuNavigation.OnRefreshNavigationEvent != null) PanelMenuNavigation.OnRefreshNavigationEvent(PanelMenuNavigation.NavigationState.SQUAD);
    }

    /// <summary>
    /// Same refill for the unowned grid, without the navigation refresh.
    /// </summary>
    private void WrapSelectUnownedObjects(int index, int row)
    {
        int i;
        int length = Mathf.Clamp(index + gridSquadUnowned.maxPerLine, 0, selectUnownedObjects.Count);
        int off = row * gridSquadUnowned.maxPerLine;

        int count = selectUnownedCharacters.Count;

        for (i = index; i < length; i++)
        {

            if (off < count)
            {
                selectUnownedObjects[i].EnableSelect(i, selectUnownedCharacters[off].CharNameEnum, selectUnownedCharacters[off].CharacterRarity, false);
            }
            else
            {
                selectUnownedObjects[i].DisableSelect();
            }

            off++;
        }
    }

    /// <summary>
    /// Highlights owned cells only, hiding the unowned section while highlighting is on.
    /// </summary>
    public void HighlightSelectObjects(bool highlight)
    {
        for (int i = 0; i < selectOwnedObjects.Count; i++)
        {
            selectOwnedObjects[i].HighlightSelect(highlight);
        }

        objUnowned.SetActive(!highlight);
    }

    /// <summary>
    /// Rating sort starts active in direction 1 (descending) and the type filters start empty, so
    /// every character is shown at first.
    /// </summary>
    private void InitFilter()
    {
        GameObject go, goFilter;
        GameObject goFilterObj = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuFilterObject");

        goFilter = go = NGUITools.AddChild(gameObject, goFilterObj);

        filterSort = new Dictionary<eFilterSort, FilterSortInfo>();
        filterSort.Add(eFilterSort.RATING, new FilterSortInfo(true, 1));


        filterTypes = new Dictionary<eFilterType, List<int>>();

        filterObj = goFilter.GetComponent<PanelMenuFilterObject>();
        filterObj.InitFilters(eFilterMode.SQUAD, filterSort, filterTypes, scrollView, gridSquadOwned, gridSquadUnowned, OnSquadFilterToggle, OnSquadFilter);
    }

    /// <summary>
    /// With toggle true, each pool is cut to whole rows of gridMax, e.g. 24 cells at 5 per row
    /// keeps 20 and hides slots 20-23; false restores the full pool. The unowned label slides 270
    /// units right or back over time.
    /// </summary>
    private void OnSquadFilterToggle(bool toggle, int gridMax, float time)
    {
        if (toggle)
        {
            int i;
            int count = selectOwnedObjects.Count;
            selectMaxOwned = Mathf.FloorToInt(count / gridMax) * gridMax;
            for (i = selectMaxOwned; i < count; i++)
            {
                selectOwnedObjects[i].DisableSelect();
            }

            count = selectUnownedObjects.Count;
            selectMaxUnowned = Mathf.FloorToInt(count / gridMax) * gridMax;
            for (i = selectMaxOwned; i < count; i++)
            {
                selectUnownedObjects[i].DisableSelect();
            }
        }
        else
        {
            selectMaxOwned = selectOwnedObjects.Count;
            selectMaxUnowned = selectUnownedObjects.Count;
        }

        selectGridMax = gridMax;

        TweenPosition.Begin(labelUnowned.cachedGameObject, time, new Vector3(toggle ? 270f : 0f, 0f)).method = UITweener.Method.EaseInOut;
    }

    /// <summary>
    /// Reloads with reset true so the view stays at its reset position instead of springing to the
    /// old offset.
    /// </summary>
    private void OnSquadFilter(Dictionary<eFilterSort, FilterSortInfo> sort, Dictionary<eFilterType, List<int>> types)
    {
        filterSort = sort;
        filterTypes = types;

        LoadSelectObjects(true);
    }
}
