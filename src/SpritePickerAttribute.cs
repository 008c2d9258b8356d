using UnityEngine;

/// <summary>
/// Marks a string field that names a sprite, so the inspector offers a sprite picker for it.
/// </summary>
public class SpritePickerAttribute : PropertyAttribute
{
}
