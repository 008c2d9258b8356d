/*
 * Picks the AI's answer to the opponent's current card: a self reversal if the move relation
 * allows one, else a break, else nothing. The choice comes back through a_result and the float
 * return. Initialize must run first because every lookup goes through the stored AI.
 */
using UnityEngine;

public class AiReversalManager
{
    RalletecRandomAI m_RalletecAI;

	public AiReversalManager()
	{
	}

    public void Initialize(RalletecRandomAI a_AI)
    {
        m_RalletecAI = a_AI;
    }

    public float MakeReversalDecision(ref Card a_card, ref eReversalResult a_result)
    {
        // MAX stays set when the opponent has no current card, which marks that no decision was
        // made.
        a_result = eReversalResult.MAX;

        ControlsScript playerInstance = m_RalletecAI.m_opponent;
        
        if(playerInstance.GetCurrentCard() == null)
        {
            return -1f;
        }

        float result = -1f;

        result = m_RalletecAI.m_moveRelation.CanSelfReverse(m_RalletecAI.m_self, m_RalletecAI.m_moveMap, ref a_card);
        if (result >= 0f)
        {
            //Perform Reversal
            a_result = eReversalResult.REVERSE;
            return result;
        }
        else
        {
            if (m_RalletecAI.m_moveRelation.CanSelfBreak(m_RalletecAI.m_self, m_RalletecAI.m_moveMap, ref a_card))
            {
                //Perform Counter
                a_result = eReversalResult.COUNTER;
                return 0f;
            }
            else //Normal Move while attack animationplaying
            {
                a_result = eReversalResult.NONE;
            }
        }
        return -1f;
    }
}
