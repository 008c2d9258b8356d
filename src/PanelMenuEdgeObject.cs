/*
 * Slides a pair of edge objects in to either side of a given width, and back out off screen.
 * InitEdge must run first to set the positions the tweens move to.
 */
using UnityEngine;

public class PanelMenuEdgeObject : MonoBehaviour
{
	public GameObject objLeft;
	public GameObject objRight;
	
	private Vector3 posLeftOn;
	private Vector3 posLeftOff;

	private Vector3 posRightOn;
	private Vector3 posRightOff;

	public void InitEdge(float width)
	{
		// Example: width 800 gives on positions -400 and 400 and off positions -1424 and 1424,
		// which are 1024 units further out.
		posLeftOn = posLeftOff = new Vector3(-width / 2.0f, 0.0f);
		posRightOn = posRightOff = new Vector3(width / 2.0f, 0.0f);
		posLeftOff.x -= 1024.0f;
		posRightOff.x += 1024.0f;
	}

	
	public void EnableEdge(float time)
	{			
		TweenPosition.Begin(objLeft, time, posLeftOn).method = UITweener.Method.EaseInOut;
		TweenPosition.Begin(objRight, time, posRightOn).method = UITweener.Method.EaseInOut;
	}
	
	
	public void DisableEdge(float time = 0f)
	{
		TweenPosition.Begin(objLeft, time, posLeftOff).method = UITweener.Method.EaseInOut;	
		TweenPosition.Begin(objRight, time, posRightOff).method = UITweener.Method.EaseInOut;
	}
}
