using UnityEngine;

// The path on the node map from a node back to the node before it: drawn from the node's origin
// leftwards (or towards a parent node), with an overlay that shows the path as walked.
public class PanelMenuNodeSelectLineObject : MonoBehaviour
{
    public UISprite spriteLine;
    public UISprite spriteLineComplete;

    private float _width;
    private bool _walked;
    private bool _previous;

    public float WidthLine { get { return _width; } }
    public float WidthLineComplete { get { return _width; } }

    public void EnableLine(Vector3 from, Vector2 to)
    {
        Vector2 d = to - new Vector2(from.x, from.y);
        EnableLine(d.magnitude, Quaternion.Euler(0f, 0f, Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg + 180f));
    }

    public void EnableLine(float width, Quaternion rotation)
    {
        _width = width;
        transform.localRotation = rotation;
        spriteLine.width = spriteLineComplete.width = (int)width;
        spriteLine.cachedTransform.localPosition = spriteLineComplete.cachedTransform.localPosition = new Vector3(-width / 2f, 0f);
        spriteLine.enabled = true;
        if (!gameObject.activeSelf) gameObject.SetActive(true);
    }

    public void DisableLine()
    {
        if (gameObject.activeSelf) gameObject.SetActive(false);
    }

    public void ToggleLine(eStatus status)
    {
        ToggleLine(status == eStatus.ACTIVE ? eStatus.COMPLETED : status, status);
    }

    public void ToggleLine(eStatus previous, eStatus status)
    {
        _walked = previous == eStatus.COMPLETED && (status == eStatus.COMPLETED || status == eStatus.ACTIVE);
        spriteLine.alpha = (previous == eStatus.INVALID || status == eStatus.INVALID || status == eStatus.INACTIVE) ? 0.25f : 1f;
        ShowWalked();
    }

    // Set when both ends of this line were completed on an earlier visit.
    public void SetLineCompletePrevious(bool complete)
    {
        _previous = complete;
        ShowWalked();
    }

    private void ShowWalked()
    {
        spriteLine.enabled = !(_walked || _previous);
        spriteLineComplete.enabled = _walked || _previous;
    }
}
