/*
 * Drives the home screen's daily and hourly timed-gacha widgets. InitGacha sets each child's look;
 * EnableGacha then shows one child, or alternates between them, and starts coroutines by name. One
 * coroutine ticks the timed-gacha manager each second, others refresh each child's collect or
 * timer display each second, and in BOTH mode a loop swaps the visible child every five seconds
 * with a scale tween. stateDaily tracks which child is showing and decides which gacha
 * OnButton_ClaimGacha acts on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PanelMenuHomeTimedGacha : MonoBehaviour
{
    #region EDITOR VARIABLES
    public PanelMenuHomeTimedGachaObject dailyGacha;
    public PanelMenuHomeTimedGachaObject hourlyGacha;
    #endregion EDITOR VARIABLES

    #region PRIVATE VARIABLES
    /// <summary>
    /// Seconds each child stays visible in BOTH mode before the swap; the count pauses during the
    /// tweens.
    /// </summary>
    private const float TIME_CYCLE = 5.0F;
    private const float TIME_SCALE = 0.75F;

    //State Control
    private bool stateDaily = false;
    private Vector3 scaleValue = new Vector3(0.0F, 1.0F, 1.0F);
    #endregion PRIVATE VARIABLES

    #region UNITY FUNCTIONS

    #endregion UNITY FUNCTIONS

    #region PUBLIC FUNCTIONS
    public void InitGacha()
    {
        dailyGacha.InitGacha(GameManager.Instance.MyWareHouse.MyGachaWarehouse.GetGachaReference(GachaType.DAILY));
        hourlyGacha.InitGacha(GameManager.Instance.MyWareHouse.MyGachaWarehouse.GetGachaReference(GachaType.HOURLY));
    }

    /// <summary>
    /// Each case stops the BOTH loop first so it cannot keep swapping children afterwards. Refresh
    /// coroutines from an earlier mode are not stopped: switching from DAILY to HOURLY leaves
    /// DelayedUpdateGachaDaily running on the hidden daily child.
    /// </summary>
    public void EnableGacha(TimeGachaVisibleOption state)
    {
        switch (state)
        {
            case TimeGachaVisibleOption.HOURLY:
                //Show Hourly Gacha
                dailyGacha.gameObject.SetActive(false);
                hourlyGacha.gameObject.SetActive(true);
                stateDaily = false;
                this.StopCoroutine("DelayedUpdateBothGacha");
                // A zero-duration tween restores full scale in case the BOTH loop left this child
                // flattened.
                TweenScale.Begin(this.hourlyGacha.gameObject, 0.0F, Vector3.one);
                this.StopCoroutine("DelayedUpdateHourGacha");
                this.StartCoroutine("DelayedUpdateHourGacha");
                break;
            case TimeGachaVisibleOption.DAILY:
                //Show Daily Gacha
                dailyGacha.gameObject.SetActive(true);
                hourlyGacha.gameObject.SetActive(false);
                stateDaily = true;
                this.StopCoroutine("DelayedUpdateBothGacha");
                TweenScale.Begin(this.dailyGacha.gameObject, 0.0F, Vector3.one);
                this.StopCoroutine("DelayedUpdateDailyGacha");
                this.StartCoroutine("DelayedUpdateDailyGacha");
                break;
            // BOTH starts with daily visible, matching stateDaily true, so the first swap shows
            // hourly.
            case TimeGachaVisibleOption.BOTH:
                //Show Both Gachas
                dailyGacha.gameObject.SetActive(true);
                hourlyGacha.gameObject.SetActive(false);
                stateDaily = true;
                this.StopCoroutine("DelayedUpdateBothGacha");
                this.StartCoroutine("DelayedUpdateBothGacha");
                break;
        }
    }
    #endregion PUBLIC FUNCTIONS

    #region PRIVATE FUNCTIONS
    /// <summary>
    /// Stop before start keeps a single copy of each per-second coroutine; this starter ends after
    /// one frame while the started ones keep running on this behaviour.
    /// </summary>
    IEnumerator DelayedUpdateHourGacha()
    {
        // Looked up once by key; the refresh coroutine keeps this same TimedGacha object.
        TimedGacha gachaHour = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.TimedGachaInventory[GachaType.HOURLY];

        this.StopCoroutine("DelayedUpdateTimedgacha");
        this.StartCoroutine("DelayedUpdateTimedgacha");
        this.StopCoroutine("DelayedUpdateGachaHourly");
        this.StartCoroutine("DelayedUpdateGachaHourly", gachaHour);

        yield return 0;
    }

    IEnumerator DelayedUpdateDailyGacha()
    {
        TimedGacha gachaDaily = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.TimedGachaInventory[GachaType.DAILY];

        this.StopCoroutine("DelayedUpdateTimedgacha");
        this.StartCoroutine("DelayedUpdateTimedgacha");
        this.StopCoroutine("DelayedUpdateGachaDaily");
        this.StartCoroutine("DelayedUpdateGachaDaily", gachaDaily);

        yield return 0;
    }

    /// <summary>
    /// After starting all three per-second coroutines it alternates children: every TIME_CYCLE
    /// seconds stateDaily flips, the showing child is flattened over 0.375 s, the active flags are
    /// swapped, and the new child stretches back over 0.375 s. So each turn is 5 s of countdown
    /// plus 0.75 s of tweening.
    /// </summary>
    IEnumerator DelayedUpdateBothGacha()
    {
        TimedGacha gachaHour = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.TimedGachaInventory[GachaType.HOURLY];
        TimedGacha gachaDaily = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.TimedGachaInventory[GachaType.DAILY];
        float timerCycle = TIME_CYCLE;

        this.StopCoroutine("DelayedUpdateTimedgacha");
        this.StartCoroutine("DelayedUpdateTimedgacha");
        this.StopCoroutine("DelayedUpdateGachaDaily");
        this.StartCoroutine("DelayedUpdateGachaDaily", gachaDaily);
        this.StopCoroutine("DelayedUpdateGachaHourly");
        this.StartCoroutine("DelayedUpdateGachaHourly", gachaHour);

        TweenScale.Begin(this.dailyGacha.gameObject, 0.0F, Vector3.one);
        // The hourly child is pre-flattened so its first swap-in grows from zero width.
        TweenScale.Begin(this.hourlyGacha.gameObject, 0.0F, new Vector3(0.0F, 1.0F, 1.0F));
        while (true)
        {
            //Calculate Time
            timerCycle -= Time.deltaTime;

            //Cycle Data
            if (timerCycle <= 0.0F)
            {
                //Cycle State
                this.stateDaily = !this.stateDaily;

                //Scale Down
                TweenScale.Begin((!this.stateDaily ? this.dailyGacha.gameObject : this.hourlyGacha.gameObject), 0.375F, new Vector3(0.0F, 1.0F, 1.0F));
                yield return new WaitForSeconds(0.375F);

                //Update Offer
                if (this.stateDaily)
                { 
                    dailyGacha.gameObject.SetActive(true);
                    hourlyGacha.gameObject.SetActive(false);
                }
                else
                {
                    dailyGacha.gameObject.SetActive(false);
                    hourlyGacha.gameObject.SetActive(true);
                }

                //Scale Up
                TweenScale.Begin((this.stateDaily ? this.dailyGacha.gameObject : this.hourlyGacha.gameObject), 0.375F, Vector3.one);
                yield return new WaitForSeconds(0.375F);

                //Reset Timer
                timerCycle = TIME_CYCLE;
            }

            yield return 0;
        }
    }

    /// <summary>
    /// Refreshes the daily child once a second until stopped; it never ends by itself.
    /// </summary>
    IEnumerator DelayedUpdateGachaDaily(TimedGacha gacha_daily)
    {
        while (true)
        {
            this.dailyGacha.UpdateGachaObjects(gacha_daily);
            yield return new WaitForSeconds(1.0F);
        }
    }

    IEnumerator DelayedUpdateGachaHourly(TimedGacha gacha_hour)
    {
        while (true)
        {
            this.hourlyGacha.UpdateGachaObjects(gacha_hour);
            yield return new WaitForSeconds(1.0F);
        }
    }

    /// <summary>
    /// Ticks the timed-gacha manager once a second; every mode restarts it by name, so only one
    /// copy runs.
    /// </summary>
    IEnumerator DelayedUpdateTimedgacha()
    {
        while (true)
        {
            GameManager.Instance.TimedGachaManager.UpdateTimeGacha();
            yield return new WaitForSeconds(1.0F);
        }
    }
    #endregion PRIVATE FUNCTIONS

    #region EVENT HANDLERS
    /// <summary>
    /// Navigates to the loot screen first, then acts on the gacha stateDaily marks as showing. With
    /// quantity above zero it claims; otherwise it opens the shards tab when the gacha's tab type
    /// is SHARDS and the plain gacha tab otherwise, including when the inventory entry or its
    /// reference is null. The RGA event is sent in every case.
    /// </summary>
    void OnButton_ClaimGacha()
    {
        PanelMenuNavigation.OnAttemptNavigationEvent(PanelMenuNavigation.NavigationState.LOOT);
        if (stateDaily)
        {
            TimedGacha gachaDaily = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.TimedGachaInventory[GachaType.DAILY];
            if (gachaDaily != null && gachaDaily.Quantity > 0)
                PanelMenuLoot.OnAttemptLootClaimEvent(gachaDaily.GachaRef.m_eGachaCollectionType,true);
            else
                PanelMenuLoot.OnLootSubStateChangeEvent(gachaDaily != null && gachaDaily.GachaRef != null && gachaDaily.GachaRef.m_eGachaTab== eGachaTabType.SHARDS ? eLootState.GACHA_SHARDS : eLootState.GACHA, true);
        }
        else
        {
            TimedGacha gachaHour = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.TimedGachaInventory[GachaType.HOURLY];
            if (gachaHour != null && gachaHour.Quantity > 0)
                PanelMenuLoot.OnAttemptLootClaimEvent(gachaHour.GachaRef.m_eGachaCollectionType,true);
            else
                PanelMenuLoot.OnLootSubStateChangeEvent(gachaHour != null && gachaHour.GachaRef != null && gachaHour.GachaRef.m_eGachaTab == eGachaTabType.SHARDS ? eLootState.GACHA_SHARDS : eLootState.GACHA, true);
        }

        //RGA Event
        RGA.OnHomeMenuFreeLoot();
    }
    #endregion EVENT HANDLERS
}
