using System.Collections.Generic;
using UnityEngine;

public static class TransformExtension
{
    /// <summary>
    /// The transform's direct children, in order.
    /// </summary>
    public static List<Transform> GetChilds(this Transform a_parent)
    {
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < a_parent.childCount; i++)
            children.Add(a_parent.GetChild(i));
        return children;
    }
}
