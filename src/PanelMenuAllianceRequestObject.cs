/*
 * One row of the request list. InitRequest creates the row's item view once and hides the row,
 * EnableRequest fills and shows it for a reward, and DisableRequest deselects and hides it. A tap
 * only reports the row's index through the static select event; SelectRequest just toggles the
 * highlight.
 */
using UnityEngine;

// One item that can be asked of the alliance: the item, its name and how many; a tap selects
// it in the request list.
public class PanelMenuAllianceRequestObject : MonoBehaviour
{
    public GameObject objItem;
    public UILabel labelTitle;
    public UILabel labelQuantity;
    public UISprite spriteSelected;

    private int _index;
    private PanelMenuItemObject _item;

    public PanelMenuItemObject Item { get { return _item; } }

    /// <summary>
    /// Must run before EnableRequest, which uses the item view created here.
    /// </summary>
    public void InitRequest(int index)
    {
        _index = index;
        _item = NGUITools.AddChild(objItem, Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemObject")).GetComponent<PanelMenuItemObject>();
        _item.InitItem(false);
        DisableRequest();
    }

    public void EnableRequest(RewardItem reward)
    {
        _item.EnableItem(new ItemInfo(reward));
        labelTitle.text = PanelMenuItemObject.GetTitle(_item.Info);
        // A quantity of 3 shows "x3".
        labelQuantity.text = string.Format("x{0}", _item.Info.Quantity);
        SelectRequest(false);
        if (!gameObject.activeSelf) gameObject.SetActive(true);
    }

    public void DisableRequest()
    {
        SelectRequest(false);
        if (gameObject.activeSelf) gameObject.SetActive(false);
    }

    public void SelectRequest(bool selected)
    {
        spriteSelected.enabled = selected;
    }

    private void OnButton_Select()
    {
        // The index comes from InitRequest; without a listener the tap does nothing.
        if (PanelMenuAllianceRequestSelect.OnRequestSelectEvent != null) PanelMenuAllianceRequestSelect.OnRequestSelectEvent(_index);
    }
}
