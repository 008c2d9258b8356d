/*
 * Abstract ScriptableObject base for tables whose cells are read and written by row and column
 * index or column name, through the protected GetObject and SetObject; OnEnable and OnDisable are
 * empty hooks for subclasses.
 */
using UnityEngine;

public abstract class Container : ScriptableObject
{
    #region Properties
    public abstract int Count { get; }
    public abstract bool Any { get; }
    public abstract object this[int row, int column] { get; set; }
    public abstract object this[int row, string columnName] { get; set; }
    #endregion

    #region Methods
    protected abstract object GetObject(int row, int column);
    protected abstract void SetObject (object value, int row, int column);
    protected virtual void OnEnable () {}
    protected virtual void OnDisable () {}
    #endregion
}
