/*
 * Moves a thumb around a circle in its parent's space to track the current UIProgressBar value,
 * optionally rotating and fading it.
 */
using UnityEngine;

public class ThumbFollow : MonoBehaviour {
	public float radius = 62.5f;
	public bool needRotationWithProgress = true;
	public bool needOpacityWithProgress =true;
	public void ChangeValue()
	{
		// A value of 0.25 gives 270 degrees, so sin is -1 and cos is 0, which places the thumb at
		// (-radius, 0).
		float rad =(360-UIProgressBar.current.value*360)*Mathf.Deg2Rad;
		Vector3 pos = new Vector3{
			x = Mathf.Sin(rad)*radius,
			y = Mathf.Cos(rad)*radius,
			z = transform.position.z
		};
		Vector3 wPos = transform.parent.TransformPoint(pos);
		transform.position = wPos;
		if(needOpacityWithProgress)
		{
			transform.GetComponent<UISprite>().alpha = 1;
			TweenAlpha.Begin(transform.gameObject, 0.3f, 0f, 0f);
		}

		if(needRotationWithProgress)
			transform.rotation = Quaternion.Euler(0, 0, 90+UIProgressBar.current.value * 360);
	}
}
