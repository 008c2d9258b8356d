/*
 * Shows a popup list of requestable items, lets the player pick one and hands the pick back
 * through a callback supplied by the caller. A pool of request rows is built once under the grid,
 * reused on each EnableSelect and grown when more items arrive than there are rows. A static event
 * carries the clicked row index to the panel, which subscribes only while enabled; the selected
 * index drives the price label and whether the select button shows. Pressing select passes the
 * item's quantity as a gold amount to the wallet, and the wallet's success callback rebuilds the
 * reward and hands it to the stored callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NorneRex;

public class PanelMenuAllianceRequestSelect : PanelMenuAllianceBase
{
  public delegate void DonateCallback(RewardItem id);

  /// <summary>
  /// Static event carrying a row index; while the panel is enabled, OnRequestSelect treats it as a
  /// selection.
  /// </summary>
  public static Action<int> OnRequestSelectEvent = null;
  private const int INIT_DONATE = 10;
  private PanelMenuAllianceRequestSelect.DonateCallback _callback = null;
  public UIScrollView scrollView;
  public UIGrid gridRequests;
  public GameObject buttonSelect;
  public UILabel labelPrice;
  private List<PanelMenuAllianceRequestObject> requestObjects;
  /// <summary>
  /// -1 means nothing is selected; any other value is an index into requestObjects.
  /// </summary>
  private int requestIndex = -1;

  public override void InitializePanel()
  {
    this.InitRequests();
  }

  public override void PrepareEnablePanel(bool instant)
  {
    PanelMenuAllianceRequestSelect.OnRequestSelectEvent += new Action<int>(this.OnRequestSelect);
  }

  public override void PrepareDisablePanel(bool instant)
  {
    // Delegates compare by target and method, so removing this new instance unsubscribes the
    // handler added in PrepareDisablePanel's counterpart.
    PanelMenuAllianceRequestSelect.OnRequestSelectEvent -= new Action<int>(this.OnRequestSelect);
    // Once the callback is cleared, OnAttemptDebitPriceSuccess and OnButton_Close skip the call.
    this._callback = null;
  }

  public void EnableSelect(List<RewardItem> ids, PanelMenuAllianceRequestSelect.DonateCallback callback)
  {
    AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup", false);
    this._callback = callback;
    this.LoadRequests(ids);
    // Rows are loaded before the selection is cleared. If nothing was selected before, SetRequest
    // returns at once and leaves the price label and select button as they were.
    this.SetRequest(-1, true);
    this.Enable(false);
  }

  private void InitRequests()
  {
    // Builds ten rows up front, named 00_Request to 09_Request, and gives each its index.
    int num = 10;
    GameObject original = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuAllianceRequestObject");
    if (original == null)
      Debug.LogError("No PanelMenuAllianceRequestObject!");
    else {
      this.requestObjects = new List<PanelMenuAllianceRequestObject>();
      for (int index = 0; index < num; ++index)
      {
        GameObject child = NGUITools.AddChild(this.gridRequests.gameObject, original);
        child.name = index.ToString("00") + "_Request";
        PanelMenuAllianceRequestObject component = child.GetComponent<PanelMenuAllianceRequestObject>();
        component.InitRequest(index);
        this.requestObjects.Add(component);
      }
    }
  }

  private void LoadRequests(List<RewardItem> ids)
  {
    int element = 0;
    PanelMenuAllianceRequestObject requestObject = null;
    for (int index2 = 0; index2 < ids.Count; ++index2)
    {
      // GetRequestObject adds a row when there are more ids than pooled rows, so every id gets a
      // row.
      requestObject = this.GetRequestObject(element);
      if (requestObject != null)
        requestObject.EnableRequest(ids[index2]);
      ++element;
    }
    // Rows past the last id are hidden; for example, 3 ids with 10 rows hides rows 3 to 9.
    for (int index2 = element; index2 < this.requestObjects.Count; ++index2)
      this.requestObjects[index2].DisableRequest();
    // The scroll position is reset both before and after the grid lays out its rows, so the view
    // matches the new layout.
    this.scrollView.ResetPosition();
    this.gridRequests.enabled = true;
    this.gridRequests.Reposition();
    this.scrollView.ResetPosition();
  }

  private PanelMenuAllianceRequestObject GetRequestObject(int index)
  {
    if (this.requestObjects.Count > index)
      return this.requestObjects[index];
    PanelMenuAllianceRequestObject component = NGUITools.AddChild(this.gridRequests.gameObject, Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuAllianceRequestObject")).GetComponent<PanelMenuAllianceRequestObject>();
    component.name = index.ToString("00") + "_Request";
    component.InitRequest(index);
    this.requestObjects.Add(component);
    return component;
  }

  private void SetRequest(int index, bool instant)
  {
    // Selecting the current row again does nothing, so the label and button are refreshed only on
    // a change.
    if (index == this.requestIndex)
      return;
    if (this.requestIndex != -1)
      this.requestObjects[this.requestIndex].SelectRequest(false);
    if (index > -1)
      this.requestObjects[index].SelectRequest(true);
    this.requestIndex = index;
    // The price shows 0 when nothing is selected and otherwise the selected item's quantity. For
    // example, moving from row 0 to row 2 deselects row 0, selects row 2 and shows row 2's
    // quantity.
    this.labelPrice.text = "0";
    if (this.requestIndex > -1)
      this.labelPrice.text = this.requestObjects[this.requestIndex].Item.Info.Quantity.ToString();
    this.buttonSelect.SetActive(this.requestIndex > -1);
  }

  private void OnRequestSelect(int index)
  {
    this.SetRequest(index, false);
  }

  private void OnAttemptDebitPriceSuccess(bool success)
  {
    // Only a successful wallet result builds and delivers the reward; a failed one delivers
    // nothing.
    if (!success)
      return;
    ItemInfo info = this.requestObjects[this.requestIndex].Item.Info;
    RewardItem rewardItem = new RewardItem(info.Item, info.Subtype1, info.Subtype2, info.Quantity);
    if (this._callback == null)
      return;
    this._callback(rewardItem);
  }

  private void OnButton_Close()
  {
    if (this.InTransition)
      return;
    // Closing passes null to the callback instead of an item.
    if (this._callback != null)
      this._callback(null);
    this.Disable(true);
  }

  private void OnButton_Select()
  {
    // The button is ignored during a transition or when no row is selected.
    if (this.InTransition || this.requestIndex < 0)
      return;
    ItemInfo info = this.requestObjects[this.requestIndex].Item.Info;
    RewardItem rewardItem = new RewardItem(info.Item, info.Subtype1, info.Subtype2, info.Quantity);
    int quantity = rewardItem.Quantity;
    // The item's quantity doubles as the gold amount sent to the wallet. The reward reaches the
    // callback only through OnAttemptDebitPriceSuccess.
    GameManager.Instance.MyPlayerData.MyWallet.CollectResource(eCurrency.Gold, quantity, "GiftItem", quantity, new WalletCurrency.OnWalletSuccessDelegate(this.OnAttemptDebitPriceSuccess), false, (string) null, (Dictionary<string, long>) null);
    this.Disable(true);
    RGA.OnAllianceRequestedItems(rewardItem, 0);
  }
}
