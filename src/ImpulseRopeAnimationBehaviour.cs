/*
 * When the animator enters its state, this clears both flags that RopeScript.PlayAnimation sets,
 * so they do not stay set.
 */
using UnityEngine;

public class ImpulseRopeAnimationBehaviour : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("RopeControl", false);
        animator.SetBool("ForceExit", false);
    }
}
