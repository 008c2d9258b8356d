/*
 * One line of the what's-new list. Row 0 is centered at the origin with its bullet hidden. Later
 * rows keep their prefab layout unless RTL, in which case the label and bullet are moved and the
 * label is right-aligned.
 */
using UnityEngine;

public class PanelPopupNewsUpdateObject : MonoBehaviour
{
    public UILabel labelInfo;
    public UISprite dotSprite;

    #region Function
    public void EnableInfo(int i,string t, bool fixRTL)
    {
        if (i > 0)
        {
            if(fixRTL)
            {
                labelInfo.cachedTransform.localPosition = new Vector3(-48f, 0f);
                labelInfo.alignment = NGUIText.Alignment.Right;
                dotSprite.cachedTransform.localPosition = new Vector3(432f, -18f);
            }
        }
        else
        {
            labelInfo.alignment = NGUIText.Alignment.Center;
            labelInfo.cachedTransform.localPosition = Vector3.zero;
            dotSprite.enabled = false;
        }

        labelInfo.text = t;
    }
    #endregion
}
