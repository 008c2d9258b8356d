/*
 * Holds one narration line's speaker and message types; Assign copies both values from another
 * node.
 */
using UnityEngine;
using System;

[Serializable]
public class NarrationNode {

    public eSpeakerType m_speakerType;
    public eMessageType m_messageType;

    public NarrationNode()
    {
        
    }
    public void Assign(NarrationNode a_node)
    {
        m_speakerType = a_node.m_speakerType;
        m_messageType = a_node.m_messageType;
    }
}
