/*
 * A quest task with no counter, event subscription or saved state of its own; each override only
 * forwards to TaskBase.
 */
using UnityEngine;

public class TaskGiftItem : TaskBase {

	public TaskGiftItem()
	{
	}

	~TaskGiftItem()
	{
	}

	override public void RegisterTaskCallbacks()
	{
		base.RegisterTaskCallbacks();
	}

	override public void DeRegisterTaskCallbacks()
	{
		base.DeRegisterTaskCallbacks();
	}

	override public void TaskCompleted(int _TaskIterations)
	{
		base.TaskCompleted (_TaskIterations);
	}
	override public void TaskProgressed()
	{
		base.TaskProgressed ();
	}
}
