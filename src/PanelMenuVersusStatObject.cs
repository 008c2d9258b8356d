/*
 * Shows one titled statistic, either as plain centred text or as a number with an icon. When no
 * season is active, the icon form hides both and shows a second label instead. The ToggleStat
 * overloads rerun the matching EnableStat with the current title, and both EnableStat forms
 * activate the object.
 */
using UnityEngine;

public class PanelMenuVersusStatObject : MonoBehaviour
{
    public UILabel labelTitle;
    public UILabel labelStat;
    public UISprite spriteStat;
    public UILabel labelStat2;

    public void EnableStat(string title, string stat)
    {
        labelTitle.text = title;

        labelStat.enabled = true;
        labelStat.text = stat;
        labelStat.applyGradient = false;

        labelStat.pivot = UIWidget.Pivot.Center;
        // Resets the position that the icon form offsets.
        labelStat.cachedTransform.localPosition = Vector3.zero;

        spriteStat.enabled = false;
        // labelStat2 is optional; a null one is skipped in both forms.
        if (labelStat2 != null)
        {
            labelStat2.enabled = false;
        }

        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
    }

    public void ToggleStat(string stat)
    {
        EnableStat(labelTitle.text, stat);
    }

    public void EnableStat(string title, string stat, string sprite, bool seasonActive)
    {
        labelTitle.text = title;

        labelStat.enabled = true;
        labelStat.text = stat;
        labelStat.applyGradient = true;

        labelStat.pivot = UIWidget.Pivot.Right;
        spriteStat.enabled = true;
        spriteStat.spriteName = sprite;
        spriteStat.MakePixelPerfect();
        // The icon is sized to its sprite, then drawn at three quarters of that.
        spriteStat.cachedTransform.localScale = Vector3.one * 0.75f;

        // Example: a 60 wide label and a 40 wide icon give 60 + 30 + 10 = 100, so the icon sits at
        // x -50 and the label at x 50.
        float statWidth = labelStat.width + (spriteStat.width * 0.75f) + 10f;
        spriteStat.cachedTransform.localPosition = new Vector3(-statWidth / 2f, 0f);
        labelStat.cachedTransform.localPosition = new Vector3(statWidth / 2f, 0f);

        if (!seasonActive)
        {
            spriteStat.enabled = false;
            labelStat.enabled = false;
            if (labelStat2 != null)
            {
                labelStat2.enabled = true;
            }
        }
        else
        {
            spriteStat.enabled = true;
            labelStat.enabled = true;
            if (labelStat2 != null)
            {
                labelStat2.enabled = false;
            }
        }

        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
    }

    public void ToggleStat(string stat, string sprite, bool seasonActive)
    {
        EnableStat(labelTitle.text, stat, sprite, seasonActive);
    }

    public void DisableStat()
    {
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
    }
}
