/*
 * Shows an opponent's type icon, border colour and count, and dims the icon and border when the
 * count is zero or below.
 */
using System;

using UnityEngine;

public class PanelMenuSquadSelectOpponentObject : MonoBehaviour
{
    public UISprite spriteType;

    public UISprite spriteBorder;

    public GameObject objCount;

    public UILabel labelCount;

    public void SetOpponent(eCharacterColors type, int count)
    {
        this.spriteType.spriteName = PanelMenuSquadObject.GetTypeSprite(type);
        this.spriteType.MakePixelPerfect();

        this.spriteBorder.color = PanelMenuSquadObject.GetTypeColor(type, false);

        if (count > 0)
        {
            this.spriteBorder.alpha = this.spriteType.alpha = 1.0f;
            this.labelCount.text = String.Format("x{0}", count);
            // The label text is set for any positive count but shown only above one, so a count of
            // 1 displays no "x1".
            this.objCount.SetActive((count > 1));
        }
        else
        {
            this.spriteBorder.alpha = this.spriteType.alpha = 0.2f;
            this.objCount.SetActive(false);
        }
    }

    /// <summary>
    /// Updates only the count and keeps the type sprite and border colour from the earlier
    /// SetOpponent call.
    /// </summary>
    public void SetOpponent(int count)
    {
        if (count > 0)
        {
            this.spriteBorder.alpha = this.spriteType.alpha = 1.0f;
            this.labelCount.text = String.Format("x{0}", count);
            this.objCount.SetActive((count > 1));
        }
        else
        {
            this.spriteBorder.alpha = this.spriteType.alpha = 0.2f;
            this.objCount.SetActive(false);
        }
    }
}
