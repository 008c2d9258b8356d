/*
 * Radio-style group of toggle sprites. Awake and SetActiveIndex hide every sprite and show only
 * the one at the given index. A button press finds the entry whose parent is the clicked object
 * and sends that index to inputFunction on inputTarget, or on this object when no target is set.
 */
using UnityEngine;

public class PanelMenuSettingMultipleToggleObject : MonoBehaviour
{
    [System.Serializable]
    public class ObjAttr
    {
        public GameObject parent;
        public UISprite toggle;
    }

    public int defaultIDX;
    public ObjAttr[] toggleObjs;
    public GameObject inputTarget;
    public string inputFunction;

    /// <summary>
    /// Remains -1 until an in-range index is shown. An out-of-range index hides every sprite and
    /// leaves this value unchanged.
    /// </summary>
    private int activeIdx = -1;

    private void Awake()
    {
        for (int i = 0; i < toggleObjs.Length; i++)
        {
            toggleObjs[i].toggle.enabled = false;

            if (i == defaultIDX)
            {
                activeIdx = defaultIDX;
                toggleObjs[i].toggle.enabled = true;
            }
        }
    }

    public void SetActiveIndex(int idx)
    {
        for (int i = 0; i < toggleObjs.Length; i++)
        {
            toggleObjs[i].toggle.enabled = false;

            if (i == idx)
            {
                activeIdx = i;
                toggleObjs[i].toggle.enabled = true;
            }
        }
    }

    /// <summary>
    /// idx stays -1 when no parent matches, and -1 is still sent. When several parents match, the
    /// last one wins. The shown sprite is not changed here.
    /// </summary>
    private void OnButtonSelect(GameObject target)
    {
        int idx = -1;

        for (int i = 0; i < toggleObjs.Length; i++)
        {
            if (toggleObjs[i].parent.Equals(target))
                idx = i;
        }

        // Pass to Parent.. of the Parent:D
        if (string.IsNullOrEmpty(inputFunction))
            return;

        if (inputTarget == null)
            inputTarget = gameObject;

        inputTarget.SendMessage(inputFunction, idx, SendMessageOptions.DontRequireReceiver);
    }
}
