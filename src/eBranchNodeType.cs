/// <summary>
/// Branch node markers: none, a start node, or an end node.
/// </summary>
public enum eBranchNodeType
{
    NONE,
    START_NODE,
    END_NODE
}
