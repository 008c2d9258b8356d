/*
 * Drives a character forward automatically once HandShake has registered it for idle, move and hit
 * callbacks. Each idle callback schedules MoveStart after m_delay seconds, and MoveStart holds
 * forward input only while the normalized distance exceeds m_distance. Update releases the input
 * once the distance falls to m_distance or below. A new move or a hit cancels any pending start
 * and releases the input at once.
 */
using System;
using UnityEngine;

public class AutoMovementScript : MonoBehaviour
{
	public float m_delay;

	[Range(0.04f, 1f)]
	public float m_distance;

	private ControlsScript m_controlsScript;

	private PanelGameInput m_customInputs;

	private bool m_isInMotion;

	private void Start()
	{
	}

	private void Update()
	{
		// m_isInMotion is tested first, so m_controlsScript is not read before MoveStart has set
		// the flag.
		if (this.m_isInMotion && this.m_controlsScript.normalizedDistance <= this.m_distance)
		{
			this.MoveStop();
		}
	}

	private void OnDestroy()
	{
		this.m_controlsScript.m_callBackMgr.Del_OnIdle -= new MyDelegate.DelegateVoid(this.OnIdle);
		this.m_controlsScript.m_callBackMgr.Del_OnSetMove -= new MyDelegate.DelegateVoidSingleParam<MoveInfo>(this.SetMove);
		this.m_controlsScript.m_callBackMgr.Del_OnHit -= new MyDelegate.DelegateVoidSingleParam<Hit>(this.OnHit);
	}

	public void HandShake(ControlsScript a_control)
	{
		this.m_controlsScript = a_control;
		this.m_controlsScript.m_callBackMgr.Del_OnIdle += new MyDelegate.DelegateVoid(this.OnIdle);
		this.m_controlsScript.m_callBackMgr.Del_OnSetMove += new MyDelegate.DelegateVoidSingleParam<MoveInfo>(this.SetMove);
		this.m_controlsScript.m_callBackMgr.Del_OnHit += new MyDelegate.DelegateVoidSingleParam<Hit>(this.OnHit);
		this.m_customInputs = UFE.MyLevelManager.InputHandler;
	}

	private void OnIdle()
	{
		// Cancelling before scheduling makes a repeated idle callback restart the delay instead of
		// queueing a second start.
		base.CancelInvoke("MoveStart");
		base.Invoke("MoveStart", this.m_delay);
	}

	private void SetMove(MoveInfo a_moveInfo)
	{
		base.CancelInvoke("MoveStart");
		this.MoveStop();
	}

	private void OnHit(Hit a_hit)
	{
		base.CancelInvoke("MoveStart");
		this.MoveStop();
	}

	private void MoveStart()
	{
		// With m_distance 0.3, a distance of 0.5 starts motion, while 0.2 leaves the character
		// standing.
		if (this.m_controlsScript.normalizedDistance > this.m_distance)
		{
			this.m_customInputs.MoveCharacterForward(true);
			this.m_isInMotion = true;
		}
	}

	private void MoveStop()
	{
		this.m_customInputs.MoveCharacterForward(false);
		this.m_isInMotion = false;
	}
}
