/*
 * Draws a custom cursor: a center marker that follows the mouse, a ring that springs toward
 * hovered objects, and wedge-shaped splice markers around the ring showing remaining, used and
 * unavailable splices. Each Update refreshes the working simulation and sphere-casts through the
 * HUD camera, then the game camera. From any CursorHoverCallback it hits, it sets the ring's snap
 * target and destination size, and it forwards node hover to the simulation. It then moves the
 * center, steps the ring's spring and recounts splices, which may start a flash coroutine. While a
 * flash runs, _controlColor keeps Redraw from overwriting marker colors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class CursorController : MonoBehaviour, IColorizable
{
	public Color availableColor = Color.white;

	public Color unavailableColor = Color.white;

	public Color usedColor = Color.white;

	public Color flashColor = Color.white;

	public float flashFadeTime;

	public float flashWaitTime;

	public float secondFlashTime;

	/// <summary>
	/// Half-period of the NoSplicesFlash loop: markers fade to usedColor, wait this long, fade to
	/// flashColor, then wait again.
	/// </summary>
	public float noSpliceTime;

	public Camera refCamera;

	public Camera gameCamera;

	public Ring ring;

	public Ring highlightRing;

	public GameObject center;

	public List<Wedge> spliceMarkers;

	[SerializeField]
	private int _splicesRemaining;

	[SerializeField]
	private int _splicesAvailable;

	[SerializeField]
	private float _spliceThickness;

	[SerializeField]
	private float _ringSpacing;

	[SerializeField]
	private float _spliceSpacing;

	public float hoverSphereCastWidth = 0.05f;

	public LayerMask hoverSphereCastLayerMask = -1;

	public float colorFadeTime;

	/// <summary>
	/// Target of the ring-size spring; ringCurrentSize and ringSizeVelocity carry the spring state
	/// between frames in UpdateRingsAndFill.
	/// </summary>
	private float ringCurrentDestinationSize;

	private float ringCurrentSize;

	private float ringSizeVelocity;

	private Vector3 cursorPosition;

	private bool isHovering;

	private CursorHoverType hoverType;

	private Vector3 ringSnapPosition;

	private CursorHoverCallback previousHoverObject;

	public float hoverSwitchTimeEpsilon = 0.25f;

	private float endedHoverTime;

	/// <summary>
	/// Multiplies the destination size when hover moves straight from one callback to another of
	/// nearly equal size, so the spring shows a visible pulse.
	/// </summary>
	public float hoverSwitchPulseAmount = 5;

	public float ringOriginalSize = 1;

	public float ringWidth = 0.1f;

	public float highLightRingToRingSizeMultiplier = 0.4f;

	public float ringSpring = 0.05f;

	public float ringDamping = 0.2f;

	public float ringMovementSpeed = 0.4f;

	private Node hoverNode;

	private Simulation simulation;

	/// <summary>
	/// Count seen on the previous frame on the simulation slide; comparing it with the new count
	/// decides which flash to start.
	/// </summary>
	private int _lastSplicesRemaining;

	/// <summary>
	/// True while a flash coroutine owns the marker colors; Redraw then updates geometry but skips
	/// color assignment.
	/// </summary>
	private bool _controlColor;

	private bool _lastShouldShow;

	public virtual void Start()
	{
		Screen.showCursor = false;
		// Depth 5 puts the cursor on a plane five units in front of the reference camera; every
		// screen-to-world conversion in this class uses the same depth.
		cursorPosition = refCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 5));
		ringSnapPosition = cursorPosition;
		isHovering = false;
		ringSizeVelocity = 0f;
		Splice.Colors.Register(this);
	}

	public virtual void OnDestroy()
	{
		Splice.Colors.Unregister(this);
	}

	public virtual void OnPaletteChanged(Palette palette)
	{
	}

	public virtual void Update()
	{
		// Unity's object truth test treats a destroyed simulation as missing, so the field is
		// cleared rather than left referring to it.
		if (!Splice.Slides.simulationSlide.workingSimulation)
		{
			simulation = null;
		}
		else
		{
			simulation = Splice.Slides.simulationSlide.workingSimulation;
		}
		cursorPosition = refCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 5));
		RaycastHitInfo hit = GetHit();
		RaycastHit hitpoint = default(RaycastHit);
		if (hit.hasHit)
		{
			hitpoint = hit.hit;
			isHovering = true;
		}
		else
		{
			isHovering = false;
		}
		if (isHovering)
		{
			CursorHoverCallback component = hitpoint.collider.GetComponent<CursorHoverCallback>();
			// Only an enabled callback with a type other than None attracts the ring; any other
			// hit resets the ring as if nothing were hovered but still reaches the node check
			// below.
			if (component != null && component.enabled && component.CursorType != CursorHoverType.None)
			{
				Vector3 screen = default(Vector3);
				if (hit.camType == RaycastHitInfo.CameraType.Hud)
				{
					screen = refCamera.WorldToScreenPoint(hitpoint.collider.bounds.center);
				}
				else if (hit.camType == RaycastHitInfo.CameraType.World)
				{
					screen = gameCamera.WorldToScreenPoint(hitpoint.collider.bounds.center);
				}
				// The collider center is projected to the screen through the camera that hit it,
				// then back through the reference camera at depth 5, so HUD items and world
				// objects both snap the ring in the same plane.
				ringSnapPosition = refCamera.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 5));
				ringCurrentDestinationSize = component.CursorSize;
				hoverType = component.CursorType;
				// Example: moving from a size 1.0 callback to a size 1.05 one with pulse 5 sets
				// the target to 5.25; the next frame sees the same callback and resets it to 1.05,
				// giving a brief swell.
				if (previousHoverObject != null && previousHoverObject != component && !(Mathf.Abs(previousHoverObject.CursorSize - component.CursorSize) >= 0.1f))
				{
					ringCurrentDestinationSize *= hoverSwitchPulseAmount;
				}
				previousHoverObject = component;
			}
			else
			{
				isHovering = false;
				ringSnapPosition = cursorPosition;
				ringCurrentDestinationSize = ringOriginalSize;
			}
			// newlyHovered is read before the old node is unhovered, so the hover sound plays only
			// when the pointer reaches a node not already marked hovered.
			if (simulation && !simulation.nodesLifted && simulation.winnableHack)
			{
				bool newlyHovered = !hoverNode || !hoverNode.isHovered;
				simulation.HoverNode(hoverNode, false);
				// Nodes named M and splice-type nodes are skipped; hoverNode keeps its previous
				// value when the hit is not an eligible node.
				if (hitpoint.transform.tag == "Node" && hitpoint.transform.name != "M")
				{
					Node node = (Node)hitpoint.transform.GetComponent(typeof(Node));
					if (node.nodeType != NodeType.SPLICE)
					{
						hoverNode = (Node)hitpoint.transform.GetComponent(typeof(Node));
						if (hoverNode.selectable)
						{
							if (newlyHovered)
							{
								Sfx sfx = Splice.Sfx.PlaySound("NodeHover", hoverNode.transform.position);
								if (sfx)
									sfx.ApplyEffect(new RandomPitchEffect(0.8f, 1.2f));
							}
							simulation.HoverNode(hoverNode, true);
						}
					}
				}
			}
		}
		else
		{
			ringSnapPosition = cursorPosition;
			ringCurrentDestinationSize = ringOriginalSize;
			// Leaving every collider unhovers the last node but keeps the hoverNode reference.
			if (simulation && !simulation.nodesLifted)
			{
				simulation.HoverNode(hoverNode, false);
			}
		}
		UpdateCenter();
		UpdateRingsAndFill();
		UpdateSplices();
	}

	private void UpdateCenter()
	{
		center.transform.position = cursorPosition;
	}

	/// <summary>
	/// Damped spring on ring size. Example with spring 0.05, damping 0.2, size 1, target 5 and
	/// velocity 0: velocity becomes -0.2, then -0.16 after damping, and size grows to 1.16. A
	/// negative size is clamped to zero with its velocity cleared.
	/// </summary>
	private void UpdateRingsAndFill()
	{
		// A fixed fraction per frame, so the ring closes on its target exponentially and its speed
		// depends on frame rate.
		ring.transform.position = Vector3.Lerp(ring.transform.position, ringSnapPosition, ringMovementSpeed);
		ringSizeVelocity += (ringCurrentSize - ringCurrentDestinationSize) * ringSpring;
		ringSizeVelocity -= ringSizeVelocity * ringDamping;
		ringCurrentSize -= ringSizeVelocity;
		if (ringCurrentSize < 0)
		{
			ringCurrentSize = 0;
			ringSizeVelocity = 0;
		}
		ring.radius = ringCurrentSize + ringWidth / 2;
		Redraw();
		highlightRing.transform.position = center.transform.position;
	}

	/// <summary>
	/// On the simulation slide, available is par plus perfectOverride and remaining subtracts
	/// splices used. Example with 3 available: usage going from 1 to 2 starts UsedSpliceFlash, and
	/// from 2 to 3 starts NoSplicesFlash. A rise in remaining stops any flash so Redraw restores
	/// the count colors. Leaving the slide clears both counts.
	/// </summary>
	private void UpdateSplices()
	{
		bool shouldShow = ShouldShowNumber();
		if (shouldShow)
		{
			splicesAvailable = Splice.Levels.currentLevel.par + Splice.Levels.currentLevel.perfectOverride;
			// The cast relies on ShouldShowNumber having matched the slide's type name.
			splicesRemaining = splicesAvailable - ((SimulationSlide)Splice.Slides.currentSlide).workingSimulation.spliceCount;
			if (!_lastShouldShow && splicesRemaining == 0)
			{
				StopColorControl();
				StartColorControl("NoSplicesFlash");
			}
			else if (_lastSplicesRemaining > splicesRemaining)
			{
				StopColorControl();
				if (splicesRemaining == 0)
				{
					StartColorControl("NoSplicesFlash");
				}
				else
				{
					StartColorControl("UsedSpliceFlash");
				}
			}
			else if (_lastSplicesRemaining < splicesRemaining)
			{
				StopColorControl();
			}
			_lastSplicesRemaining = splicesRemaining;
		}
		else
		{
			StopColorControl();
			splicesAvailable = 0;
			splicesRemaining = 0;
		}
		_lastShouldShow = shouldShow;
	}

	/// <summary>
	/// Coroutines start by name so StopColorControl can stop them by the same string names.
	/// </summary>
	private void StartColorControl(string type)
	{
		_controlColor = true;
		StartCoroutine(type);
	}

	private void StopColorControl()
	{
		_controlColor = false;
		StopCoroutine("UsedSpliceFlash");
		StopCoroutine("NoSplicesFlash");
	}

	/// <summary>
	/// Sets every marker to flashColor, held for flashFadeTime before fading, waits, then flashes
	/// again with secondFlashTime; clearing _controlColor lets later Redraws fade the markers back
	/// to their count colors.
	/// </summary>
	private IEnumerator UsedSpliceFlash()
	{
		FlashAll(flashColor, flashFadeTime);
		Redraw();
		yield return new WaitForSeconds(flashWaitTime);
		FlashAll(flashColor, secondFlashTime);
		_controlColor = false;
	}

	/// <summary>
	/// Loops until StopColorControl stops it by name.
	/// </summary>
	private IEnumerator NoSplicesFlash()
	{
		while (true)
		{
			foreach (Wedge wedge in spliceMarkers)
			{
				wedge.SendMessage("FadeToColor", usedColor);
			}
			yield return new WaitForSeconds(noSpliceTime);
			foreach (Wedge wedge in spliceMarkers)
			{
				wedge.SendMessage("FadeToColor", flashColor);
			}
			yield return new WaitForSeconds(noSpliceTime);
		}
	}

	/// <summary>
	/// Keeps the higher alpha of the flash and the current color, so a flash never makes a marker
	/// more transparent; SetWaitToFade delays the marker's own fade toward its target color.
	/// </summary>
	public virtual void FlashAll(Color color, float fadeTime)
	{
		foreach (Wedge wedge in spliceMarkers)
		{
			wedge.GetComponent<CursorSpliceMarker>().SetWaitToFade(fadeTime);
			wedge.color = new Color(color.r, color.g, color.b, Mathf.Max(color.a, wedge.color.a));
		}
	}

	/// <summary>
	/// HUD hits take priority; the game camera is cast only when the HUD ray misses, and a miss on
	/// both returns an info with hasHit false.
	/// </summary>
	private RaycastHitInfo GetHit()
	{
		Ray ray = refCamera.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 5));
		RaycastHit hitinfo;
		RaycastHitInfo raycastHitInfo;
		if (Physics.SphereCast(ray, hoverSphereCastWidth, out hitinfo, 99999, hoverSphereCastLayerMask))
		{
			raycastHitInfo = new RaycastHitInfo(hitinfo, RaycastHitInfo.CameraType.Hud);
		}
		else
		{
			ray = gameCamera.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 5));
			raycastHitInfo = (!Physics.SphereCast(ray, hoverSphereCastWidth, out hitinfo, 99999, hoverSphereCastLayerMask) ? new RaycastHitInfo() : new RaycastHitInfo(hitinfo, RaycastHitInfo.CameraType.World));
		}
		return raycastHitInfo;
	}

	/// <summary>
	/// Amounts to: on a slide whose type name is SimulationSlide, show the markers unless a
	/// HudButton-type callback is hovered.
	/// </summary>
	private bool ShouldShowNumber()
	{
		bool shouldShow = Splice.Slides.currentSlide.GetType().Name == "SimulationSlide";
		if (shouldShow)
		{
			shouldShow = !isHovering;
			if (!shouldShow)
			{
				shouldShow = isHovering;
				if (shouldShow)
				{
					shouldShow = hoverType != CursorHoverType.HudButton;
				}
			}
		}
		return shouldShow;
	}

	private void Redraw()
	{
		// The markers share the whole ring: seven markers get 51.4 degrees each.
		float markerDegrees = 360f / spliceMarkers.Count;
		// Converts the arc-length gap spliceSpacing at the ring radius into degrees, and half of
		// it is trimmed from each end of every wedge; spacing 0.1 at radius 1 gives about 5.7
		// degrees.
		float spacingDegrees = spliceSpacing / ring.radius * Mathf.Rad2Deg;
		for (int i = 0; i < spliceMarkers.Count; i++)
		{
			Wedge wedge = spliceMarkers[i];
			wedge.fromAngle = i * markerDegrees + spacingDegrees / 2;
			wedge.toAngle = (i + 1) * markerDegrees - spacingDegrees / 2;
			wedge.radius = ring.radius - ringSpacing;
			wedge.innerRadius = wedge.radius - spliceThickness;
			wedge.transform.position = ring.transform.position;
			if (Application.isPlaying)
			{
				wedge.SendMessage("SetFadeTime", colorFadeTime);
			}
			if (!_controlColor)
			{
				Color color = default(Color);
				// Example with 5 available and 2 remaining: markers 0 and 1 are available, 2 to 4
				// are used, and the rest are unavailable.
				if (i < splicesRemaining)
				{
					color = availableColor;
				}
				else if (i < splicesAvailable)
				{
					color = usedColor;
				}
				else
				{
					color = unavailableColor;
				}
				// Outside play mode the color is set directly, because the markers' fade in
				// CursorSpliceMarker.Update does not run there.
				if (Application.isPlaying)
				{
					wedge.SendMessage("FadeToColor", color);
				}
				else
				{
					wedge.color = color;
				}
			}
		}
	}

	/// <summary>
	/// Both counts are clamped to the number of markers, and each setter here calls Redraw so
	/// changes show at once.
	/// </summary>
	public virtual int splicesRemaining
	{
		get
		{
			return _splicesRemaining;
		}
		set
		{
			_splicesRemaining = Mathf.Clamp(value, 0, spliceMarkers.Count);
			Redraw();
		}
	}

	public virtual int splicesAvailable
	{
		get
		{
			return _splicesAvailable;
		}
		set
		{
			_splicesAvailable = Mathf.Clamp(value, 0, spliceMarkers.Count);
			Redraw();
		}
	}

	public virtual float spliceThickness
	{
		get
		{
			return _spliceThickness;
		}
		set
		{
			_spliceThickness = value;
			Redraw();
		}
	}

	public virtual float ringSpacing
	{
		get
		{
			return _ringSpacing;
		}
		set
		{
			_ringSpacing = value;
			Redraw();
		}
	}

	public virtual float spliceSpacing
	{
		get
		{
			return _spliceSpacing;
		}
		set
		{
			_spliceSpacing = value;
			Redraw();
		}
	}
}
