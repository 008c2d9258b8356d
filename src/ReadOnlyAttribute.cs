using UnityEngine;

// Shows a field in the inspector without letting it be edited.
public class ReadOnlyAttribute : PropertyAttribute
{
}
