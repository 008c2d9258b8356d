/*
 * Fits a header label and two side ornaments inside a background sprite. SetHeader sets the text,
 * activates the object and lays it out. Start lays it out at the widest width only if SetHeader
 * has not run yet.
 */
using UnityEngine;

public class PanelHeaderObject : MonoBehaviour
{
    const int WIDTH_MIN = 100;
    const int WIDTH_OFFSET = 128;
    const int WIDTH_MAX = 948;

    public UISprite spriteBkg;
    public UILabel label;
    public UISprite spriteLeft;
    public UISprite spriteRight;

    bool headerInit = false;

    void Start()
    {
        if (!headerInit)
        {
            RefreshHeader(WIDTH_MAX);
        }
    }

    public void SetHeader(string t, int min = WIDTH_MAX, float offset = 0f)
    {
        label.text = t;
        EnableHeader();
        RefreshHeader(min, offset);
        headerInit = true;
    }

    public void RefreshHeader(int min = 948, float off = 0f)
    {
        label.overflowMethod = UILabel.Overflow.ResizeFreely;
        // A label whose natural width reaches min is shrunk to exactly min wide; shorter labels
        // keep their natural size.
        if (label.printedSize.x >= min)
        {
            label.overflowMethod = UILabel.Overflow.ShrinkContent;
            label.width = min;
        }
        else
        {
            label.overflowMethod = UILabel.Overflow.ResizeFreely;
        }

        float headerWidth = label.width;
        float sideWidth = 0;

        Vector3 spos = new Vector3((headerWidth / 2f), 0f);
        // A non-positive off falls back to 128 units of margin on each side.
        float offset = (off > 0) ? (off) : WIDTH_OFFSET;

        spriteLeft.cachedTransform.localPosition = label.cachedTransform.localPosition - spos;
        spriteRight.cachedTransform.localPosition = label.cachedTransform.localPosition + spos;

        // Example: background 1200, label 400, margin 128 gives 1200 - 400 - 256 = 544, so each
        // side sprite is 272 wide; 100 or less hides both.
        sideWidth = spriteBkg.width - headerWidth - (offset * 2f);
        if (sideWidth > WIDTH_MIN)
        {
            spriteRight.width = spriteLeft.width = Mathf.CeilToInt(sideWidth / 2f);
            spriteRight.enabled = spriteLeft.enabled = true;
        }
        else
        {
            spriteRight.enabled = spriteLeft.enabled = false;
        }
    }

    public void EnableHeader()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
    }

    public void DisableHeader()
    {
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
    }
}
