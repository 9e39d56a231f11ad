using UnityEngine;

/// <summary>
/// A vertical bar: a click sets the position from where the pointer meets the bar, 0 at the top
/// and 1 at the bottom, and the registered listeners are told.
/// </summary>
[System.Serializable]
public class Scrollbar : MonoBehaviour
{
	public delegate void ScrollListener(float position);

	private ScrollListener _listeners;

	public virtual void Register(ScrollListener listener)
	{
		_listeners += listener;
	}

	public virtual void Unregister(ScrollListener listener)
	{
		_listeners -= listener;
	}

	public virtual void OnMouseDown()
	{
		float top = Camera.main.WorldToScreenPoint(transform.TransformPoint(Vector3.up * 0.5f)).y;
		float bottom = Camera.main.WorldToScreenPoint(transform.TransformPoint(Vector3.down * 0.5f)).y;
		float position = Mathf.Clamp((top - Input.mousePosition.y) / (top - bottom), 0, 1);
		if(_listeners != null)
			_listeners(position);
	}
}
