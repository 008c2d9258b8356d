/*
 * Reward item created with the sponsored-event category. InitItem builds its key from the category
 * and the ID, both lowercased and joined by a dot, so category X and ID Y give "x.y".
 */
using UnityEngine;
using System;

[Serializable()]
public class EllaRexRwdItem : ItemBase
{
    #region Public Members
    public eEllaRexRwdID m_eItemID;
    public string m_Icon = string.Empty;
    public string m_RwdText = string.Empty;
    #endregion

    #region Constructor
    /// <summary>
    /// Initializes the {ItemBase} object with custom {eItemCategory}
    /// </summary>
    public EllaRexRwdItem() : base(eItemCategory.SPONSORED_EV_ITEM) { }

    public override void InitItem()
    {
        m_ItemKey = m_ItemCategory.ToString().ToLower()+"."+ m_eItemID.ToString().ToLower();
    }
    #endregion
}
