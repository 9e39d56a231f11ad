/*
 * Previous/next scrubber arrow. A click sends an additive ScrubberButtonHitInfo carrying direction
 * up the hierarchy and fires the arrow animation. Hovering tints it with the secondary palette
 * color and plays a randomly pitched sound.
 */
using System;
using UnityEngine;
[Serializable]
public class ScrubberArrowController : MonoBehaviour, IColorizable
{
	public int direction;

	private Color highlightColor;

	private Quad quad;

	public virtual void Start()
	{
		quad = GetComponent<Quad>();
		Splice.Colors.Register(this);
	}

	public virtual void OnMouseDown()
	{
		// Additive, unlike ScrubberFrame, which sends false with a frame index.
		SendMessageUpwards("ScrubberButtonClicked", new ScrubberButtonHitInfo(true, direction));
		SendMessage("FireAnimation");
	}

	public virtual void OnPaletteChanged(Palette palette)
	{
		highlightColor = palette.uiSecondary;
	}

	public virtual void OnMouseEnter()
	{
		quad.color = highlightColor;
		Sfx sfx = Splice.Sfx.PlaySound("UIHover");
		if(sfx)
			sfx.ApplyEffect(new RandomPitchEffect(0.7f, 1.3f));
	}

	public virtual void OnMouseExit()
	{
		quad.color = Color.white;
	}

	public virtual void OnDestroy()
	{
		Splice.Colors.Unregister(this);
	}
}
