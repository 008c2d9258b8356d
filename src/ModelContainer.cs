/*
 * Holds a table of typed columns and Rows as a ScriptableObject, or acts as a view onto another
 * container. When sharedContainer is set, Count, Any, column names, fRows and the name indexer go
 * through it, with sharedRows mapping this view's row numbers to rows of the shared table. Cells
 * are kept as strings and converted by each column's typeString on read. Contents are loaded from
 * a sync protocol path on enable and written back through a ModelWrapper on disable. Rows can also
 * be enumerated as new instances of the class named by className.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using System.Reflection;
using System.Extension;

public class SOAttribute : System.Attribute
{
}

public class ModelContainer : Container, IEnumerable
{
    public ModelContainer sharedContainer;
    public List<Column> columns;
    public List<Row> rows;
    /// <summary>
    /// Row indices into sharedContainer.rows, one per visible row in shared mode; e.g. [4,7] makes
    /// row 1 of this view be shared row 7.
    /// </summary>
    public List<int> sharedRows;
    public SyncProtocol syncProtocol;
    public string className;
    public string path;
    public bool renderCommon;

    #region Properties
    public override int Count {
        get {
            return this.isShared ? this.sharedRows.Count : this.rows.Count;
        }
    }

    public override bool Any {
        get {
            // In shared mode both checks use the shared side, the selected row indices and the
            // shared table's columns; true needs at least one row and one column.
            return (this.isShared ? this.sharedRows.Any () : this.rows.Any ()) && (this.isShared ? this.sharedContainer.columns.Any () : this.columns.Any ());
        }
    }

    public bool isShared {
        get {
            return this.sharedContainer.isNotNull ();
        }
    }

    public List<string> columnsName {
        get {
            return (this.isShared ? this.sharedContainer.columns : this.columns).Select (c => c.title).ToList ();
        }
    }

    /// <summary>
    /// Gives the shared container's whole row list, not only the rows picked by sharedRows.
    /// </summary>
    public List<Row> fRows {
        get {
            return this.isShared ? this.sharedContainer.rows : this.rows;
        }
    }

    public override object this [int row, int column] {
        get {
            return this.GetObject (row, column);
        }

        set {
            this.SetObject (value, row, column);
        }
    }

    /// <summary>
    /// Takes the first column whose title matches ignoring case and reads through GetObject, on the
    /// shared container with the row mapped through sharedRows when shared; an unknown name gives
    /// null.
    /// </summary>
    public override object this [int row, string columnName] {
        get {
            var cols = this.isShared ? this.sharedContainer.columns : this.columns;
            Column col = cols.FirstOrDefault (c => c.title.Equals (columnName, StringComparison.OrdinalIgnoreCase));
            if (col.isNotNull ()) {
                var colss = (this.isShared ? this.sharedContainer.columns : this.columns);
                int colIndex = colss.IndexOf (col);
                return this.isShared ? this.sharedContainer.GetObject (this.sharedRows [row], colIndex) : this.GetObject (row, colIndex);
            }
            return null;
        }

        set {
            // The setter searches only this container's own columns and writes nothing in shared
            // mode.
            Column col = this.columns.FirstOrDefault (c => c.title.Equals (columnName, StringComparison.OrdinalIgnoreCase));
            if (col.isNotNull ()) {
                if (!this.isShared) {
                    int colIndex = this.columns.IndexOf (col);
                    this.SetObject (value, row, colIndex);
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Finds the column as the indexer does, but row is used directly as an index into
    /// sharedContainer.rows when shared; an unknown column name returns 0.
    /// </summary>
    public int GetReferenceIndex (int row, string columnName)
    {
        var cols = this.isShared ? this.sharedContainer.columns : this.columns;
        Column col = cols.FirstOrDefault (c => c.title.Equals (columnName, StringComparison.OrdinalIgnoreCase));
        if (col.isNotNull ()) {
            var colss = (this.isShared ? this.sharedContainer.columns : this.columns);
            int colIndex = colss.IndexOf (col);
            return this.isShared ? this.sharedContainer.rows [row].referenceIndex [colIndex] : this.rows [row].referenceIndex [colIndex];
        }
        return 0;
    }

    protected override object GetObject (int row, int column)
    {
        object returnValue = null;
        // Conversion is picked from this column's own typeString, so one row can mix types;
        // indices past the end or a short row return null.
        if (this.columns.Count > column && this.rows.Count > row) {
            if (this.columns [column].typeString.Equals ("UnityEngine.Object")) {
                if (this.rows [row].objectCells.Count > column) {
                    returnValue = this.rows [row].objectCells [column];
                }
            } else if (this.columns [column].typeString.Equals ("UnityEngine.Color")) {
                if (this.rows [row].cells.Count > column) {
                    returnValue = this.rows [row].cells [column].ToColor ();
                }
            } else if (this.columns [column].typeString.Equals ("UnityEngine.Vector3")) {
                if (this.rows [row].cells.Count > column) {
                    returnValue = this.rows [row].cells [column].ToVector ();
                }
            } else if (this.columns [column].typeString.Equals ("System.Boolean")) {
                if (this.rows [row].cells.Count > column) {
                    returnValue = this.rows [row].cells [column].ToBool ();
                }
            } else if (this.columns [column].typeString.Equals ("System.Int32")) {
                if (this.rows [row].cells.Count > column) {
                    returnValue = this.rows [row].cells [column].ToInt ();
                }
            } else if (this.columns [column].typeString.Equals ("System.Single")) {
                if (this.rows [row].cells.Count > column) {
                    returnValue = this.rows [row].cells [column].ToFloat ();
                }
            } else if (this.columns [column].typeString.Equals ("System.Int64")) {
                if (this.rows [row].cells.Count > column) {
                    returnValue = this.rows [row].cells [column].ToInt64 ();
                }
            } else if (this.columns [column].typeString.Equals ("CodeStage.AntiCheat.ObscuredTypes.ObscuredInt")) {
                if (this.rows [row].cells.Count > column) {
                    returnValue = this.rows [row].cells [column].ToObscuredInt ();
                }
            } else if (this.columns [column].typeString.Equals ("CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat")) {
                if (this.rows [row].cells.Count > column) {
                    returnValue = this.rows [row].cells [column].ToInt64 ();
                }
            } else if (this.columns [column].typeString.Equals ("CodeStage.AntiCheat.ObscuredTypes.ObscuredString")) {
                if (this.rows [row].cells.Count > column) {
                    returnValue = this.rows [row].cells [column].ToInt64 ();
                }
            } else {
                if (this.rows [row].cells.Count > column) {
                    // Types not listed, including Enum: columns, return the raw string.
                    returnValue = this.rows [row].cells [column];
                }
            }
        }
        return returnValue;
    }

    protected override void SetObject (object value, int row, int column)
    {
        // Color is stored as hex and Vector3 through GetString so GetObject can parse them back;
        // those columns need a boxed Color or Vector3, or the unboxing cast throws. Other types
        // store value.ToString().
        if (this.columns.Count > column && this.rows.Count > row) {
            if (this.columns [column].typeString.Equals ("UnityEngine.Object")) {
                if (this.rows [row].objectCells.Count > column) {
                    this.rows [row].objectCells [column] = (UnityEngine.Object)value;
                }
            } else if (this.columns [column].typeString.Equals ("UnityEngine.Color")) {
                if (this.rows [row].cells.Count > column) {
                    this.rows [row].cells [column] = ((Color)value).ToHex ();
                }
            } else if (this.columns [column].typeString.Equals ("UnityEngine.Vector3")) {
                if (this.rows [row].cells.Count > column) {
                    this.rows [row].cells [column] = ((Vector3)value).GetString ();
                }
            } else {
                if (this.rows [row].cells.Count > column) {
                    this.rows [row].cells [column] = value.ToString ();
                }
            }
        }
    }

    protected override void OnEnable ()
    {
        // Unity calls OnEnable when the asset is loaded or enabled, so contents are refreshed from
        // the protocol at that point.
        this.Load ();
    }

    protected override void OnDisable ()
    {
        // Writes contents back to the protocol when Unity disables the asset.
        this.Save ();
    }

    public void Load ()
    {
        if (this.path.isNotEmpty ()) {
            ModelWrapper wrapper = (ModelWrapper)syncProtocol.instance.GetObject (this.path, typeof(ModelWrapper));
            // Copies only the overlap of the two tables cell by cell; e.g. a stored table of 5
            // rows fills only the first 3 of 3 rows here. Columns and their types are not changed.
            for (int r = 0; r < rows.Count && r < wrapper.rows.Count; r++) {
                for (int c = 0; c < this.rows [r].cells.Count && c < wrapper.rows [r].cells.Count; c++) {
                    // Update content here
                    this.rows [r].cells [c] = wrapper.rows [r].cells [c];
                }
            }
            wrapper.TrimContent ();
        }
    }

    public void Save ()
    {
        if (this.path.isNotEmpty ()) {
            // The wrapper holds lists built by Clone from columns and rows, is trimmed, then
            // stored as a ModelWrapper at path; nothing is saved when path is empty.
            ModelWrapper wrapper = new ModelWrapper (this.columns, this.rows);
            wrapper.TrimContent ();
            syncProtocol.instance.SetObject (wrapper, this.path, typeof(ModelWrapper));
        }
    }

    public void OnAfterDeserialize ()
    {
        Debug.Log ("OnAfterDeserialize");
    }

    public void OnBeforeSerialize ()
    {
        Debug.Log ("OnBeforeSerialize");
    }

    /// <summary>
    /// Creates one instance of the type named by className per own row and sets each field named by
    /// a column title, public or not, to that row's raw string cell. Uses this.rows and
    /// this.columns even in shared mode, and yields nothing if the name does not resolve to a type.
    /// </summary>
    public IEnumerator GetEnumerator ()
    {
        var type = this.className.ToType ();
        if (type.isNotNull ()) {
            foreach (var r in this.rows) {
                var model = type.GetNewInstance ();
                for (int i = 0; i < this.columns.Count; i++) {
                    model.SetFieldValue (columns [i].title, r.cells [i], BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                }
                yield return model;
            }
        }
    }

    /// <summary>
    /// Fills a new TC in row order; the foreach casts each yielded object to T, so a className type
    /// that is not a T throws InvalidCastException.
    /// </summary>
    public TC GetCollection<TC, T> ()
        where TC : IList<T>, new()
        where T : class, new()
    {
        TC modelList = new TC ();
        foreach (T model in this) {
            modelList.Add (model as T);
        }
        return modelList;
    }
}
