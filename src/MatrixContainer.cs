/*
 * Stores a named grid of values in which every cell shares one type, given as a type-name string.
 * Row and column names live in two string lists. cells holds one Row per row name, in the same
 * order, and each Row has string cells plus parallel objectCells and referenceIndex lists. Reads
 * convert the stored string by the matrix type, while writes store text, or the object itself for
 * UnityEngine.Object. Rows and columns can be copied by name from another matrix, and the asset is
 * loaded from and saved to a JSON text file named after it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.IO;
using System.Extension;
using ZalreLia;

public class MatrixContainer : Container
{
    #region Serialized Field
    /// <summary>
    /// GetObject converts every cell by this name, and "UnityEngine.Object" switches both accessors
    /// to objectCells instead of the string cells.
    /// </summary>
    public string type;

    public string title;

    public List<string> columns;

    public List<string> rows;

    public List<Row> cells;
    #endregion

    #region Properties
    public override int Count {
        get {
            // Number of grid positions whether filled or not; e.g. 3 columns by 4 rows gives 12.
            return this.columns.Count * this.rows.Count;
        }
    }

    public override bool Any {
        get {
            // True once any row exists, even when there are no columns.
            return this.cells.Any ();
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
    /// Both names are matched exactly; e.g. with rows [a,b] and columns [x,y], ["b","y"] reaches
    /// cells[1].cells[1]. An unknown name gives -1, so get returns null and set does nothing.
    /// </summary>
    public object this [string rowName, string columnName] {
        get {
            int row = rows.IndexOf (rowName);
            int column = this.columns.IndexOf (columnName);
            return this.GetObject (row, column);
        }
        set {
            int row = this.rows.IndexOf (rowName);
            int column = this.columns.IndexOf (columnName);    
            SetObject (value, row, column);
        }
    }

    // Not In Use

    public override object this [int row, string columnName] {
        get {
            throw new NotSupportedException ();
        }

        set {
            throw new NotSupportedException ();
        }
    }
    #endregion

    #region Methods
    protected override object GetObject (int row, int column)
    {
        object returnValue = null;
        // Indices are checked against both name lists and then against the row's own list, so -1
        // or out-of-range input returns null instead of throwing.
        if (column > -1 && row > -1 && this.columns.Count > column && this.rows.Count > row) {
            if (this.type.Equals ("UnityEngine.Object")) {
                if (this.cells [row].objectCells.Count > column) {
                    returnValue = this.cells [row].objectCells [column];
                }
            } else if (this.type.Equals ("UnityEngine.Color")) {
                if (this.cells [row].cells.Count > column) {
                    returnValue = this.cells [row].cells [column].ToColor ();
                }
            } else if (this.type.Equals ("UnityEngine.Vector3")) {
                if (this.cells [row].cells.Count > column) {
                    returnValue = this.cells [row].cells [column].ToVector ();
                }
            } else if (this.type.Equals ("System.Boolean")) {
                if (this.cells [row].cells.Count > column) {
                    returnValue = this.cells [row].cells [column].ToBool ();
                }
            } else {
                if (this.cells [row].cells.Count > column) {
                    // Any type not listed returns the raw stored string.
                    returnValue = this.cells [row].cells [column];
                }
            }
        }
        return returnValue;
    }

    protected override void SetObject (object value, int row, int column)
    {
        // Same bounds checks as GetObject; value must not be null on the string path, since
        // ToString is called on it.
        if (column > -1 && row > -1 && this.columns.Count > column && this.rows.Count > row) {
            if (this.type.Equals ("UnityEngine.Object")) {
                if (this.cells [row].objectCells.Count > column) {
                    this.cells [row].objectCells [column] = (UnityEngine.Object)value;
                }
            } else {
                if (this.cells [row].cells.Count > column) {
                    this.cells [row].cells [column] = value.ToString ();
                }
            }
        }
    }
    #endregion

    #region Row Actions
    /// <summary>
    /// Copies the named row from source, matching columns by title; columns that source lacks keep
    /// whatever the new Row holds. Nothing is added when source has no such row, and duplicate
    /// titles are not checked, so IndexOf later finds only the first.
    /// </summary>
    public void AddRow (string title, MatrixContainer source)
    {
        int srcRow = source.rows.IndexOf (title);
        if (srcRow > -1) {
            Row r = new Row (this.columns.Count);
            for (int c = 0; c < r.cells.Count; c++) {
                string column = this.columns [c];
                int srcCol = source.columns.IndexOf (column);
                if (srcCol > -1) {
                    r.cells [c] = source.cells [srcRow].cells [srcCol];
                }
            }
            this.rows.Add (title);
            this.cells.Add (r);
        }
    }

    /// <summary>
    /// Copies source rows in source order; a null predicate takes all of them.
    /// </summary>
    public void AddRows (MatrixContainer source, Func<string, bool> predicate = null)
    {
        source.rows.ForEach (row => {
            bool condition = predicate.isNull () || predicate.Invoke (row);
            if (condition) {
                this.AddRow (row, source);
            }
        });
    }

    /// <summary>
    /// Fills the new row left to right from arr; extra values are dropped and missing ones keep the
    /// Row defaults. The title and the Row are appended together so rows and cells stay
    /// index-aligned.
    /// </summary>
    public void AddRow (string title, params string[] arr)
    {
        Row r = new Row (this.columns.Count);
        for (int i = 0; i < r.cells.Count && i < arr.Length; i++) {
            r.cells [i] = arr [i];
        }
        this.rows.Add (title);
        this.cells.Add (r);
    }

    public string[] GetRow (string title)
    {
        // An unknown title yields an empty array, not null.
        string[] returnValue = new string[0];
        int index = this.rows.IndexOf (title);
        if (index > -1) {
            returnValue = this.cells [index].cells.ToArray ();
        }
        return returnValue;
    }

    public void DeleteRow (string title)
    {
        int row = this.rows.IndexOf (title);
        if (row > -1) {
            // Both lists lose the same index so rows and cells stay aligned.
            this.cells.RemoveAt (row);
            this.rows.RemoveAt (row);
        }
    }
    #endregion

    #region Column Actions
    /// <summary>
    /// Each row gets the value of the same-named source row, or "0" when source lacks that row;
    /// objectCells and referenceIndex get null and 0 so all three per-row lists grow together.
    /// Nothing happens if source has no such column.
    /// </summary>
    public void AddColumn (string title, MatrixContainer source)
    {
        int srcCol = source.columns.IndexOf (title);
        if (srcCol > -1) {
            for (int r = 0; r < this.cells.Count; r++) {
                string cell = "0";
                string row = this.rows [r];
                int srcRow = source.rows.IndexOf (row);
                if (srcRow > -1) {
                    cell = source.cells [srcRow].cells [srcCol];
                }
                this.cells [r].cells.Add (cell);
                this.cells [r].objectCells.Add (null);
                this.cells [r].referenceIndex.Add (0);
            }
            this.columns.Add (title);
        }
    }

    public void AddColumns (MatrixContainer source, Func<string, bool> predicate = null)
    {
        source.columns.ForEach (col => {
            bool condition = predicate.isNull () || predicate.Invoke (col);
            if (condition) {
                this.AddColumn (col, source);
            }
        });
    }

    public void AddColumn (string title, params string[] arr)
    {
        for (int r = 0; r < this.cells.Count; r++) {
            // Row r takes arr[r]; e.g. three rows with arr {"5"} become "5", "0", "0".
            this.cells [r].cells.Add (r < arr.Length ? arr [r] : "0");
            this.cells [r].objectCells.Add (null);
            this.cells [r].referenceIndex.Add (0);
        }
        this.columns.Add (title);
    }

    /// <summary>
    /// Reads the column down all rows in order; an unknown title gives an empty array.
    /// </summary>
    public string[] GetColumn (string title)
    {
        List<string> returnValue = new List<string> ();
        int index = this.columns.IndexOf (title);
        if (index > -1) {
            for (int r = 0; r < this.cells.Count; r++) {
                returnValue.Add (this.cells [r].cells [index]);
            }
        }
        return returnValue.ToArray ();
    }

    public void DeleteColumn (string title)
    {
        int col = this.columns.IndexOf (title);
        if (col > -1) {
            for (int r = 0; r < this.cells.Count; r++) {
                // All three per-row lists lose the same index where they hold it, keeping them in step with columns.
                this.cells [r].cells.RemoveAt (col);
                if (this.cells [r].objectCells.Count > col) {
                    this.cells [r].objectCells.RemoveAt (col);
                }
                if (this.cells [r].referenceIndex.Count > col) {
                    this.cells [r].referenceIndex.RemoveAt (col);
                }
            }
            this.columns.RemoveAt (col);
        }
    }
    #endregion

    public void Clear ()
    {
        // Names and cells are cleared together, leaving an empty 0 by 0 matrix.
        this.rows.Clear ();
        this.columns.Clear ();
        this.cells.Clear ();
    }

    /// <summary>
    /// Pads each row's objectCells with nulls up to its string cell count, which Save leaves empty;
    /// referenceIndex is not refilled here.
    /// </summary>
    public void ExtendUnityObjectReference ()
    {
        this.cells.ForEach (c => {
            while (c.objectCells.Count < c.cells.Count) {
                c.objectCells.Add (null);
            }
        });
    }

    [ContextMenu("Load")]
    public void Load ()
    {
        // The path is built from the asset name; an empty result leaves the asset unchanged,
        // otherwise its serialized fields are overwritten from the JSON.
        string filePath = "AI_Configs/Weighted_Matrices/" + this.name + ".txt";
        string json = PluginsManager.GetFileData (filePath);
        if (json.isNotEmpty ()) {
            JsonUtility.FromJsonOverwrite (json, this);
        }
    }

    [ContextMenu("Save")]
    public void Save ()
    {
        // Clearing these first means only names, type and string cells are written, and the
        // in-memory lists stay empty afterwards until ExtendUnityObjectReference pads objectCells
        // again.
        foreach (Row r in this.cells) {
            r.objectCells.Clear ();
            r.referenceIndex.Clear ();
        }
        var json = JsonUtility.ToJson (this);
        File.WriteAllText (Application.dataPath + "/Resources/SeldeTroData/game_variable_api_files/cdn_files/" + "AI_Configs/Weighted_Matrices/" + this.name + ".txt", json);
        // Refreshes the asset at the project path mapped from the same relative file path, so the
        // editor sees the new text.
        Utility.RefreshAssetOnSave (Utility.GetProjectPathFromCDNPath ("AI_Configs/Weighted_Matrices/" + this.name + ".txt"));
    }
}
