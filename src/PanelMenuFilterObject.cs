/*
 * Runs a slide-in sort and filter side panel for a wrapped item grid, built on NGUI. InitFilters
 * must run first. It keeps the caller's sort and filter dictionaries by reference, builds four
 * sort buttons and lays out the panel for the mode. It then parks the panel off-screen. Child sort
 * and filter buttons call FilterSort and FilterType, which change those shared dictionaries and
 * pass them back through the filter callback. FilterToggle slides the panel in or out and reflows
 * the grid into the width left beside it. FilterTotal records the item counts that every grid
 * Reposition uses.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class PanelMenuFilterObject : MonoBehaviour {
  //Constants
  public const float WIDTH_FILTER = 540f;

  //Inspector
  public GameObject objScroll;
  public UISprite spriteBackground;
  public UISprite spriteBackgroundTint;
  public UISprite spriteBackgroundGlow;
  public UIPanel panelScroll;
  public UITable tableContent;

  public UISprite spriteSort;
  public UISprite spriteSortBkg;
  public UIGrid gridSort;

  public UISprite spriteFilter;
  public UISprite spriteFilterBkg;
  public GameObject objClassBasic;
  public GameObject objClassGrid;
  public GameObject objFilterTier;
  public GameObject objFilterRarity;
  public GameObject objFilterType;
  public GameObject objFilterShow;
  public GameObject objFilterGender;
  public UILabel tier1;
  public UILabel tier2;
  public UILabel tier3;
  public UILabel tier4;
  public UILabel tier5;

  public UIWidget widgetFilter;
  public GameObject objFilter;
  public UILabel labelFilter;
  public UISprite spriteFilterButton;
  public GameObject buttonFilterReset;
  public UILabel labelFilterEmpty;

  //Internal
  private OnFilterToggle _callbackToggle = null;
  private OnFilterCallback _callback = null;

  private bool _active = false;
  /// <summary>
  /// Item counts passed to Reposition of the main and alternate grids, set by FilterTotal or
  /// GridTotal.
  /// </summary>
  private int _total = 0;
  private int _totalAlt = 0;
  private eFilterMode _mode;

  /// <summary>
  /// Same instance the caller passed in, so every change made here is also seen by the caller.
  /// </summary>
  private Dictionary<eFilterSort, FilterSortInfo> _sort = null;

  /// <summary>
  /// Same instance the caller passed in. FilterType removes a type's key once its index list
  /// becomes empty.
  /// </summary>
  private Dictionary<eFilterType, List<int>> _filter = null;

  private UIScrollView _scroll = null;
  private UIGridWrap _grid = null;
  private UIGridWrap _gridAlt = null;

  private Vector3 posOn;
  private Vector3 posOff;
  private Vector3 posOnEmpty;
  private Vector3 posOffEmpty;
  /// <summary>
  /// Grid position captured during InitFilters; only its y is reused when the grid slides.
  /// </summary>
  private Vector3 posGrid;

  private Vector3 posFilterOn;
  private Vector3 posFilterOff;

  /// <summary>
  /// The sort button shown as active, so FilterSort can dim it when a different button is pressed.
  /// </summary>
  private PanelMenuFilterSortObject sortObjectCurrent = null;
  private List<PanelMenuFilterSortObject> sortObjects = null;

  //Properties
  public int GridTotal {
    get { return _total; }
    set { _total = value; }
  }

  public bool FilterActive {
    get { return _active; }
  }

  //Delegates
  public delegate void OnFilterCallback(Dictionary<eFilterSort, FilterSortInfo> sort, Dictionary<eFilterType, List<int>> filter);
  public delegate void OnFilterToggle(bool toggle, int gridSize, float time);

  //Public Methods
  public void InitFilters(eFilterMode mode, Dictionary<eFilterSort, FilterSortInfo> sortCurrent, Dictionary<eFilterType, List<int>> filterCurrent, UIScrollView scroll, UIGridWrap grid, UIGridWrap gridAlt, OnFilterToggle toggle, OnFilterCallback callback) {
    // Every other method reads these fields, so this must run before any of them.
    _mode = mode;
    _sort = sortCurrent;
    _filter = filterCurrent;
    _scroll = scroll;
    _grid = grid;
    _gridAlt = gridAlt;

    string tier = I2.Loc.ScriptLocalization.Get("k_TIER");
    tier1.text = tier + " 1";
    tier2.text = tier + " 2";
    tier3.text = tier + " 3";
    tier4.text = tier + " 4";
    tier5.text = tier + " 5";

    // Must come before the mode loaders, which index sortObjects 0 to 3.
    InitSort();

    switch (_mode) {
      case eFilterMode.INVENTORY:
        LoadInventoryFilters();
        break;

      case eFilterMode.SQUAD:
      case eFilterMode.SQUAD_SELECT:
        LoadSquadFilters();
        break;
    }

    float resolution = UIManager.RelativeSize.x;
    float posInset = 0f;
    float posFix = 0f;
    // Wide layouts get a 48 inset off the scroll height and the filter widget, and a 24 vertical
    // nudge.
    if (UIManager.ResolutionX == true) {
      posInset = 48f;
      posFix = 24f;
    }

    if (UIManager.LowWidth == true) {
      objFilter.transform.localScale = Vector3.one * 0.75f;
    }

    posFilterOn = new Vector3((UIManager.LowWidth == true) ? 118f : 208f, 0f);
    posFilterOff = new Vector3((UIManager.LowWidth == true) ? -48f : 0f, 0f);

    switch (_mode) {
      case eFilterMode.SQUAD_SELECT:
        posOn = new Vector3(-resolution / 2f + 270f, 50f - posFix);
        spriteBackground.height = 819;
        spriteBackgroundTint.height = spriteBackground.height;
        spriteBackgroundGlow.cachedTransform.localPosition = new Vector3(0f, 406f);
        panelScroll.SetRect(0f, 0f, 512f, 816f - posInset);
        tableContent.transform.localPosition = new Vector3(0f, 416f);
        // Resetting the inset here keeps it from shifting the filter widget below in this mode
        // only. In SQUAD with ResolutionX, the scroll height is 780 - 48 = 732 and the widget y is
        // -369 + 48 = -321.
        posInset = 0f;
        break;

      case eFilterMode.SQUAD:
        posOn = new Vector3(-resolution / 2f + 270f, 68f + posFix);
        spriteBackground.height = 784;
        spriteBackgroundTint.height = spriteBackground.height;
        spriteBackgroundGlow.cachedTransform.localPosition = new Vector3(0f, 392f);
        panelScroll.SetRect(0f, 0f, 512f, 780f - posInset);
        tableContent.transform.localPosition = new Vector3(0f, 396f);
        break;

      default:
        posOn = new Vector3(-resolution / 2f + 270f, 17f + posFix);
        panelScroll.SetRect(0f, 0f, 512f, 680f - posInset);
        break;
    }

    // Off-screen at the same y, so the panel slides only horizontally. At resolution 1920, posOn.x
    // is -960 + 270 = -690 and posOff.x is -960 - 540 = -1500.
    posOff = new Vector3(-resolution / 2f - WIDTH_FILTER, posOn.y);
    if (UIManager.ResolutionX == true) {      
      posOn.x += 88f;
      posOff.x += 88f;

      posFilterOn.x += 88f;
      posFilterOff.x += 88f;
    }

    // Zero-length tweens snap into the closed state, which matches _active starting false.
    TweenPosition.Begin(objScroll, 0f, posOff).method = UITweener.Method.EaseInOut;
    TweenPosition.Begin(objFilter, 0f, posFilterOff).method = UITweener.Method.EaseInOut;

    posGrid = _grid.transform.localPosition;

    widgetFilter.cachedTransform.localPosition = new Vector3(-resolution / 2f + 135f, (_mode == eFilterMode.SQUAD_SELECT ? -421f: -369f) + posInset);

    float resW = resolution - WIDTH_FILTER;
    posOffEmpty = labelFilterEmpty.cachedTransform.localPosition;
    // Centres the empty label in the width right of the panel. At 1920, resW is 1380 and the
    // label's x is 960 - 690 = 270.
    posOnEmpty = new Vector3((resolution / 2f) - (resW / 2f), posOffEmpty.y);
    labelFilterEmpty.width = (int)resW;

    // Stored last; nothing in the setup above invokes them.
    _callbackToggle = toggle;
    _callback = callback;
  }

  //Private Methods
  private void LoadInventoryFilters() {
    // Inventory uses two sort slots and hides the other two.
    LoadSort(0, eFilterSort.TYPE, I2.Loc.ScriptLocalization.Get("k_TYPE"));
    LoadSort(1, eFilterSort.TIER, I2.Loc.ScriptLocalization.Get("k_TIER"));
    DisableSort(2);
    DisableSort(3);

    labelFilterEmpty.text = I2.Loc.ScriptLocalization.Get("k_FILTER_EMPTY_ITEM");

    // Repositioned after enabling and hiding slots so the visible buttons close up.
    gridSort.Reposition();
    objClassGrid.transform.localPosition = new Vector3(0f, -184f);
    spriteSort.height   = 352;
    spriteSortBkg.height = 256;
    spriteFilter.height = 1608;
    spriteFilterBkg.height = 1512;
    objClassBasic.SetActive(true);
    objFilterRarity.SetActive(false);
    objFilterTier.SetActive(true);
    objFilterType.SetActive(true);
    objFilterShow.SetActive(false);
    objFilterGender.SetActive(false);
    // Syncs the sort arrows and filter toggles with the incoming state before the table lays out.
    RefreshFilters();
    tableContent.enabled = true;
    tableContent.Reposition();
  }

  private void LoadSquadFilters() {
    LoadSort(0, eFilterSort.RATING, I2.Loc.ScriptLocalization.Get("k_RATING"));
    LoadSort(1, eFilterSort.TIER,   I2.Loc.ScriptLocalization.Get("k_RARITY"));
    LoadSort(2, eFilterSort.RANK,   I2.Loc.ScriptLocalization.Get("k_RANK"));
    LoadSort(3, eFilterSort.LEVEL,  I2.Loc.ScriptLocalization.Get("k_LEVEL"));

    labelFilterEmpty.text = I2.Loc.ScriptLocalization.Get("k_FILTER_EMPTY_SQUAD");

    gridSort.Reposition();
    objClassGrid.transform.localPosition = new Vector3(0f, -88f);
    spriteSort.height    = 544;
    spriteSortBkg.height = 448;
    spriteFilter.height  = 1640;
    spriteFilterBkg.height = 1544;
    objClassBasic.SetActive(false);
    objFilterRarity.SetActive(true);
    objFilterTier.SetActive(false);
    objFilterType.SetActive(false);
    objFilterShow.SetActive(true);
    objFilterGender.SetActive(true);
    // Syncs the toggle visuals with the incoming state.
    RefreshFilters();
    tableContent.enabled = true;
    tableContent.Reposition();
  }

  private void InitSort() {
    // Always builds four buttons whatever the mode; the loaders then enable or hide them by index.
    // Each gets this panel so its presses reach FilterSort.
    int count = 4;
    GameObject prefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuFilterSortObject");
    GameObject obj = null;
    PanelMenuFilterSortObject sort = null;
    sortObjects = new List<PanelMenuFilterSortObject>();
    for (int i = 0; i < count; i++) {
      obj = NGUITools.AddChild(gridSort.gameObject, prefab);
      obj.name = i+"_Sort";
      sort = obj.GetComponent<PanelMenuFilterSortObject>();
      sort.InitSort(this);
      sortObjects.Add(sort);
    }
  }

  /// <summary>
  /// Binds a slot to a sort key. A key missing from _sort shows as inactive and ascending. If
  /// several keys are active, the last one loaded becomes current.
  /// </summary>
  private void LoadSort(int index, eFilterSort s, string t) {
    sortObjects[index].EnableSort(s, t);
    if (_sort.ContainsKey(s) == true) {
      sortObjects[index].ToggleSort(_sort[s].Active, _sort[s].Direction);
      if (_sort[s].Active == true) {
        sortObjectCurrent = sortObjects[index];
      }
    } else {
      sortObjects[index].ToggleSort(false, 1);
    }
  }

  private void DisableSort(int index) {
    sortObjects[index].DisableSort();
  }

  private void RefreshFilters() {
    eFilterSort s = eFilterSort.LEVEL;
    // Every slot is re-applied by its own key, including hidden ones.
    for(int i = 0; i < sortObjects.Count; i++) {
      s = sortObjects[i].Sort;
      if (_sort.ContainsKey(s) == true) {
        sortObjects[i].ToggleSort(_sort[s].Active, _sort[s].Direction);
      } else {
        sortObjects[i].ToggleSort(false, 1);
      }      
    }

    // GetComponentsInChildren without includeInactive skips buttons under deactivated groups, so
    // only the mode's visible filter buttons are synced. A button lights up only when its index is
    // listed under its type.
    PanelMenuFilterTypeObject[] types = tableContent.GetComponentsInChildren<PanelMenuFilterTypeObject>();
    for (int i = 0; i < types.Length; i++) {
      if (_filter.ContainsKey(types[i].type) == true && _filter[types[i].type].Contains(types[i].typeIndex) == true) {
        types[i].ToggleFilter(true);
      } else {
        types[i].ToggleFilter(false);
      }
    }
  }

  public void FilterToggle(bool instant) {
    if (_active == true) {
      _active = false;
      labelFilter.text = I2.Loc.ScriptLocalization.Get("k_FILTER");
      spriteFilterButton.spriteName = "Filter";
    } else {
      _active = true;
      labelFilter.text = I2.Loc.ScriptLocalization.Get("k_BUTTON_CLOSE");
      spriteFilterButton.spriteName = "IconClose";
    }
    spriteFilterButton.MakePixelPerfect();

    // Stopping by name halts an earlier run started by name, so rapid presses never leave two
    // reflows fighting over the grid.
    StopCoroutine("DelayedToggleFilter");
    StartCoroutine("DelayedToggleFilter", instant);
  }

  /// <summary>
  /// The column count is the grid width divided by the cell width, floored. At 1920 with a 200 cell
  /// width, opening gives floor(1380 / 200) = 6 columns and x = (5 * -200 / 2) + 270 = -230.
  /// Closing gives floor(9.6) = 9 columns and x = -800.
  /// </summary>
  private IEnumerator DelayedToggleFilter(bool instant) {
    int gridCurrent = _grid.maxPerLine;
    float time = (instant == true) ? 0f : 0.25f;
    float timer = time;
    float grid = gridCurrent;
    float resolution = UIManager.RelativeSize.x;
    float gridW = resolution - ((_active == true) ? WIDTH_FILTER : 0f) - ((UIManager.ResolutionX == true) ? 352f : 0f);
    float gridTarget = Mathf.Floor(gridW / _grid.cellWidth);
    Vector3 posTarget = new Vector3(((gridTarget - 1) * -_grid.cellWidth / 2f) + ((_active == true) ? 270f : 0f), posGrid.y);

    // The toggle listener learns the open state, the target column count and the duration before
    // anything moves.
    if (_callbackToggle != null) {
      _callbackToggle(_active, (int)gridTarget, time);
    }

    if (_gridAlt == null) {
      _grid.Reposition(_total);
    }

    if (_callback != null) {
      _callback(_sort, _filter);
    }

    // All tweens share one duration, which is zero for an instant toggle.
    TweenAlpha.Begin(buttonFilterReset, time, (_active == true) ? 1f : 0f);
    TweenPosition.Begin(objFilter, time, (_active == true) ? posFilterOn : posFilterOff).method = UITweener.Method.EaseInOut;
    TweenPosition.Begin(_grid.gameObject, time, posTarget).method = UITweener.Method.EaseInOut;
    if (_gridAlt != null) {
      TweenPosition.Begin(_gridAlt.gameObject, time, new Vector3(posTarget.x, -224f, posTarget.z)).method = UITweener.Method.EaseInOut;
    }

    TweenPosition.Begin(objScroll, time, (_active == true) ? posOn : posOff).method = UITweener.Method.EaseInOut;
    TweenPosition.Begin(labelFilterEmpty.cachedGameObject, time, (_active == true) ? posOnEmpty : posOffEmpty).method = UITweener.Method.EaseInOut;

    // With one grid, the column count steps across the tween. Lerp's fraction runs from 0 to 1,
    // and truncation changes it in whole steps, each triggering a Reposition. Going from 9 to 6,
    // it reaches 7 halfway. An instant toggle has timer 0, so the loop is skipped and 0/0 is never
    // computed.
    if (_gridAlt == null) {
      while (timer > 0f) {
        timer -= Time.deltaTime;

        int gridNew = (int)Mathf.Lerp(grid, gridTarget, 1f - (timer / time));
        if (gridNew != gridCurrent) {
          gridCurrent = gridNew;
          _grid.maxPerLine = gridCurrent;
          _grid.Reposition(_total);
          if (_gridAlt != null) {
            _gridAlt.maxPerLine = gridCurrent;
            _gridAlt.Reposition(_totalAlt);
          }
        }

        yield return 0;
      }
    }

    // Final snap to the exact target, and the only column change the alternate grid gets.
    _grid.maxPerLine = (int)gridTarget;
    _grid.Reposition(_total);
    if (_gridAlt != null) {
      _gridAlt.maxPerLine = (int)gridTarget;
      _gridAlt.Reposition(_totalAlt);

      // When the alternate grid has items, its scroll extent and row count are added to the main
      // grid's scrollbar.
      if (_totalAlt > 0) {
        _grid.AppendScrollbar(_gridAlt.ScrollTotal, _gridAlt.MaxRow, 640f);
      }
    }
  }

  /// <summary>
  /// Pressing the active button flips its direction. Pressing another dims the previous one,
  /// keeping its direction, and activates the pressed one with its stored direction, or adds it as
  /// ascending. With RATING active at 1, pressing RATING gives -1, and pressing LEVEL then makes
  /// LEVEL the only active sort.
  /// </summary>
  public void FilterSort(PanelMenuFilterSortObject sortObj, eFilterSort s) {
    if (sortObjectCurrent != null && sortObj != sortObjectCurrent) {
      // sortObjectCurrent is only ever set to a button whose key exists in _sort, so this lookup
      // finds it.
      _sort[sortObjectCurrent.Sort].Active = false;
      sortObjectCurrent.ToggleSort(false, _sort[sortObjectCurrent.Sort].Direction);
    }

    if (_sort.ContainsKey(s) == true) {
      if (_sort[s].Active == true) {
        _sort[s].Direction *= -1;
      } else {
        _sort[s].Active = true;
      }
    } else {
      _sort.Add(s, new FilterSortInfo(true, 1));
    }

    sortObj.ToggleSort(_sort[s].Active, _sort[s].Direction);
    sortObjectCurrent = sortObj;

    if (_callback != null) {
      _callback(_sort, _filter);
    }
  }

  /// <summary>
  /// Toggles index i in the list for type t. With TIER holding [2], pressing 2 empties the list and
  /// the TIER key is removed. Pressing 2 again re-adds it as [2].
  /// </summary>
  public void FilterType(PanelMenuFilterTypeObject typeObj, eFilterType t, int i) {
    if (_filter.ContainsKey(t) == true) {
      if (_filter[t].Contains(i) == true) {
        _filter[t].Remove(i);
        typeObj.ToggleFilter(false);
        if (_filter[t].Count <= 0) {
          _filter.Remove(t);
        }
      } else {
        _filter[t].Add(i);
        typeObj.ToggleFilter(true);
      }
    } else {
      _filter.Add(t, new List<int> { i });
      typeObj.ToggleFilter(true);
    }

    if (_callback != null) {
      _callback(_sort, _filter);
    }
  }

  /// <summary>
  /// Inventory resets to TYPE and squad modes to RATING as the only active sort, all ascending.
  /// Only keys already in _sort are touched, so if that key is absent, no sort ends up active.
  /// </summary>
  public void FilterReset() {
    PanelMenuFilterSortObject sortObj = null;
    sortObjectCurrent = null;
    switch (_mode) {
      case eFilterMode.INVENTORY:
        foreach (KeyValuePair<eFilterSort, FilterSortInfo> kvp in _sort) {
          kvp.Value.Active = (kvp.Key == eFilterSort.TYPE);
          kvp.Value.Direction = 1;

          sortObj = sortObjects.Find((x) => {
            return x.Sort == kvp.Key;
          });

          if (sortObj != null) {
            sortObj.ToggleSort(kvp.Value.Active, kvp.Value.Direction);
            if (kvp.Value.Active == true)
              sortObjectCurrent = sortObj;
          }
        }

        _filter.Clear();
        break;

      case eFilterMode.SQUAD:
      case eFilterMode.SQUAD_SELECT:
        foreach (KeyValuePair<eFilterSort, FilterSortInfo> kvp in _sort) {
          kvp.Value.Active   = (kvp.Key == eFilterSort.RATING);
          kvp.Value.Direction = 1;

          sortObj = sortObjects.Find((x) => {
            return x.Sort == kvp.Key;
          });

          if (sortObj != null) {
            sortObj.ToggleSort(kvp.Value.Active, kvp.Value.Direction);
            if (kvp.Value.Active == true)
              sortObjectCurrent = sortObj;
          }   
        } 

        _filter.Clear();
        break;
    }

    // Like RefreshFilters, this reaches only active filter buttons.
    PanelMenuFilterTypeObject[] types = tableContent.GetComponentsInChildren<PanelMenuFilterTypeObject>();
    for (int i = 0; i < types.Length; i++) {
      types[i].ToggleFilter(false);
    }

    if (_callback != null) {
      _callback(_sort, _filter);
    }
  }

  /// <summary>
  /// Counts are used on the next Reposition. The empty label shows when the combined count is at
  /// most emptyCount; with the default of 0, it shows only when both grids are empty.
  /// </summary>
  public void FilterTotal(int total, int totalAlt = 0, int emptyCount = 0) {
    _total    = total;
    _totalAlt = totalAlt;
    labelFilterEmpty.enabled = (total + totalAlt) <= emptyCount;
  }

  //Button Events
  private void OnButton_FilterToggle() {
    // Button presses always animate.
    FilterToggle(false);
  }

  private void OnButton_FilterReset() {
    FilterReset();
  }
}
