/*
 * Drives a paged popup that steps through five info pages, then a page of owned superstars for two
 * shows, then a selection page, with Prev and Next buttons moving between them. A row of seven
 * dots tracks the position: indices 0 to 4 are the info pages, 5 the superstars page and 6 the
 * select page. ShowPopup has to run first, because InitInfo builds the dot array and the material
 * copy that ChangeInfo and ChangeDots rely on. infoIndex, dotIndex and _state are shared by all
 * the handlers, and ChangeState reuses infoIndex to highlight the right dot again on returning to
 * the info pages.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;
using UnityEngine;
using BriviTec;

public class PanelPopupBrandEvent : PopUpBase
{
    private enum eBrandState
    {
        INFO,
        SUPERSTARS,
        SELECT,
    }

    private const string PATH_TEXTURE = "03_UI_Assets/Textures/Popup/{0}";

    /// <summary>
    /// INFO_KEYS and INFO_TEXTURES are parallel lists: entry n of each supplies the text and the
    /// image of info page n, so both must keep the same length and order.
    /// </summary>
    private static List<string> INFO_KEYS = new List<string>()
    {
        "k_POP_BRAND_EV_INFO_1",
        "k_POP_BRAND_EV_INFO_2",
        "k_POP_BRAND_EV_INFO_3",
        "k_POP_BRAND_EV_INFO_4",
        "k_POP_BRAND_EV_INFO_5",
    };
    private static List<string> INFO_TEXTURES = new List<string>()
    {
        "BrandInfoChoose",
        "BrandInfoEnd",
        "BrandInfoReq",
        "BrandInfoReward",
        "BrandInfoDaily",
    };

    //Info
    [Header("Info")]
    public GameObject objInfo;
    public UILabel labelInfo;
    public UITexture textureEvent;
    public UIGrid gridButtons;
    public GameObject buttonPrev;
    public GameObject buttonNext;

    //Superstars
    [Header("Superstars")]
    public GameObject objSuperstars;
    public UILabel[] labelSuperstars;
    public GameObject[] objCharacters;

    //Select
    [Header("Select")]
    public GameObject objSelect;

    //Dots
    [Header("Dots")]
    public UIGrid gridDots;
    public GameObject objDotBase;

    /// <summary>
    /// infoIndex and dotIndex start at -1 so that the first ChangeInfo(0) and ChangeDots calls are
    /// not skipped as unchanged, and no earlier dot gets dimmed.
    /// </summary>
    int infoIndex = -1;
    private GameObject[] dotObjects;
    private Material infoMat;
    private int infoMax = 0;
    private int dotMax = 0;
    private int dotIndex = -1;

    /// <summary>
    /// _state starts as INFO, so the ChangeState(INFO) call in ShowPopup returns at its first check
    /// and leaves objInfo as it is.
    /// </summary>
    private eBrandState _state = eBrandState.INFO;
    public void ShowPopup()
    {
        InitInfo();
        ChangeInfo(0);
        InitSuperstars();

        ChangeState(eBrandState.INFO);
    }

    private void ChangeState(eBrandState newState)
    {
        // Returning early keeps the same panel from being hidden and shown again, and keeps the
        // dots from being re-tweened.
        if (_state == newState)
        { return; }

        // The outgoing panel is hidden before the incoming one is shown, so only one of the three
        // panels is active after each change.
        switch(_state)
        {
            case eBrandState.INFO:objInfo.SetActive(false);break;
            case eBrandState.SUPERSTARS:objSuperstars.SetActive(false);break;
            case eBrandState.SELECT:objSelect.SetActive(false); break;
        }
        switch(newState)
        {
            case eBrandState.INFO:
                {
                    objInfo.SetActive(true);
                    // Highlights the dot of the info page last viewed again, for example dot 4
                    // when coming back from the superstars page.
                    ChangeDots(infoIndex);
                    break;
                }
            case eBrandState.SUPERSTARS:
                {
                    objSuperstars.SetActive(true);
                    ChangeDots(infoMax);

                    // Next may have been hidden on the select page, so it is brought back here to
                    // allow moving forward again.
                    if (!buttonNext.activeSelf)
                    {
                        buttonNext.SetActive(true);
                    }
                    break;
                }
            case eBrandState.SELECT:
                {
                    objSelect.SetActive(true);
                    ChangeDots(infoMax + 1);


                    // Select is the last page, and OnButton_Next has no case for it, so Next is
                    // hidden.
                    if (buttonNext.activeSelf)
                    {
                        buttonNext.SetActive(false);
                    }
                    break;
                }
        }

        _state = newState;
    }

    #region Info
    private void InitInfo()
    {
        // Two dots are added beyond the info pages: with five keys this gives 7, so infoMax is 5
        // (the superstars dot) and dotMax is 7.
        int infoLength = INFO_KEYS.Count + 2;
        dotObjects = new GameObject[infoLength];
        // The prefab itself serves as dot 0, and the clones are faded to 0.25 alpha so that only
        // the current dot shows at full strength.
        dotObjects[0] = objDotBase;
        for (int e = 1; e < infoLength; e++)
        {
            dotObjects[e] = NGUITools.AddChild(gridDots.gameObject, objDotBase);
            TweenAlpha.Begin(dotObjects[e], 0f, 0.25f, 0f);
        }
        
        infoMax = infoLength - 2;
        dotMax = infoLength;
        // A copy of the material is assigned so that setting _MainTex for each page changes only
        // this texture and not others that use the original material.
        infoMat = new Material(textureEvent.material);
        textureEvent.material = infoMat;
    }

    private void ChangeInfo(int newIndex)
    {
        if (infoIndex == newIndex)
        { return; }

        ChangeDots(newIndex);
        // Indices at or past infoMax have no texture or key, so for them only the dots and buttons
        // are updated.
        if (newIndex < infoMax)
        {
            textureEvent.mainTexture = Resources.Load<Texture>( string.Format( PATH_TEXTURE, INFO_TEXTURES[newIndex] ) );
            infoMat.SetTexture("_MainTex", textureEvent.mainTexture);
            labelInfo.text = ScriptLocalization.Get(INFO_KEYS[newIndex]);
        }

        if (newIndex <= 0 && buttonPrev.activeSelf)
        {
            buttonPrev.SetActive(false);
        }
        else if (newIndex > 0 && !buttonPrev.activeSelf)
        {
            buttonPrev.SetActive(true);
        }

        // Next is hidden from infoMax onward and shown again for any index below INFO_KEYS.Count,
        // which equals infoMax here.
        if (newIndex >= infoMax && buttonNext.activeSelf)
        {
            buttonNext.SetActive(false);
        }
        else if (newIndex < INFO_KEYS.Count && !buttonNext.activeSelf)
        {
            buttonNext.SetActive(true);
        }

        infoIndex = newIndex;
    }
    #endregion

    #region Superstars
    private void InitSuperstars()
    {
        var objItem = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemObject");
        // Slot 0 of objCharacters and labelSuperstars is filled from the RAW roster and slot 1
        // from the SMACKDOWN roster.
        LoadSuperstars(0, objItem, GameManager.Instance.MyPlayerData.GetOwnedCharOfShow(eShowType.RAW));
        LoadSuperstars(1, objItem, GameManager.Instance.MyPlayerData.GetOwnedCharOfShow(eShowType.SMACKDOWN));
    }

    private void LoadSuperstars(int index, GameObject baseObj, List<COwnedCharacter> characters)
    {
        if (characters != null && characters.Count > 0)
        {
            // Find returns null when every owned character of this show is a free agent, and then
            // no icon is added.
            var chars = characters.Find(x => !x.Character.m_ShowList.Contains(eShowType.FREE_AGENTS));
            if (chars != null)
            {
                PanelMenuItemObject item = NGUITools.AddChild(objCharacters[index], baseObj).GetComponent<PanelMenuItemObject>();
                item.EnableItem(new ItemInfo(eItemCategory.CHARACTERS, (int)chars.CharacterName, (int)chars.CharacterRarity, 0, 0));
            }
            // The count covers the whole list, free agents included, and not only the character
            // that was found.
            labelSuperstars[index].text = string.Format(ScriptLocalization.Get("k_POP_BRAND_EV_OWNED"), characters.Count);
        }
        else
        {
            labelSuperstars[index].text = string.Format(ScriptLocalization.Get("k_POP_BRAND_EV_OWNED"), 0);
        }
    }
    #endregion

    #region Dots
    private void MoveDots(float offset)
    {
        // Only x is replaced; the grid keeps its y and z position.
        var tPos = gridDots.transform.localPosition;
        tPos.x = offset;
        gridDots.transform.localPosition = tPos;
    }

    private void ChangeDots(int newIndex)
    {
        // The bounds check skips the dimming step on the first call, when dotIndex is still -1.
        if (dotIndex > -1 && dotIndex < dotMax)
        {
            TweenAlpha.Begin(dotObjects[dotIndex], 0f, 0.25f, 0f);
            TweenScale.Begin(dotObjects[dotIndex], 0f, Vector3.one);
        }

        if (newIndex > -1 && newIndex < dotMax)
        {
            TweenAlpha.Begin(dotObjects[newIndex], 0f, 1f, 0f);
            TweenScale.Begin(dotObjects[newIndex], 0f, Vector3.one*1.25f);
        }

        // The grid shifts only when the index crosses between the info dots (below infoMax) and
        // the superstars or select dots: going from 4 to 5 moves it to x 0, and going from 5 back
        // to 4 moves it to -164.
        if (newIndex < infoMax && dotIndex >= infoMax)
        {
            MoveDots(-164f);
        }
        else if (newIndex >= infoMax && dotIndex < infoMax)
        {
            MoveDots(0f);
        }

        dotIndex = newIndex;
    }
    #endregion

    private void OnButton_Prev()
    {
        switch (_state)
        {
            case eBrandState.INFO:
                {
                    // On page 0, Prev does nothing.
                    if (infoIndex > 0)
                    {
                        ChangeInfo(infoIndex - 1);
                    }
                    break;
                }
            case eBrandState.SUPERSTARS:
                {
                    ChangeState(eBrandState.INFO);
                    break;
                }
            case eBrandState.SELECT:
                {
                    ChangeState(eBrandState.SUPERSTARS);
                    break;
                }
        }
    }

    private void OnButton_Next()
    {
        switch (_state)
        {
            case eBrandState.INFO:
                {
                    // From the last info page (4, since infoMax is 5), Next switches to the
                    // superstars state instead of opening another page.
                    if (infoIndex + 1 < infoMax)
                    {
                        ChangeInfo(infoIndex + 1);
                    }
                    else
                    {
                        ChangeState(eBrandState.SUPERSTARS);
                    }
                    break;
                }
            case eBrandState.SUPERSTARS:
                {
                    ChangeState(eBrandState.SELECT);
                    break;
                }
        }
    }
}
