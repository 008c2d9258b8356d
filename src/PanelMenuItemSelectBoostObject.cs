/*
 * Drives one boost slot in a menu. InitBoost stores the boost type and the item view, picks the
 * matching icon and leaves the slot empty. EnableBoost with a boost hides the empty placeholder
 * and the icon, shows the timer and the item, then starts a coroutine that writes the time left
 * into the label every frame. When that time runs out the coroutine calls EnableBoost(null), which
 * brings the icon back and empties the slot through DisableBoost. InitBoost must run before the
 * other methods because they use the stored item view.
 */
using System.Collections;
using UnityEngine;

public class PanelMenuItemSelectBoostObject : MonoBehaviour
{
    public GameObject objEmpty;
    public UISprite spriteType;
    public GameObject objTimer;
    public UILabel labelTimer;
    public GameObject objItem;
    private PanelMenuItemObject _item;
    private eBoostType _type;

    public eBoostType Type { get { return _type; } }

    public void InitBoost(eBoostType boostType, PanelMenuItemObject item)
    {
        _type = boostType;
        _item = item;
        _item.InitItem(true);
        // Any boost type not listed here leaves the sprite name unchanged.
        switch (boostType)
        {
            case eBoostType.ATK_BOOST:
                {
                    spriteType.spriteName = "IconDamage";
                    break;
                }
            case eBoostType.HP_BOOST:
                {
                    spriteType.spriteName = "IconHealth";
                    break;
                }
            case eBoostType.XP_BOOST:
                {
                    spriteType.spriteName = "IconBoostXP";
                    break;
                }
            case eBoostType.SUPER_BOOST:
                {
                    spriteType.spriteName = "IconBoostSuper";
                    break;
                }
        }
        spriteType.MakePixelPerfect();
        // A new slot stays empty until EnableBoost receives a boost.
        DisableBoost();
    }

    public void EnableBoost(BoostBase boost)
    {
        // The type icon shows only while the slot holds no boost.
        if (boost == null)
            spriteType.enabled = true;
        else
            spriteType.enabled = false;

        if (boost == null)
        {
            DisableBoost();
            return;
        }
        if (objEmpty.activeSelf)
            objEmpty.SetActive(false);
        if (!objTimer.activeSelf)
            objTimer.SetActive(true);

        _item.EnableItem(new ItemInfo(eItemCategory.BOOSTS, (int)boost.m_eBoostID, (int)boost.m_eBoostType));
        // Stopping the earlier coroutine keeps two countdowns from writing to the same label when
        // a slot is filled again.
        StopAllCoroutines();
        // Unity cannot start a coroutine on an inactive object, so an inactive slot shows no
        // countdown until EnableBoost is called again.
        if (gameObject.activeInHierarchy)
            StartCoroutine(DelayedUpdateBoost(boost));
    }

    private IEnumerator DelayedUpdateBoost(BoostBase boost)
    {
        labelTimer.text = string.Empty;
        // This first loop waits until a timer exists with time left, so a boost whose timer is not
        // set up yet does not clear the slot at once.
        while (boost == null || boost.BoostTimer == null || (long)boost.BoostTimer.TimeLeftInSeconds <= 0)
            yield return 0;
        while ((long)boost.BoostTimer.TimeLeftInSeconds > 0)
        {
            labelTimer.text = PanelMenuItemObject.GetTimer((long)boost.BoostTimer.TimeLeftInSeconds);
            yield return 0;
        }
        // At zero, passing null shows the icon again and returns the slot to its empty state.
        EnableBoost(null);
    }

    public void DisableBoost()
    {
        if (!objEmpty.activeSelf)
            objEmpty.SetActive(true);
        if (objTimer.activeSelf)
            objTimer.SetActive(false);

        _item.DisableItem();
    }
}
