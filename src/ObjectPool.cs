/*
 * Reuses GameObject copies instead of creating new ones for each request. A request for a prefab
 * takes an inactive copy with the same name from passiveObjects, or instantiates a new one, then
 * activates it and tracks it in activeObjects; Pool deactivates it and moves it back. Both static
 * entry points do nothing when no shared instance exists, and GetObject then returns null.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System.Extension;

[AddComponentMenu("Component/ObjectPool")]
public class ObjectPool : SingletonBehaviour<ObjectPool>
{
    [SerializeField]
    List<Record> activeObjects = new List<Record>();

    [SerializeField]
    List<Record> passiveObjects = new List<Record>();


    #region NeededMethod

    public static GameObject GetObject (GameObject obj)
    {
        GameObject newObject = null;
        if (SingletonBehaviour<ObjectPool>.sharedInstance) {
            newObject = sharedInstance._GetObject (obj);
        }
        return newObject;
    }

    GameObject _GetObject (GameObject gObject)
    {
        GameObject newObject = null;
        // Matching by name works because Record gives each copy its source's name, without Unity's
        // "(Clone)" suffix.
        Record rec = this.passiveObjects.FirstOrDefault (r => r.pObject.name == gObject.name);
        if (rec.isNotNull ()) {
            this.passiveObjects.Remove (rec);
        } else {
            rec = new Record (gObject);
        }
        newObject = rec.pObject;
        this.activeObjects.Add (rec);
        rec.pObject.SetActive (true);
        return newObject;
    }

    public static void Pool (GameObject obj)
    {
        if (SingletonBehaviour<ObjectPool>.sharedInstance) {
            sharedInstance._Pool (obj);
        }
    }

    void _Pool (GameObject obj)
    {
        // Matched by reference; an object this pool did not hand out gets a new Record, which
        // instantiates and stores a deactivated copy of it while the passed object itself stays
        // active.
        Record rec = this.activeObjects.FirstOrDefault (r => r.pObject == obj);
        if (rec.isNotNull ()) {
            this.activeObjects.Remove (rec);
        } else {
            rec = new Record (obj);
        }
        rec.pObject.SetActive (false);
        this.passiveObjects.Add (rec);
    }

    #endregion

    [System.Serializable]
    class Record {
        [SerializeField]
        public GameObject pObject;

        public Record (GameObject nObject) {
            this.pObject = GameObject.Instantiate (nObject);
            this.pObject.name = nObject.name;
        }
    }
}
