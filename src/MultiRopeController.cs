/*
 * Passes rope calls on to several RopeControllers, each of which serves one rope controller type.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultiRopeController : MonoBehaviour
{
    public List<RopeController> m_ropeController = new List<RopeController>();

    public void ExtractRopeAnimInfo(TagTeam a_team)
    {
        for (int i = 0; i < m_ropeController.Count; i++)
            m_ropeController[i].ExtractRopeAnimInfo(a_team);
    }

    public void SetAnimatorsToValue(eRopeControllerType a_ropeControllerType, eRopeAnimations a_value, ControlsScript a_character, RopeObject a_ropeObject = null)
    {
        // Only controllers of the requested type are activated and told to animate, and all others
        // are deactivated. For example, asking for ROPES_DENSE shows the dense controllers and
        // hides the rest.
        for (int i = 0; i < m_ropeController.Count; i++)
        {
            if (m_ropeController[i].m_ropeControllerType == a_ropeControllerType)
            {
                m_ropeController[i].gameObject.SetActive(true);
                m_ropeController[i].SetAnimatorsToValue(a_value, a_character, a_ropeObject);
            }
            else
                m_ropeController[i].gameObject.SetActive(false);
        }
    }
}
