using System.Collections.Generic;
using UnityEngine;

// One loot case of the claim list: the case's art, name and how many are ready to open. Pressing
// it starts dragging the case (PanelMenuLoot decides where it is dropped); while dragged its icon
// follows the finger, and once over the world the 3D case takes its place.
public class PanelMenuLootSelectObject : MonoBehaviour
{
    public UILabel labelTitle;
    public UILabel labelCount;
    public UISprite spriteChest;
    public UISprite spriteChestOverlay;
    public GameObject objIcon;

    private int _count;
    private GachaType _id;
    private bool _drag;
    private bool _world;
    private Vector3 _iconPos;

    public GachaType ID { get { return _id; } }
    public int Count { get { return _count; } }

    public bool Drag
    {
        set
        {
            _drag = value;
            if (!_drag)
            {
                objIcon.transform.localPosition = _iconPos;
                World = false;
            }
        }
    }

    public Vector3 DragPosition
    {
        set { if (_drag) objIcon.transform.position = value; }
    }

    public bool World
    {
        set
        {
            _world = value;
            objIcon.SetActive(!_world);
        }
    }

    public void InitLoot(int index, GachaType type, UIScrollView scroll)
    {
        _id = type;
        _iconPos = objIcon.transform.localPosition;
        UIDragScrollView drag = GetComponent<UIDragScrollView>();
        if (drag != null) drag.scrollView = scroll;

        Gacha gacha = GameManager.Instance.MyWareHouse.MyGachaWarehouse.GetGachaReference(type);
        labelTitle.text = PanelMenuItemObject.GetTitle(eItemCategory.GACHA, (int)type, 0);
        spriteChest.spriteName = gacha != null ? gacha.m_Path2DBase : Gacha.GetSprite(type);
        spriteChestOverlay.enabled = gacha != null && !string.IsNullOrEmpty(gacha.m_Path2DOverlay1);
        if (spriteChestOverlay.enabled) spriteChestOverlay.spriteName = gacha.m_Path2DOverlay1;
        DisableChest();
    }

    public void EnableLoot(int count)
    {
        _count = count;
        labelCount.text = string.Format("x{0}", count);
        if (!gameObject.activeSelf) gameObject.SetActive(true);
    }

    public void DisableChest()
    {
        _count = 0;
        if (_drag) Drag = false;
        if (gameObject.activeSelf) gameObject.SetActive(false);
    }

    private void OnPress(bool pressed)
    {
        if (_count <= 0 || PanelMenuLoot.OnAttemptLootDragEvent == null) return;
        if (pressed || _drag) PanelMenuLoot.OnAttemptLootDragEvent(this, pressed);
    }

    // A tap opens the case as a drop into the world would.
    private void OnButton_Open()
    {
        if (_count <= 0 || _drag || MenuManager.OnLootOpenEvent == null) return;
        if (!AsyncGameManager.GetInstance.CheckNetworkAvailable()) return;
        MenuManager.OnLootOpenEvent(new List<GachaType>() { _id }, false);
        if (PanelMenuLoot.OnShowTapToStopEvent != null) PanelMenuLoot.OnShowTapToStopEvent(true);
    }
}
