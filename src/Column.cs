/*
 * Describes one table column by title, type name and primary flag; the first three fields are
 * written as XML attributes.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using System.Extension;
                           
[System.Serializable]
public class Column : System.ICloneable
{
    [XmlAttribute]
    public string title;

    [XmlAttribute]
    public string typeString;

    [XmlAttribute]
    public bool primary;
        
    [XmlIgnore]
    public AdditionType additionType;
    
    /// <summary>
    /// Filled on the first read of type and kept after that, so a later change to typeString is not
    /// seen by type.
    /// </summary>
    private Type _type = null;

    public Column ()
    {
        title = string.Empty;
        typeString = string.Empty;
		primary = false;
    }

    public Column (string title, string typeString, bool primary = false)
    {
        this.title = title;
        this.typeString = typeString;
		this.primary = primary;
    }

    /// <summary>
    /// Copies three fields only; additionType and the cached type keep their defaults, whereas
    /// Clone copies every field.
    /// </summary>
    public Column (Column column)
    {

        this.title = column.title;
        this.typeString = column.typeString;
		this.primary = column.primary;
    }

    public Type type {
        get {
            return _type = _type ?? TypeExtension.GetType (typeString);
        }
    }

	public object Clone()
	{
		return this.MemberwiseClone();
	}
}
