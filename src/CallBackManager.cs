/*
 * Relays combat and tag events to handlers that other code assigns to its public delegate fields:
 * idle, move set, hit, blocked hit, block, tag start and finish for player and AI, chain end, and
 * the reversal window and reversal. Each On method pairs with one Del_ field, checks it for null
 * and invokes it, so raising an event with no handler assigned does nothing. Because the fields
 * are plain delegates, assigning with = replaces any earlier handler, while += adds another one to
 * it.
 */
using UnityEngine;

public class CallBackManager : MonoBehaviour
{
  #region state callbacks
  /// <summary>
  /// For the wrestler to call the abilities manager
  /// </summary>
  public MyDelegate.DelegateVoid Del_OnIdle = null;
  public void OnIdle()
  {
    // Invoking a null delegate throws NullReferenceException, so this check is what lets callers
    // raise the event unconditionally.
    if (Del_OnIdle != null)
    {
      Del_OnIdle();   //call
    }
  }

  /// <summary>
  /// For the wrestler to call the abilities manager
  /// </summary>
  public MyDelegate.DelegateVoidSingleParam<MoveInfo> Del_OnSetMove = null;
  public void OnSetMove(MoveInfo a_moveInfo)
  {
    if (Del_OnSetMove != null)
    {
      Del_OnSetMove(a_moveInfo);   //call
    }
  }

  /// <summary>
  /// For the wrestler to call the abilities manager
  /// </summary>
  public MyDelegate.DelegateVoidSingleParam<Hit> Del_OnHit = null;
  public void OnHit(Hit a_hit)
  {
    if (Del_OnHit != null)
    {
      Del_OnHit(a_hit);   //call
    }
  }

  /// <summary>
  /// Blocked hits have their own delegate, so a handler set on Del_OnHit does not receive them.
  /// </summary>
  public MyDelegate.DelegateVoidSingleParam<Hit> Del_OnBlockHit = null;
  public void OnBlockHit(Hit a_hit)
  {
    if (Del_OnBlockHit != null)
    {
      Del_OnBlockHit(a_hit);   //call
    }
  }

  public MyDelegate.DelegateVoid Del_OnSetBlock = null;
  public void OnSetBlock()
  {
    if (Del_OnSetBlock != null)
    {
      Del_OnSetBlock();   //call
    }
  }

  /// <summary>
  /// Player and AI tags each have separate handlers for the start and for the finish.
  /// </summary>
  public MyDelegate.DelegateVoid Del_OnTagPlayer = null;
  public MyDelegate.DelegateVoid Del_OnTagAI = null;
  public MyDelegate.DelegateVoid Del_OnTagPlayerFinished = null;
  public MyDelegate.DelegateVoid Del_OnTagAIFinished = null;

  public void OnTagPlayer()
  {
    if (Del_OnTagPlayer != null)
    {
      Del_OnTagPlayer();   //call
    }
  }

  public void OnTagAI()
  {
    if (Del_OnTagAI != null)
    {
      Del_OnTagAI();   //call
    }
  }

  public void OnTagPlayerFinished()
  {
    if (Del_OnTagPlayerFinished != null)
    {
      Del_OnTagPlayerFinished();   //call
    }
  }

  public void OnTagAIFinished()
  {
    if (Del_OnTagAIFinished != null)
    {
      Del_OnTagAIFinished();   //call
    }
  }

  public MyDelegate.DelegateVoid Del_OnChainEnd = null;
  public void OnChainEnd()
  {
    if (Del_OnChainEnd != null)
    {
      Del_OnChainEnd();   //call
    }
  }

  public bool m_isPlayer;

  #endregion state callbacks


  /// <summary>
  /// The float is handed to the handler unchanged; this relay gives it no meaning of its own.
  /// </summary>
  public MyDelegate.DelegateVoidSingleParam<float> Del_OnReversalWindowOpen = null;
  public void OnReversalWindowOpen(float a_float)
  {
    if (Del_OnReversalWindowOpen != null)
    {
      Del_OnReversalWindowOpen(a_float);
    }
  }

  public MyDelegate.DelegateVoid Del_OnReversalWindowClose = null;
  public void OnReversalWindowClose()
  {
    if (Del_OnReversalWindowClose != null)
    {
      Del_OnReversalWindowClose();
    }
  }

  public MyDelegate.DelegateVoid Del_OnReverse = null;
  public void OnReverse()
  {
    if (Del_OnReverse != null)
    {
      Del_OnReverse();
    }
  }
}
