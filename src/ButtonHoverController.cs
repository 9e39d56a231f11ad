/*
 * Plays a one-shot bounce when a MouseEnter message arrives. iTween moves the object from its
 * starting position out to the offset and back over bounceTime, then calls DoneHoverEffect, which
 * clears the flag.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class ButtonHoverController : MonoBehaviour
{
	public Vector3 bounceOffset = Vector3.zero;
	public float bounceTime = 0.0f;
	
	private bool isAnimating = false;
	private Vector3 startingPosition;
	
	public virtual void Start()
	{
		this.isAnimating = false;
		this.startingPosition = this.transform.position;
	}
	
	public virtual void MouseEnter()
	{
		// New hovers are ignored while a bounce is running, so tweens never stack.
		if (!this.isAnimating)
		{
			this.isAnimating = true;
			Hashtable args = new Hashtable();
			args.Add("path", new Vector3[] {startingPosition, startingPosition + bounceOffset, startingPosition});
			args.Add("time", bounceTime);
			args.Add("oncomplete", "DoneHoverEffect");
			args.Add("oncompletetarget", gameObject);
			iTween.MoveTo(gameObject, args);
		}
	}
	
	public virtual void DoneHoverEffect()
	{
		this.isAnimating = false;
	}
}
