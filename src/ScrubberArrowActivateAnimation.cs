/*
 * Plays a flying copy of the arrow when fired. FireAnimation spawns the prefab at startPosition,
 * then uses iTween to move it to endPosition, fade its Quad from transparent to the palette's
 * primary UI color in a quarter of the time, and scale it up. The copy is destroyed after
 * animationTime. The color comes from palette notifications through the Splice.Colors
 * registration, and gizmos mark both points in the editor.
 */
using System;
using System.Collections;
using UnityEngine;
[Serializable]
public class ScrubberArrowActivateAnimation : MonoBehaviour, IColorizable
{
	public Vector3 startPosition;

	public Vector3 endPosition;

	public float scaleUp = 1.5f;

	public float animationTime = 1;

	public GameObject animationTargetPrefab;

	private Color color;

	public virtual void Start()
	{
		Splice.Colors.Register(this);
	}

	public virtual IEnumerator FireAnimation()
	{
		// Suffixes this copy's tween names.
		int newIndex = iTween.Count();
		GameObject newAnimationTarget = (GameObject)Instantiate(animationTargetPrefab, transform.TransformPoint(startPosition), Quaternion.identity);
		Destroy(newAnimationTarget, animationTime);
		newAnimationTarget.GetComponentInChildren<Renderer>().material.color = color;
		Hashtable positionArgs = new Hashtable();
		positionArgs.Add("name", "arrowPositionAnimation-" + newIndex);
		positionArgs.Add("position", transform.TransformPoint(endPosition));
		positionArgs.Add("time", animationTime);
		iTween.MoveTo(newAnimationTarget, positionArgs);
		Color baseColor = color;
		baseColor.a = 0;
		newAnimationTarget.GetComponentInChildren<Quad>().SetColor(baseColor);
		Hashtable fadeArgs = new Hashtable();
		fadeArgs.Add("name", "arrowFadingAnimation-" + newIndex);
		fadeArgs.Add("from", baseColor);
		fadeArgs.Add("to", color);
		fadeArgs.Add("time", animationTime / 4f);
		fadeArgs.Add("onupdate", "SetColor");
		fadeArgs.Add("onupdatetarget", newAnimationTarget.GetComponentInChildren<Quad>().gameObject);
		iTween.ValueTo(newAnimationTarget, fadeArgs);
		iTween.ScaleTo(newAnimationTarget, newAnimationTarget.transform.localScale * scaleUp, animationTime);
		// All the work happens before this return, so the empty enumerator finishes at once
		// whether the method is called directly or run as a coroutine.
		return new ArrayList().GetEnumerator();
	}

	public virtual void OnPaletteChanged(Palette palette)
	{
		color = palette.uiPrimary;
	}

	public virtual void OnDestroy()
	{
		Splice.Colors.Unregister(this);
	}

	public virtual void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawCube(transform.TransformPoint(startPosition), Vector3.one / 2f);
		Gizmos.color = Color.yellow;
		Gizmos.DrawCube(transform.TransformPoint(endPosition), Vector3.one / 2f);
	}
}
