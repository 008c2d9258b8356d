/*
 * Base card for one entry in the story-mode strip: it sits at a horizontal offset, shows either
 * the endless card or the greyed unavailable card, and reports a tap as a mode selection. The
 * owning panel calls InitMode once, EnableMode to place and dress the card, ShiftMode to slide it
 * and DisableMode to hide it for reuse. InitMode and DisableMode set the index to -2 to mark an
 * idle card, and OnButton_Select drops taps while it holds. Subclasses override the virtual
 * members to add expansion, tags and season content.
 */
using System;
using UnityEngine;
using I2.Loc;
using DG.Tweening;

public class PanelMenuStoryModeObject : MonoBehaviour
{
    #region DECLARATION
    protected const string PATH_TEXTURE = "03_UI_Assets/Textures/Menu/Story/Season_{0}";
    protected const string PATH_TEXTURE_ENDLESS = "03_UI_Assets/Textures/Menu/Story/Season_Endless";
    protected const string PATH_TEXTURE_UNAVAILABLE = "03_UI_Assets/Textures/Menu/Story/Season_Unavailable";
    /// <summary>
    /// Expanded and collapsed card widths; the base card never expands, so its Width is always the
    /// collapsed value.
    /// </summary>
    protected const float WIDTH_MODE_ACTIVE = 1108.0f;
    protected const float WIDTH_MODE_INACTIVE = 448.0f;

    [Header("Base")]
    public UITexture textureBackground;
    public UILabel labelName;

    [Header("Status")]
    public GameObject objUnavailable;

    public virtual int Index { get { return _index; } }
    public virtual bool Expanded { get { return false; } }
    public virtual float Width { get { return WIDTH_MODE_INACTIVE; } }
    public virtual Vector3 Offset { get { return _offset; } }
    public virtual Vector3 Center { get { return _offset; } }
    public virtual bool Locked { get => _locked; }

    protected int _index;
    protected Vector3 _offset;

    protected Material _mat;
    protected bool _locked;
    #endregion

    #region METHODS
    public virtual void InitMode()
    {
        // Clones the material so that later mainTexture assignments in LoadTexture change only
        // this card, not the material shared by every card built from the same prefab; InitMode
        // must run before EnableMode for _mat to exist.
        _mat = new Material(textureBackground.material);
        textureBackground.material = _mat;
        _index = -2;
    }

    public virtual void EnableMode(int i, float offset, SeasonDataList seasonData)
    {
        _index = i;
        // Only x is written, so y and z keep their previous values; the position set here is
        // absolute, whereas ShiftMode adds to it.
        _offset.x = offset;
        transform.localPosition = _offset;
        LoadTexture(seasonData);
        if (!gameObject.activeSelf)
            gameObject.SetActive(true);
    }

    public virtual void EnableTag(bool tag)
    {

    }

    protected virtual void LoadTexture(SeasonDataList seasonData)
    {
        if (seasonData != null)
        {
            labelName.text = ScriptLocalization.Get("k_STORY_SEASON_ENDLESS");
            _mat.mainTexture = null;
            // A server image is used when the config exists and reports the default card URL as
            // uploaded; otherwise the bundled endless texture is loaded from Resources.
            if (GameVariables.Instance.StoryModeCardConfig != null &&
                GameVariables.Instance.StoryModeCardConfig.IsImageUploadedOnServer(GameVariables.Instance.StoryModeCardConfig.m_DefaultStoryCardUrl))
            {
                _mat.mainTexture = ZalreLia.Utilities.RGImageUtil.GetImageFromUrl((GameManager.Instance.m_gameVariables.StoryModeCardConfig.m_DefaultStoryCardUrl));
            }
            else
                _mat.mainTexture = Resources.Load<Texture>(PATH_TEXTURE_ENDLESS);
            labelName.color = textureBackground.color = Color.white;
            objUnavailable.SetActive(false);
        }
        else   // is Unavailable
        {
            labelName.text = string.Empty;
            _mat.mainTexture = null;
            if (GameManager.Instance.m_gameVariables.StoryModeCardConfig != null &&
                GameManager.Instance.m_gameVariables.StoryModeCardConfig.IsImageUploadedOnServer(GameManager.Instance.m_gameVariables.StoryModeCardConfig.m_UnavailableCardUrl))
            {
                _mat.mainTexture = ZalreLia.Utilities.RGImageUtil.GetImageFromUrl((GameManager.Instance.m_gameVariables.StoryModeCardConfig.m_UnavailableCardUrl));
            }
            else
                _mat.mainTexture = Resources.Load<Texture>(PATH_TEXTURE_UNAVAILABLE);
            labelName.color = textureBackground.color = new Color(0.25f, 0.25f, 0.25f, 1.0f);
            objUnavailable.SetActive(true);
        }
    }

    public virtual void ExpandMode(bool expand, float time) { }

    public virtual void ShiftMode(float offset, float time)
    {
        // The offset is a delta added to the stored position, e.g. a card at x = 448 shifted by
        // -448 eases to x = 0 over time seconds.
        _offset.x += offset;
        TweenPosition.Begin(gameObject, time, _offset).method = UITweener.Method.EaseInOut;
    }

    public virtual void DisableMode()
    {
        _index = -2;
        if (gameObject.activeSelf)
            gameObject.SetActive(false);
    }

    protected virtual void OnButton_Select()
    {
        // Index -2 marks an idle card, and locked cards also ignore taps; any index from -1 up is
        // forwarded with -1 as the season argument.
        if (_index < -1 || _locked)
            return;
        PanelMenuStory.OnStoryModeSelectEvent(_index, -1);
    }
    #endregion
}
