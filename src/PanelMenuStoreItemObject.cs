/*
 * Store entry for a single item. LoadQuantity writes the amount label, with the pre-bonus amount
 * struck through when a bonus applies, and shows a currency icon for amounts above one. LoadIcon
 * picks one of four visuals by item category and turns on only that container: a character logo
 * with stars, a currency texture from Resources, a store sprite, or a default sprite with an
 * optional overlay. OnDestroy unloads both textures.
 */
using UnityEngine;

public class PanelMenuStoreItemObject : PanelMenuStoreItem
{
    /// <summary>
    /// Non-currency amounts get an "x" prefix, as in "x5"; currency amounts are shown bare, as in
    /// "500".
    /// </summary>
    private const string QUANTITY_DEFAULT = "x{0}";
    private const string QUANTITY_CURRENCY = "{0}";

    [Header("Item Object")]
    public UITable tableQuantity;
    public UISprite spriteQuantity;
    public GameObject objQuantityDiscount;
    public UILabel labelQuantityDiscount;
    public UISprite spriteQuantityDiscountSlash;
    public UILabel labelQuantity;

    public GameObject objTexture;
    public UITexture textureIcon;
    public GameObject objSpriteMain;
    public UISprite spriteIconMain;
    public UISprite spriteIconMainOverlay;
    public GameObject objSpriteStore;
    public UISprite spriteIconStore;
    public GameObject objCharacter;
    public UITexture textureCharacter;
    public UIGrid gridStars;
    public UISprite[] spriteStars;
    public GameObject objHero;
    public UISprite spriteHero;


    // Extensions
    protected override void LoadQuantity()
    {
        // Bonus
        if (_discountQuantity)
        {
            // The main label shows the amount including the bonus, and the struck label shows the
            // base amount; Quantity 100 with a bonus of 20 shows 120 over a struck 100.
            int tmpPrice = _item.m_StoreItemRef.Quantity + _item.m_QtyBonus;
            labelQuantity.text = string.Format((_item.ItemCat == eItemCategory.CURRENCY) ? QUANTITY_CURRENCY : QUANTITY_DEFAULT, tmpPrice);
            labelQuantityDiscount.text = string.Format((_item.ItemCat == eItemCategory.CURRENCY) ? QUANTITY_CURRENCY : QUANTITY_DEFAULT, tmpPrice - _item.m_QtyBonus);
            objQuantityDiscount.SetActive(true);
            // Slash width is the printed label width, at least 24, plus 32, rounded up; a 40-pixel
            // label gives 72.
            spriteQuantityDiscountSlash.width = Mathf.CeilToInt(Mathf.Max(labelQuantityDiscount.printedSize.x, 24f) + 32f);
        }
        else
        {
            // Without a bonus, a quantity of 1 shows no amount text.
            labelQuantity.text = _item.m_StoreItemRef.Quantity > 1 ? string.Format((_item.ItemCat == eItemCategory.CURRENCY) ? QUANTITY_CURRENCY : QUANTITY_DEFAULT, _item.m_StoreItemRef.Quantity) : string.Empty;
            objQuantityDiscount.SetActive(false);
        }

        // Amount
        if (_item.m_StoreItemRef.Quantity > 1)
        {
            // The icon and the table relayout happen only for amounts above one; otherwise the
            // quantity sprite is hidden.
            string names = GetQuantityIcon(_item.ItemCat, _item.SubType1);
            if (!string.IsNullOrEmpty(names))
            {
                spriteQuantity.spriteName = names;
                spriteQuantity.MakePixelPerfect();
                spriteQuantity.cachedGameObject.SetActive(true);
            }
            else spriteQuantity.cachedGameObject.SetActive(false);

            tableQuantity.enabled = true;
            tableQuantity.Reposition();
        }
        else spriteQuantity.cachedGameObject.SetActive(false);
    }

