/*
 * One timeline frame. Each Update eases its position toward desiredPosition and its line's end
 * toward targetLength minus margin, rescales the texture tiling to keep the texture density, and
 * scrolls the texture. Clicking sends a non-additive ScrubberButtonHitInfo with frameNumber up the
 * hierarchy; hovering tints it and plays a sound.
 */
using System;
using UnityEngine;
[Serializable]
public class ScrubberFrame : MonoBehaviour, IColorizable
{
	public int frameNumber;

	public Vector3 desiredPosition;

	public float targetLength;

	public float smoothing = 0.08f;

	public Line line;

	public float margin;

	private bool _hasSplices;

	private Color _inactiveColor;

	private Color _hoverColor;

	private float _uvRatio;

	private Quad _quad;

	private float scrollSpeed = 1.83f;

	public virtual void Start()
	{
		_quad = GetComponent<Quad>();
		// Tiling per unit length is measured from the authored line before its end is collapsed to
		// x = 0, so the line grows in from nothing.
		_uvRatio = line.uvTiling.x / Vector2.Distance(line.start, line.end);
		Vector2 end = line.end;
		end.x = 0f;
		line.end = end;
		Splice.Colors.Register(this);
	}

	public virtual void OnPaletteChanged(Palette palette)
	{
		line.color = palette.uiSecondary;
		_hoverColor = palette.uiSecondary;
	}

	public virtual void OnDestroy()
	{
		Splice.Colors.Unregister(this);
	}

	public virtual void Update()
	{
		transform.position = Vector3.Lerp(transform.position, desiredPosition, smoothing);
		if (line)
		{
			Vector2 start = line.start;
			start.x = margin;
			line.start = start;
			float endX = Mathf.Lerp(line.end.x, targetLength - margin, smoothing);
			Vector2 end = line.end;
			end.x = endX;
			line.end = end;
			float tilingX = Vector2.Distance(line.start, line.end) * _uvRatio;
			Vector2 uvTiling = line.uvTiling;
			uvTiling.x = tilingX;
			line.uvTiling = uvTiling;
			float offset = Time.time * scrollSpeed;
			// Offsetting the shared material moves every renderer that uses it, so all frames
			// scroll together.
			line.renderer.sharedMaterial.mainTextureOffset = new Vector2(offset, 0f);
			// Hidden while the end has not passed the margin, as for the first frame with
			// targetLength 0.
			line.renderer.enabled = line.start.x < line.end.x;
		}
	}

	public virtual void OnMouseEnter()
	{
		_quad.color = _hoverColor;
		Sfx sfx = Splice.Sfx.PlaySound("UIHover");
		if(sfx)
			sfx.ApplyEffect(new RandomPitchEffect(0.7f, 1.3f));
	}

	public virtual void OnMouseExit()
	{
		_quad.color = Color.white;
	}

	public virtual void OnMouseDown()
	{
		SendMessageUpwards("ScrubberButtonClicked", new ScrubberButtonHitInfo(false, frameNumber));
	}
}
