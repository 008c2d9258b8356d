/*
 * On Start, reads one object through a sync protocol and passes chosen members of it on to other
 * protocol paths. The object comes from protocol.instance at dataPath, with the type named by
 * objectType. Each Record then looks up its member by memberName on that object and hands the
 * member's value, its type and the record's own protocol to CheckHASHAndUpdateObject. Nothing runs
 * when the loaded object is null.
 */
using UnityEngine;
using System.Reflection;
using System.Collections.Generic;
using System.Extension;
using System.Reflection.Extension;

public class ComponentSpliter : MonoBehaviour
{
    public string objectType;
    public SyncProtocol protocol;
    public string dataPath;
    [SerializeField]
    List<Record> records = new List<Record>();

    void Start()
    {
        var obj = this.protocol.instance.GetObject (this.dataPath, this.objectType.ToType ());
        if (obj.isNotNull ()) {
            this.records.ForEach (r => r.Split (obj));
        }
    }

    [System.Serializable]
    class Record
    {
        public string memberName = string.Empty;
        public SyncProtocol protocol = new SyncProtocol ();
        public string dataPath = string.Empty;

        public void Split<T> (T parent)
            where T: class
        {
            object data = null;
            MemberInfo member = parent.GetobjectMemberInfo (this.memberName);
            if (member.isNotNull ())
                data = member.GetValue (parent);
            
            // Skipped unless the record's own protocol is valid and the record has a data path.
            if (this.protocol.isValid && this.dataPath.isNotEmpty ()) {
                data.CheckHASHAndUpdateObject (this.dataPath, member.GetMemberType (), this.protocol);
            }
        }
    }
}
