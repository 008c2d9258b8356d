/*
 * Moves ModelContainer tables to and from a plain serializable form. A ModelWrapper holds cloned
 * columns and rows. In that form a column title can carry a suffix after ':', either
 * ":Enum.<type>" for enum columns, whose cells then hold member names, or ":Ref" for object
 * columns, whose cells hold a readable link. ReplaceWithEnumNames and ReplaceWithLinkNames produce
 * that form from typed cells, while Refine and RefineColumnsType turn it back into column types
 * and enum indices inside a container.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Extension;

static class ExtensionsClone
{
    /// <summary>
    /// Builds a new list from each item's own Clone; for Column that is a memberwise copy.
    /// </summary>
    public static IList<T> Clone<T>(this IList<T> listToClone) where T: System.ICloneable
    {
        return listToClone.Select(item => (T)item.Clone()).ToList();
    }
}

[System.Serializable]
public class ModelWrapper {
    public List<Column> columns;
    public List<Row> rows;
    public string path;

    public ModelWrapper () {
    }

    /// <summary>
    /// New lists are made here, so adding to or removing from the wrapper's lists leaves the
    /// container's lists as they are.
    /// </summary>
    public ModelWrapper (List<Column> columns, List<Row> rows) {
        this.columns = columns.Clone() as List<Column>;
        this.rows = rows.Clone() as List<Row>;
    }

    /// <summary>
    /// Replaces each row's objectCells and referenceIndex with fresh lists holding null and 0, one
    /// per string cell, dropping any earlier content.
    /// </summary>
    public void ExtendUnityObjectReference () {
        this.rows.ForEach(r => {
            r.objectCells = new List<UnityEngine.Object>(r.cells.Count);
            r.referenceIndex = new List<int>(r.cells.Count);
            r.cells.ForEach(c => {
                r.objectCells.Add(null);
                r.referenceIndex.Add(0);
            });
        });
    }

    /// <summary>
    /// Merges this wrapper into container column by column and returns the full titles of link
    /// columns. The part of a title before ':' names the target column. If the container lacks that
    /// column, one is added with typeString "Enum:&lt;name after the dot&gt;" for an Enum suffix or
    /// UnityEngine.Object for any other suffix, and every container row is padded with "0", null
    /// and 0.
    /// </summary>
    public List<string> Refine (ModelContainer container) {
        List<string> linkedColumns = new List<string>();
        for (int c = 0; c < columns.Count; c++) {
            string[] compline = columns [c].title.GetComponents (':');
            string col = compline [0];
            if (!container.columnsName.Contains (col)) {
                Column column = new Column (columns [c]);
                column.title = col;
                if (compline.Length > 1) {
                    if (compline [1].StartsWith ("Enum")) {
                        string[] enumline = compline [1].GetComponents ('.');
                        column.typeString = "Enum:"+enumline[1];
                    } else {
                        column.typeString = "UnityEngine.Object";
                    }
                }
                column.additionType = AdditionType.attribute;
                container.columns.Add (column);
                container.rows.ForEach (r => {
                    r.cells.Add ("0");
                    r.objectCells.Add (null);
                    r.referenceIndex.Add (0);
                });
            }
            if (compline.Length > 1 && !compline[1].StartsWith("Enum")) {
                linkedColumns.Add (columns [c].title);
            }
            // A column that already existed keeps its own typeString, so conversion follows the
            // container rather than the suffix.
            int colIndex = container.columnsName.IndexOf (col);
            string localType = container.columns[colIndex].typeString;
            for (int r = 0; r < rows.Count; r++) {
                // One container row is appended when needed, so wrapper row r always lands in
                // container row r.
                if ((container.rows.Count - 1) < r) {
                    Row row = new Row (container.columns.Count);
                    container.rows.Add (row);
                }
                string cell = rows [r].cells [c];
                if(localType.StartsWith("Enum")){
                    string[] compLine = localType.GetComponents(':');
                    if(compLine.Length > 1){
                        System.Type type = TypeExtension.GetType(compLine[1]);
                        string[] enumNames = System.Enum.GetNames(type);
                        // An enum cell becomes its position in GetNames as a string; e.g. a name
                        // at position 2 becomes "2", and a name not found becomes "-1".
                        cell = enumNames.ToList().IndexOf(cell).ToString();
                    }
                }
                container.rows[r].cells[colIndex] = cell;
            }
        }
        return linkedColumns;
    }

    /// <summary>
    /// Lists container column titles that still carry a ':' suffix, unchanged.
    /// </summary>
    public List<string> GetListColumns (ModelContainer container) {
        List<string> linkedColumns = new List<string> ();
        container.columns.ForEach (c => {
            string[] compline = c.title.GetComponents (':');
            if (compline.Length > 1) {
                linkedColumns.Add (c.title);
            }
        });
        return linkedColumns;
    }

    /// <summary>
    /// Applies the same title and type conversion as Refine, but in place to columns already in
    /// container; colIndex counts along with ForEach so that column's enum cells are turned from
    /// names into GetNames positions.
    /// </summary>
    public void RefineColumnsType (ModelContainer container) {
        int colIndex = 0;
        container.columns.ForEach (c => {
            string[] compline = c.title.GetComponents (':');
            if (compline.Length > 1) {
                c.title = compline [0];

                if (compline [1].StartsWith("Enum")) {
                    string[] enumline = compline [1].GetComponents ('.');
                    c.typeString = "Enum:"+enumline[1];

                    System.Type type = TypeExtension.GetType(enumline[1]);
                    List<string> enumNames = new List<string>(System.Enum.GetNames(type));
                    foreach(Row row in container.rows){
                        row.cells[colIndex] = enumNames.IndexOf(row.cells[colIndex]).ToString();
                    }
                } else {
                    c.typeString = "UnityEngine.Object";
                }
            }
            colIndex++;
        });
    }
    
    /// <summary>
    /// Reverses the enum handling above: appends ":Enum.&lt;type&gt;" to each Enum column title and
    /// turns each stored number into the member name for that value; a number with no member gives
    /// null from Enum.GetName.
    /// </summary>
    public void ReplaceWithEnumNames(){
        for(int c=0; c<columns.Count; c++){
            if(columns[c].typeString.StartsWith("Enum")){
                string[] enumline = columns [c].typeString.GetComponents (':');
                System.Type type = TypeExtension.GetType(enumline[1]);
                columns[c].title = columns[c].title+":Enum."+enumline[1];
                foreach(Row row in rows){
                    row.cells[c] = System.Enum.GetName(type, row.cells[c].ToInt());
                }
            }
        }
    }

    /// <summary>
    /// For each UnityEngine.Object column, rewrites cells whose objectCells entry is a
    /// ModelContainer into "&lt;value&gt;:&lt;container name&gt;.&lt;column title&gt;", then
    /// appends ":Ref" to the title. Cells with no object are left as they are.
    /// </summary>
    public void ReplaceWithLinkNames(){
        for(int c=0; c<columns.Count; c++){
            if(columns[c].typeString.Equals("UnityEngine.Object")){
                foreach(Row row in this.rows){
                    ModelContainer container = (ModelContainer)row.objectCells[c];
                    string referenceName = container.isNotNull()?container.name:"Ref";
                    string column = string.Empty;
                    if(container.isNotNull()){
                        // The linked column is the primary one, else the first System.String
                        // column, else the first column.
                        Column refColumn = container.columns.FirstOrDefault(lc=>lc.primary);
                        refColumn = refColumn ?? container.columns.FirstOrDefault(lc=>lc.typeString.Equals("System.String"));
                        refColumn = refColumn ?? container.columns.FirstOrDefault();
                        column = refColumn.isNotNull()?"."+refColumn.title:string.Empty;
                        int refColumnIndex = container.columns.IndexOf(refColumn);
                        if(refColumn.isNotNull())
                        {
                            // referenceIndex picks the row inside the linked container; e.g. index
                            // 3 with primary column Id holding "sword" in a container named Items
                            // gives "sword:Items.Id".
                            int ri = row.referenceIndex[c];
                            row.cells[c] = container.rows[ri].cells[refColumnIndex]+":"+referenceName+column;
                        }
                    }
                }
                this.columns[c].title = this.columns[c].title+":Ref";
            }
        }
    }

    /// <summary>
    /// Passes the column count to Trim for each row's three lists; ModelContainer.Save calls this
    /// on its wrapper before writing.
    /// </summary>
    public void TrimContent () {
        foreach (Row r in this.rows) {
            r.cells.Trim (this.columns.Count);
            r.objectCells.Trim (this.columns.Count);
            r.referenceIndex.Trim (this.columns.Count);
        }
    }
}