    protected override void LoadIcon()
    {
        string path = _item.m_Icon;

        bool isDefault = false;
        bool isStore = false;
        bool isCharacter = false;
        bool isTexture = false;
        switch (_item.ItemCat)
        {
            case eItemCategory.CHARACTERS:
                CharacterDetails characterDetails = 
                    GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter((eCharacterNames)_item.SubType1, (eRarity)_item.SubType2, false);
                Utility.TextureRemove(textureCharacter);
                textureCharacter.mainTexture = characterDetails.GetCharacterLogoTexture();
                textureCharacter.MakePixelPerfect();

                int stars = characterDetails.GetCharacterStars();
                // A negative star count shows the hero badge instead of stars; otherwise the first
                // "stars" star sprites are shown.
                if (stars >= 0)
                {
                    gridStars.gameObject.SetActive(true);
                    objHero.SetActive(false);
                    for (int i = 0; i < spriteStars.Length; i++)
                    {
                        spriteStars[i].cachedGameObject.SetActive(i < stars);
                    }
                    gridStars.Reposition();
                }
                else
                {
                    gridStars.gameObject.SetActive(false);
                    objHero.SetActive(true);
                }

                // Starting from y 24, a discounted price adds 48 and a custom tag on top adds
                // another 24, giving 96. A custom tag alone adds 48, giving 72.
                Vector3 objPos = new Vector3(0f, 24f);
                if (_discountPrice) {
                    objPos.y += 48f;
                    if (!string.IsNullOrEmpty(_item.m_CustomTag))
                    {
                        objPos.y += 24f;
                    }
                }
                else if(!string.IsNullOrEmpty(_item.m_CustomTag))
                {
                    objPos.y += 48f;
                }
                
                objCharacter.transform.localPosition = objPos;
                isCharacter = true;
                break;
            case eItemCategory.CURRENCY:
                Utility.TextureRemove(textureIcon);
                // The currency texture is loaded from Resources by m_Icon, with no fallback.
                textureIcon.mainTexture = Resources.Load<Texture>("03_UI_Assets/Textures/Store/" + path);
                isTexture = true;
                break;
            case eItemCategory.HEAL_REVIVE_KIT:
            case eItemCategory.BOOSTS:
            case eItemCategory.GACHA:
            case eItemCategory.GACHA_SHARDS:
            case eItemCategory.ENERGY_REFILLS:
            case eItemCategory.ITEM_BUNDLE:
            case eItemCategory.ALLIANCE_HEAL_REVIVE_KIT:
                // These categories use m_Icon as the sprite name, or the icon computed from
                // category and subtypes when m_Icon is empty.
                spriteIconStore.spriteName = string.IsNullOrEmpty(path) ? PanelMenuItemObject.GetIcon(_item.ItemCat, _item.SubType1, _item.SubType2) : path;
                spriteIconStore.MakePixelPerfect();
                isStore = true;
                break;
            default:
                // Every other category uses the main sprite, tinted by GetIconColor, plus an
                // overlay that is shown only when GetIconOverlay returns a name.
                spriteIconMain.spriteName = string.IsNullOrEmpty(path) ? PanelMenuItemObject.GetIcon(_item.ItemCat, _item.SubType1, _item.SubType2) : path;
                spriteIconMain.color = PanelMenuItemObject.GetIconColor(_item.ItemCat, _item.SubType1, _item.SubType2);
                spriteIconMain.MakePixelPerfect();

                string tmpPathOverlay = PanelMenuItemObject.GetIconOverlay(_item.ItemCat, _item.SubType1, _item.SubType2);
                if (!string.IsNullOrEmpty(tmpPathOverlay))
                {
                    spriteIconMainOverlay.enabled = true;
                    spriteIconMainOverlay.spriteName = tmpPathOverlay;
                    spriteIconMainOverlay.MakePixelPerfect();
                }
                else spriteIconMainOverlay.enabled = false;

                isDefault = true;
                break;
        }

        // Exactly one of the four flags is set by the switch, so exactly one visual container
        // stays active.
        objSpriteMain.SetActive(isDefault);
        objSpriteStore.SetActive(isStore);
        objTexture.SetActive(isTexture);
        objCharacter.SetActive(isCharacter);
    }

    /// <summary>
    /// Only currency items get a quantity icon; the empty string returned for others hides the
    /// sprite.
    /// </summary>
    private static string GetQuantityIcon(eItemCategory item, int subType)
    {
        switch (item)
        {
            case eItemCategory.CURRENCY:
                return PanelMenuItemObject.GetCurrencyIcon((NorneRex.eCurrency)subType, true);
        }

        return string.Empty;
    }

    private void OnDestroy()
    {
        // Both textures are passed to Resources.UnloadAsset when the entry is destroyed.
        if (textureIcon != null)
        {
            Resources.UnloadAsset(textureIcon.mainTexture);
            textureIcon = null;
        }

        if (textureCharacter != null)
        {
            Resources.UnloadAsset(textureCharacter.mainTexture);
            textureCharacter = null;
        }
    }
}
