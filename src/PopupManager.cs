using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Keeps one persistent popup manager and a queue of popups, of which at most one is shown at a
/// time and sits at the head of the queue.
/// </summary>
public class PopupManager : MonoBehaviour
{
    public bool PopupActive
    {
        get
        {
            return currentActivePopup != null ? true : false;
        }
    }

    public delegate void PopupManagerButtonDelegate(string tag, PopupButtonClick button, object obj);

    public static event PopupManagerButtonDelegate OnButtonPressed;

    public static PopupManager GetInstance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Copied from the most recently created popup and cleared after the next activation pass, so
    /// only that pass reorders the queue by priority.
    /// </summary>
    private bool forceOrderbyPriority = false;

    public static PopupManager Instance
    {
        set { _instance = value; }
    }

    private PopUpBase currentActivePopup;
    private GameObject container;
    private static PopupManager _instance = null;
    private int count = 0;

    private void Awake()
    {
        if (_instance != null)
        {
            Debug.LogError("Appears to be two instances of " + gameObject.name + ".  Only one is allowed");

            //Destroying could cause a problem if some other object has a refernce to this
            //singleton pattern.
            if (_instance.gameObject == gameObject)
                Destroy(this);
            else
                Destroy(gameObject);

            return;
        }

        _instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        container = UICamera.mainCamera.gameObject;
    }

    /// <summary>
    /// Loads the prefab named by popupPrefabname, or by the type name of T, places a copy under the
    /// UI camera's GameObject, initializes it, stores the callback, then queues it.
    /// </summary>
    public T ActivatePopUp<T>(string popupPrefabname = null, string tag = null,
        PopupManagerButtonDelegate popupdelegate = null)
        where T : PopUpBase
    {
        if (container == null)
        {
            container = UICamera.mainCamera.gameObject;
        }

        var instantiatedPrefab = NGUITools.AddChild(container,
            GetPrefab(popupPrefabname ?? typeof(T).Name));

        var popup = instantiatedPrefab.GetComponent<T>();

        popup.Initialize(true);

        popup.callbackTag = tag;
        popup.callback = popupdelegate;

        // The counter is pre-incremented, so the first popup created gets 1.
        popup.creationOrder = ++count;
        forceOrderbyPriority = popup.forceOrderbyPriority;

        HandlePopUps(instantiatedPrefab.GetComponent<PopUpBase>());

        return popup;
    }


    private Queue<PopUpBase> popupQueue = new Queue<PopUpBase>();

    /// <summary>
    /// Matches the exact runtime type only, so a subclass of T is not returned; gives the first
    /// match in queue order, or null if none.
    /// </summary>
    public T GetPopup<T>() where T : PopUpBase
    {
        foreach (var popup in popupQueue)
        {
            if (popup != null)
            {
                var ugui = popup.GetComponent<PopUpBase>();
                if (ugui != null)
                {
                    var typ = ugui.GetType();
                    if (typ == typeof(T))
                    {
                        var itemp = popup.GetComponent<T>();
                        return itemp;
                    }
                }
            }
        }
        return null;
    }

    public void DeactivatePopup()
    {
        // Dequeue assumes the head is the active popup, which holds because activation always
        // peeks the head.
        if (popupQueue.Count > 0)
            popupQueue.Dequeue();

        if (currentActivePopup != null)
        {
            Destroy(currentActivePopup.gameObject);
        }

        currentActivePopup = null;
        ActivateNextPopup();
    }

    public void ClosePopup(PopUpBase popup)
    {
        // The active popup goes through DeactivatePopup so the next queued one is shown; any other
        // popup is only removed from the queue, which is rebuilt without null entries.
        if (popup == currentActivePopup) { DeactivatePopup(); return; }
        popupQueue = new Queue<PopUpBase>(popupQueue.Where(o => o != null && o != popup));
        Destroy(popup.gameObject);
    }

    private void ActivateNextPopup()
    {
        if (popupQueue == null)
            return;

        if (popupQueue.Count <= 0)
            return;

        // Destroyed Unity objects compare equal to null, so this drops popups destroyed elsewhere.
        popupQueue = new Queue<PopUpBase>(popupQueue.Where(o => o != null));

        if (forceOrderbyPriority)
        {

            //If we have an active popup, we are sorting the queue but but reducing the current active
            //popup's priority by 1 so that it retains its priority even after the sort.
            if (currentActivePopup != null)
            {
                currentActivePopup.Disable(false);

                // Example: with the active popup at priority 5 scored as 4, a new priority-5 popup
                // sorts ahead and is shown, while a new priority-3 one stays behind it.
                // OrderByDescending is stable, so ties keep queue order.
                popupQueue = new Queue<PopUpBase>(popupQueue.OrderByDescending(o => o.priorityOrder + (o == currentActivePopup ? -1 : 0)));
            }
            else
            {
                popupQueue = new Queue<PopUpBase>(popupQueue.OrderByDescending(o => o.priorityOrder));
            }

            forceOrderbyPriority = false;
        }
        else
        {
            //If we already have a popup displayed there is no need
            //to display the new popup in queue.
            if (currentActivePopup != null)
                return;
        }

        // The queue head becomes the active popup; in priority mode the previous active popup was
        // disabled but stays queued.
        currentActivePopup = popupQueue.Peek();

        if (currentActivePopup != null)
        {
            currentActivePopup.Enable(false);
        }
    }
    
    private void HandlePopUps(PopUpBase createdpopup)
    {
        // New popups start hidden so only the one chosen by ActivateNextPopup becomes visible.
        createdpopup.Disable(false);
        popupQueue.Enqueue(createdpopup);

        ActivateNextPopup();
    }

    /// <summary>
    /// Returns true whenever a popup is present, even when back is restricted and only a toast is
    /// shown; false means no popup took the back action.
    /// </summary>
    public bool AttemptClosePopup()
    {
        if (currentActivePopup != null)
        {
            if (!currentActivePopup.restrictBackbutton)
            {
                currentActivePopup.EscapeKeyHandler();
                DeactivatePopup();
                return true;
            }
            else
            {
                Debug.LogWarning("restricted Back button action for popup -->" + currentActivePopup.name);
                UIManager.OnMenuShowToastEvent();
                return true;
            }
        }
        else
            return false;
    }

    private GameObject GetPrefab(string name)
    {
        return Resources.Load<GameObject>("03_UI_Assets/Prefabs/Popup/" + name);
    }

    public static void OnPopupButtonClick(string tag, PopupButtonClick clicktype, object popupobj)
    {
        if (OnButtonPressed != null)
            OnButtonPressed(tag, clicktype, popupobj);
    }

    void OnDestroy()
    {
        // Clears every listener when the live manager goes, so static subscribers do not outlive it.
        if (_instance == this)
            OnButtonPressed = null;   
    }
}
