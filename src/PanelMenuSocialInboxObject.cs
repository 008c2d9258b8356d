/*
 * Shows one inbox message as a list row and counts down its expiry. EnableMessage binds an
 * InboxMessage, sets labels, layout and read or claim state, then restarts the UpdateTime
 * coroutine. The coroutine lowers the message's m_ElapseTime once a second and raises
 * OnInboxExpireEvent when it reaches zero. Pressing the row sends the message to the collect or
 * read event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BriviTec;

public class PanelMenuSocialInboxObject : MonoBehaviour
{
	const string	SPRITE_READ = "message_read";
	const string	SPRITE_UNREAD = "message_unread";
	
	public UISprite		spriteMessage;
	public UILabel		labelName;
	public UILabel		labelDesc;
	
	public GameObject	objTimer;
	public UILabel		labelTimer;
	
	public GameObject	objClaim;
	public UILabel		labelClaim;
	
	public GameObject	objClaimed;
	
	int		_index = 0;
	InboxMessage	_message = null;
	
	public void	EnableMessage(int index, InboxMessage msg)
	{
		Vector3 temp = Vector3.zero;
		_index = index;
		_message = msg;
		
		labelName.text = msg.m_RefRewardMsg.RewardName;
		labelDesc.text = msg.m_RefRewardMsg.Description;
		
		if (msg.m_bIsTimerActive)
		{
			// The first label converts the server's RemainingTime from milliseconds to seconds.
			if( msg.m_RefRewardMsg.RemainingTime > 0 )
				labelTimer.text = string.Format(I2.Loc.ScriptLocalization.Get("k_INBOX_MSG_EXPIRES_IN"), BriviTecMultiplayer.FormattedTime(msg.m_RefRewardMsg.RemainingTime / 1000));
			else
				labelTimer.text = string.Empty;
			
			temp = objClaim.transform.localPosition;
			// With the timer shown, the claim button moves down to y -18 to sit below it; without
			// the timer it stays at 0.
			temp.y = -18f;
			objClaim.transform.localPosition = temp;
			
			temp = objClaimed.transform.localPosition;
			temp.y = 0f;
			objClaimed.transform.localPosition = temp;

			objTimer.SetActive(true);
		}
		else
		{
			temp = objClaim.transform.localPosition;
			temp.y = 0f;
			objClaim.transform.localPosition = temp;
			
			temp = objClaimed.transform.localPosition;
			temp.y = 0f;
			objClaimed.transform.localPosition = temp;

			objTimer.SetActive(false);
		}
		
		if (msg.m_RefRewardMsg.IsRewardVisited())
		{
			spriteMessage.spriteName = SPRITE_READ;
			objClaim.SetActive(false);
			objClaimed.SetActive(msg.m_bIsRewardMessage);
		}
		else
		{
			spriteMessage.spriteName = SPRITE_UNREAD;
			objClaim.SetActive(true);
			objClaimed.SetActive(false);
			labelClaim.text = msg.m_bIsRewardMessage?I2.Loc.ScriptLocalization.Get("k_INBOX_CLAIM_TEXT"):I2.Loc.ScriptLocalization.Get("k_INBOX_READ");
		}
		
		if( !gameObject.activeSelf )
			gameObject.SetActive(true);

		// Stopping first keeps a reused row from running two countdowns at once.
		StopAllCoroutines();
		// StartCoroutine fails on an inactive object, so the countdown starts only when the row is
		// active in the hierarchy.
		if (_message.m_bIsTimerActive && gameObject.activeInHierarchy)
			StartCoroutine("UpdateTime");
	}
	
	public void	DisableMessage()
	{
		StopAllCoroutines();
		if( gameObject.activeSelf )
			gameObject.SetActive(false);
	}
	
	IEnumerator	UpdateTime()
	{
		while(_message.m_bIsTimerActive)
		{
			// The count drops before the label updates, so a message starting at 90 seconds first
			// shows 89.
			_message.m_ElapseTime -= 1;
			if (_message.m_ElapseTime > 0)
				labelTimer.text = string.Format(I2.Loc.ScriptLocalization.Get("k_INBOX_MSG_EXPIRES_IN"), BriviTecMultiplayer.FormattedTime((long)_message.m_ElapseTime));
			else
				labelTimer.text = string.Empty;
			
			if (_message.m_ElapseTime <= 0.0f)
				PanelMenuSocialInbox.OnInboxExpireEvent(_message);

			yield return new WaitForSeconds(1f);
		}
	}
	
	void		OnButton_Select()
	{
        // Progression rewards go to the collect event, which may have no subscribers; all others
        // go to the read event.
        if (_message.IsProgressionReward)
        {
            if (PanelMenuSocialInbox.OnInboxCollectEvent != null)
                PanelMenuSocialInbox.OnInboxCollectEvent(_message);
        }
        else
            PanelMenuSocialInbox.OnInboxReadEvent(_message);
	}
}
