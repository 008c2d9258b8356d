/*
 * Swaps the fight stage's backdrop texture to match a game mode or an arena type, and plays named
 * clips on a legacy Animation component. Init copies the renderer's shared material into a private
 * instance and assigns that copy back, so each SetBackground overload changes only the copy's main
 * texture, not the source material asset. Init must run before SetBackground or OnDestroy, because
 * matBase is null until then. OnDestroy clears the copy's texture reference.
 */
using UnityEngine;

public class FightStageController : MonoBehaviour
{
#pragma warning disable 0649
    [Header("Anim")]
    public Animation anim;
    [Header("Background")]
    public Renderer background;
    public Material materialStory;
    public Material materialVersus;
    public Material materialEvents;
    public Material materialAlliance;
    [Header("Arena")]
    public Material materialMayhem;
    public Material materialRaw;
    public Material materialSmackdown;
    public Material materialWrestleMania;
    public Material materialHIAC;
    public Material materialRetro;
    public Material materialHoliday;
#pragma warning restore 0649
    Material matBase;

    public void Init()
    {
        // Copying first keeps texture changes off the material asset that other renderers may
        // share.
        matBase = new Material(background.sharedMaterial);
        background.sharedMaterial = matBase;
    }

    public void PlayAnim(string name)
    {
        anim.Play(name);
    }

    public void SetBackground(eGameMode mode)
    {
        switch (mode)
        {
            case eGameMode.PVP_DEFENSE:
            case eGameMode.PVP_EVENT:
            case eGameMode.PVP_RIVAL:
                // The three player-versus-player modes share the versus texture.
                matBase.mainTexture = materialVersus.mainTexture;
                break;
            case eGameMode.ALLIANCE_DEFENSE:
            case eGameMode.ALLIANCE_EVENT:
            case eGameMode.ALLIANCE_RIVAL:
                matBase.mainTexture = materialAlliance.mainTexture;
                break;
            case eGameMode.PVE_EVENT:
                matBase.mainTexture = materialEvents.mainTexture;
                break;
            // Any mode not listed above, including story mode, falls back to the story texture.
            default:
                matBase.mainTexture = materialStory.mainTexture;
                break;
        }
    }

    public void SetBackground(eArenaType arena)
    {
        switch (arena)
        {
            case eArenaType.SMACKDOWN:
                matBase.mainTexture = materialSmackdown.mainTexture;
                break;
            case eArenaType.RAW:
                matBase.mainTexture = materialRaw.mainTexture;
                break;
            case eArenaType.WRESTLEMANIA:
                matBase.mainTexture = materialWrestleMania.mainTexture;
                break;
            case eArenaType.HELL:
                matBase.mainTexture = materialHIAC.mainTexture;
                break;
            case eArenaType.RETRO:
                matBase.mainTexture = materialRetro.mainTexture;
                break;
            case eArenaType.HOLIDAY:
                matBase.mainTexture = materialHoliday.mainTexture;
                break;
            // Any arena not listed above gets the mayhem texture.
            default:
                matBase.mainTexture = materialMayhem.mainTexture;
                break;
        }
    }

    void OnDestroy()
    {
        // Drops only the texture reference on the copied material; the copy itself stays assigned
        // to the renderer.
        matBase.mainTexture = null;
    }
}
