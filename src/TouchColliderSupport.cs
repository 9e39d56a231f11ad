/*
 * Turns pointer input into touch messages. Each frame it builds a camera ray from the mouse in the
 * editor, or from the first touch elsewhere. It raycasts against the layer mask and sends
 * OnTouchDown, OnTouchUp or OnTouchDrag to the object hit. Drag is only sent on the mouse path.
 */
using UnityEngine;
using System;

[Serializable]
public class TouchColliderSupport : MonoBehaviour
{
	public LayerMask layer;
	public bool debugPosition = false;

	private Ray _ray;
	private string _touchDownEvent = "OnTouchDown";
	private string _touchUpEvent = "OnTouchUp";
	private string _touchDragEvent = "OnTouchDrag";
	
	public virtual void Update()
	{
		if (Application.isEditor)
		{
			this._ray = this.camera.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, float.PositiveInfinity));
			// Press, release and hold are checked in that order, so a press frame sends only the
			// down event.
			if (Input.GetButtonDown("Splice"))
				this._checkTouchDown(this._touchDownEvent);
			else if (Input.GetButtonUp("Splice"))
				this._checkTouchDown(this._touchUpEvent);
			else if (Input.GetButton("Splice"))
				this._checkTouchDown(this._touchDragEvent);
		}
		else if (Input.touchCount > 0)
		{
			Touch touch = Input.touches[0];
			_ray = this.camera.ScreenPointToRay(touch.position);
			
			if (touch.phase == TouchPhase.Began)
				this._checkTouchDown(this._touchDownEvent);
			else if (touch.phase == TouchPhase.Ended)
				this._checkTouchDown(this._touchUpEvent);
		}
	}

	private void _checkTouchDown(string @event)
	{
		RaycastHit hit;
		// Only the nearest hit on the layer gets the event, and a missing handler is not an error.
		if (Physics.Raycast(this._ray, out hit, float.PositiveInfinity, this.layer))
		{
			hit.transform.gameObject.SendMessage(@event, SendMessageOptions.DontRequireReceiver);
		}
	}

	public virtual void OnDrawGizmos()
	{
		if (debugPosition == true)
		{
			Gizmos.color = Color.red;
			Gizmos.DrawRay(this._ray.origin, this._ray.direction * 1000);
		}
	}
}
