using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Announces the running events the player hasn't been shown yet, once each (kept in the
/// player's prefs): sponsored ones first as the priority promotion, the others as news.
/// </summary>
public class PromotionEvent
{
    private const string PREF_KEY = "PromotionsShown";
    private readonly List<EventData> _promotions = new List<EventData>();

    static bool Shown(string id)
    {
        return ("," + PlayerPrefs.GetString(PREF_KEY, string.Empty) + ",").Contains("," + id + ",");
    }

    static void MarkShown(string id)
    {
        string shown = PlayerPrefs.GetString(PREF_KEY, string.Empty);
        PlayerPrefs.SetString(PREF_KEY, string.IsNullOrEmpty(shown) ? id : shown + "," + id);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Takes the running PvE and versus events not yet announced, of the modes the player's level unlocks.
    /// </summary>
    public void ValidatePromo()
    {
        _promotions.Clear();
        EventManager events = GameManager.Instance.EventManager;
        int level = GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel;
        GameVariables vars = GameManager.Instance.m_gameVariables;
        foreach (eGameMode mode in new eGameMode[] { eGameMode.PVE_EVENT, eGameMode.PVP_EVENT })
            if (level >= (mode == eGameMode.PVE_EVENT ? vars.PvEEventUnlockLevel : vars.VersusUnlockLevel))
            foreach (EventData e in events.GetEvents(mode, BriviTec.BriviTecMultiplayer.RG_LeagueStatus.Started))
                if (e.league.timeRemaining > 0 && !Shown(e.league.id)) _promotions.Add(e);
    }

    public bool ShowAvailablePriorityPromotion(PopupManager.PopupManagerButtonDelegate callback)
    {
        return Show(_promotions.Find(e => e.IsSponsored), callback);
    }

    public bool ShowAvailableNewPromotion(PopupManager.PopupManagerButtonDelegate callback)
    {
        return Show(_promotions.Find(e => !e.IsSponsored), callback);
    }

    bool Show(EventData e, PopupManager.PopupManagerButtonDelegate callback)
    {
        if (e == null || e.m_episodeData == null && e.mode == eGameMode.PVE_EVENT) return false;
        _promotions.Remove(e);
        MarkShown(e.league.id);
        PanelPopupNewsEvent popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupNewsEvent>("PanelPopupNewsEvent", e.mode.ToString(), callback);
        popup.ShowPopup(e, e.league.description);
        return true;
    }
}
