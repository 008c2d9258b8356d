using UnityEngine;

/// <summary>
/// Lets one drag move either of two scroll views: the horizontal one or the vertical one.
/// </summary>
public class PanelInputScrollMulti : MonoBehaviour
{
    public UIScrollView scrollViewHorizontal;
    public UIScrollView scrollViewVertical;
}
