/*
 * Four explicitly numbered views of an event: nodes, milestones, rewards and leaderboard.
 */
namespace Events
{
    public enum eEventNodesState
    {
        NODES           = 0,
        MILESTONES      = 1,
        REWARDS         = 2,
        LEADERBOARD     = 3
    }
}
