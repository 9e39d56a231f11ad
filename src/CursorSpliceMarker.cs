/*
 * Fades its Wedge toward the last FadeToColor color, lerping by the fade-time fraction each frame
 * once the SetWaitToFade delay has counted down.
 */
using System;
using UnityEngine;
[Serializable]
public class CursorSpliceMarker : MonoBehaviour
{
	private Wedge wedge;

	private Color toColor;

	private float time;

	private float waitToFade;

	public CursorSpliceMarker()
	{
	}

	public virtual void Start()
	{
		wedge = GetComponent<Wedge>();
	}

	public virtual void SetFadeTime(float time)
	{
		this.time = time;
	}

	public virtual void SetWaitToFade(float time)
	{
		waitToFade = time;
	}

	public virtual void FadeToColor(Color color)
	{
		toColor = color;
	}

	public virtual void Update()
	{
		if (waitToFade <= 0)
		{
			// time is a per-frame lerp fraction, not seconds.
			wedge.color = Color.Lerp(wedge.color, toColor, time);
		}
		else
		{
			waitToFade -= Time.deltaTime;
		}
	}

	public virtual void Main()
	{
	}
}
