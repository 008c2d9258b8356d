/// <summary>
/// Which ring ropes a move plays on; the sides swap for the fighter on the other side.
/// </summary>
[System.Serializable]
public class RopeObject
{
    public bool m_rightSide, m_leftSide, m_frontSide, m_backSide, m_switchSide;

    public RopeObject() { }

    public RopeObject(RopeObject a_other)
    {
        if (a_other == null) return;
        m_rightSide = a_other.m_rightSide;
        m_leftSide = a_other.m_leftSide;
        m_frontSide = a_other.m_frontSide;
        m_backSide = a_other.m_backSide;
        m_switchSide = a_other.m_switchSide;
    }
}
