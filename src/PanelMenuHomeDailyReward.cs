/*
 * Builds one reward panel per daily-reward manager that has started and still has a reward left,
 * and rotates through them so only one is shown at a time. InitRewards runs Init, then subscribes
 * to every manager's state-change, claim and unlock events and to the team select and dissolve
 * events, so any of them rebuilds the panels; OnDestroy removes those subscriptions. EnableRewards
 * starts a coroutine that swaps panels every TIME_CYCLE seconds and refreshes the visible panel's
 * timer label each frame, and DisableRewards stops it. Init and the coroutine share
 * m_CurrentRewardPanel, and Init resets it to 0 when it falls outside the rebuilt list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RG_DailyRewards;

public class PanelMenuHomeDailyReward : MonoBehaviour
{
	// ------------------------------------------------------------------------
	// VARIABLES
	// ------------------------------------------------------------------------
	public GameObject Template;
	public GameObject Parent;

	/// <summary>
	/// Full swap duration: half of it (0.375 s) shrinks the old panel out and the other half grows
	/// the new one in.
	/// </summary>
	private const float TIME_SCALE = 0.75f;
	/// <summary>
	/// Seconds a panel stays on screen before the coroutine swaps to the next one.
	/// </summary>
	private const float TIME_CYCLE = 5f;

	private Coroutine cour;
	private int m_CurrentRewardPanel;
	private List<PanelMenuHomeDailyRewardObject> m_Panels = new List<PanelMenuHomeDailyRewardObject>();
	/// <summary>
	/// Zero width, so a tween to this scale collapses a panel horizontally; it is the hidden look
	/// for panels.
	/// </summary>
	private Vector3 scaleValue = new Vector3(0f, 1f, 1f);
	/// <summary>
	/// Set by the first Init that finds managers; the coroutine does not rotate panels until then.
	/// </summary>
	private bool HasInit = false;

	// ------------------------------------------------------------------------
	// FUNCTIONS
	// ------------------------------------------------------------------------

	/// <summary>
	/// Executed when the daily reward is initialized
	/// </summary>
	public void InitRewards()
	{
		// Init runs before subscribing, so panels exist even if no event ever fires.
		Init();

		//this event listener makes sure the reward is updated whenever the timer unlocks it and you are in the MainMenu
		if (null != RG_DailyReward.Instance && null != RG_DailyReward.Instance.DailyRewardManager && RG_DailyReward.Instance.DailyRewardManager.Count > 0)
		{
			for (int i = 0; i < RG_DailyReward.Instance.DailyRewardManager.Count; i++)
			{
				RG_DailyReward.Instance.DailyRewardManager[i].RewardManagerStateChange += OnRewardManagerStateChange;
				RG_DailyReward.Instance.DailyRewardManager[i].RewardClaimed += OnRewardClaim;
				RG_DailyReward.Instance.DailyRewardManager[i].RewardUnlocked += OnRewardUnlock;
			}
		}

		// A team change also rebuilds the panels.
		PlayerTeamSystem.OnTeamSelectedEvent += Init;
		PlayerTeamSystem.OnTeamDisolveEvent += Init;
	}

	/// <summary>
	/// Rebuilds from scratch: destroys every existing panel, then clones Template under Parent for
	/// each manager whose HasStarted is true and whose CurrentReward still indexes into
	/// RewardsList. If the instance or the manager list is null or empty, nothing changes and the
	/// old panels stay.
	/// </summary>
	private void Init()
	{
		if (null != RG_DailyReward.Instance && null != RG_DailyReward.Instance.DailyRewardManager && RG_DailyReward.Instance.DailyRewardManager.Count > 0)
		{
			for (int i = 0; i < m_Panels.Count; i++)
			{
				Destroy(m_Panels[i].gameObject);
				m_Panels[i] = null;
			}
			m_Panels.Clear();

			// Template is switched on so clones start active; at the end it is hidden again unless
			// no panel was made, in which case it stays visible.
			Template.SetActive(true);
			for (int i = 0; i < RG_DailyReward.Instance.DailyRewardManager.Count; i++)
			{
				if (RG_DailyReward.Instance.DailyRewardManager[i].HasStarted && 
					RG_DailyReward.Instance.DailyRewardManager[i].CurrentReward < RG_DailyReward.Instance.DailyRewardManager[i].RewardsList.Count)
				{
					PanelMenuHomeDailyRewardObject _PanelMenuHomeDailyRewardObject = NGUITools.AddChild(Parent, Template).GetComponent<PanelMenuHomeDailyRewardObject>();
					if (_PanelMenuHomeDailyRewardObject != null && !_PanelMenuHomeDailyRewardObject.HasSetup &&
						RG_DailyReward.Instance.DailyRewardManager[i].CurrentReward < RG_DailyReward.Instance.DailyRewardManager[i].RewardsList.Count)
					{
						RG_RawRewardData rewardData = RG_DailyReward.Instance.DailyRewardManager[i].RewardsList[RG_DailyReward.Instance.DailyRewardManager[i].CurrentReward];
						_PanelMenuHomeDailyRewardObject.SetupItem(rewardData, RG_DailyReward.Instance.DailyRewardManager[i]);
						// A LOCKED reward shows the timer; any other status shows the collect
						// object, through the UpdateTime setter.
						_PanelMenuHomeDailyRewardObject.UpdateTime = rewardData.status == RG_DailyRewards.RewardStatus.LOCKED;
						// Only the clone made for manager 0 starts active; for example, if only
						// managers 1 and 2 qualify, both of their panels start hidden.
						_PanelMenuHomeDailyRewardObject.gameObject.SetActive(i <= 0);
						m_Panels.Add(_PanelMenuHomeDailyRewardObject);
					}
				}
			}

			// Keeps the shared index valid after the list shrinks, e.g. index 2 with 2 panels
			// resets to 0.
			if (m_CurrentRewardPanel >= m_Panels.Count)
				m_CurrentRewardPanel = 0;

			//Turn on only one cube
			if (m_Panels.Count == 1)
				m_Panels[0].gameObject.SetActive(true);

			Template.SetActive(m_Panels.Count <= 0);
			HasInit = true;
		}
	}

	
	private void OnDestroy()
	{
		//destroy the event
		if (null != RG_DailyReward.Instance  && null != RG_DailyReward.Instance.DailyRewardManager && RG_DailyReward.Instance.DailyRewardManager.Count > 0)
		{
			for (int i = 0; i < RG_DailyReward.Instance.DailyRewardManager.Count; i++)
			{
				RG_DailyReward.Instance.DailyRewardManager[i].RewardClaimed -= OnRewardClaim;
				RG_DailyReward.Instance.DailyRewardManager[i].RewardUnlocked -= OnRewardUnlock;
				RG_DailyReward.Instance.DailyRewardManager[i].RewardManagerStateChange -= OnRewardManagerStateChange;
			}
	    	
			PlayerTeamSystem.OnTeamSelectedEvent -= Init;
			PlayerTeamSystem.OnTeamDisolveEvent -= Init;
		}
	}

	//-------------------------------------------------------------------------------
	public bool EnableRewards()
	{
		// Stopping the tracked coroutine first means repeated calls leave just one rotation
		// running.
		if (cour != null)
		{
			StopCoroutine(cour);
			cour = null;
		}
			
		cour = StartCoroutine(DelayedUpdateBothDailyRewards());
			
		return true;
	}
	
	public void DisableRewards()
	{
		if (cour != null)
		{
			StopCoroutine(cour);
			cour = null;
		}
	}

	IEnumerator DelayedUpdateBothDailyRewards()
	{
		float timerCycle = TIME_CYCLE;
		for(int i=0; i<m_Panels.Count; i++)
		{
			GameObject g = m_Panels[i].gameObject;
			// Zero-second tweens snap the current panel to full size and collapse all the others
			// before the loop starts.
			TweenScale.Begin(g, 0f, ((i == m_CurrentRewardPanel) ? Vector3.one : scaleValue));
		}

		while (true)
		{
			// Counts down with scaled frame time; with one or no panels the countdown keeps
			// falling but no swap happens.
			timerCycle -= Time.deltaTime;
			if (timerCycle<=0 && HasInit && m_Panels.Count > 1)				
			{
				// The old panel shrinks first and is deactivated only after the wait, so it does
				// not vanish mid-tween.
				TweenScale.Begin(m_Panels[m_CurrentRewardPanel].gameObject, TIME_SCALE * 0.5f, scaleValue);
				yield return new WaitForSeconds(TIME_SCALE * 0.5f);

				m_Panels[m_CurrentRewardPanel].gameObject.SetActive(false);
				// Wraps around, e.g. with 2 panels index 1 becomes 0.
				m_CurrentRewardPanel++;
				if (m_CurrentRewardPanel >= m_Panels.Count)
					m_CurrentRewardPanel = 0;
				m_Panels[m_CurrentRewardPanel].gameObject.SetActive(true);

				TweenScale.Begin(m_Panels[m_CurrentRewardPanel].gameObject, TIME_SCALE * 0.5f, Vector3.one);
				yield return new WaitForSeconds(TIME_SCALE * 0.5f);
				
				timerCycle = TIME_CYCLE;
			}
			
			// Skips the label when the list is empty (index 0, count 0).
			if (m_CurrentRewardPanel < m_Panels.Count)
			{
				m_Panels[m_CurrentRewardPanel].labelTimer.text = m_Panels [m_CurrentRewardPanel].rewardManager.RemainingTimeToUnlock;
			}
			
			yield return 0;
		}
	}
	
	/// <summary>
	/// All three event handlers simply rebuild the panels.
	/// </summary>
	public void OnRewardManagerStateChange()
	{
		Init();
	}

	public void OnRewardUnlock(RG_RawRewardData a_Reward, int a_Index)
	{
		Init();
	}

	public void OnRewardClaim(RG_RawRewardData a_Reward, int a_Index)
	{
		Init();
	}

}
