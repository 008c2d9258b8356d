/*
 * Keeps one live instance per subclass T in sharedInstance; a later copy destroys its own
 * GameObject in Awake.
 */
using UnityEngine;

public class SingletonBehaviour<T> : MonoBehaviour where T : SingletonBehaviour<T>
{
    public static T sharedInstance { get; private set; }

    protected virtual void Awake()
    {
        if (sharedInstance != null && sharedInstance != this) { Destroy(gameObject); return; }
        sharedInstance = (T)this;
    }

    protected virtual void OnDestroy()
    {
        // Only the registered instance clears the slot, so a destroyed duplicate leaves it set.
        if (sharedInstance == this) sharedInstance = null;
    }
}
