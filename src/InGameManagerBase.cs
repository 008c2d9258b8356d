using UnityEngine;

/// <summary>
/// Base of the managers of the in-game scene.
/// </summary>
public class InGameManagerBase : MonoBehaviour
{
}
