/*
 * Turns mouse events on a collider into messages. A click sends ButtonClicked with this button up
 * the hierarchy, where Hud reads its type. Hovering sends Hover every frame, and entering sends
 * MouseEnter and plays a hover sound. A disabled component sends nothing, and the no-op members
 * are overridable defaults.
 */
using UnityEngine;
using System;

[Serializable]
public class HudButton : MonoBehaviour
{
	public string type;

	public virtual void OnMouseDown()
	{
		if (this.enabled)
			this.gameObject.SendMessageUpwards("ButtonClicked", this);
	}
	
	public virtual void OnMouseOver()
	{
		if (this.enabled)
			this.gameObject.SendMessage("Hover", this, SendMessageOptions.DontRequireReceiver);
	}

	public virtual void OnMouseEnter()
	{
		if (this.enabled && this.gameObject.active)
		{
			this.gameObject.SendMessage("MouseEnter", this, SendMessageOptions.DontRequireReceiver);
			Sfx sfx = Splice.Sfx.PlaySound("UIHover");
			if (sfx)
				sfx.ApplyEffect(new RandomPitchEffect(0.7f, 1.3f));
		}
	}
	
	public virtual void Activate()
	{
		this.gameObject.active = true;
		this.gameObject.SetActiveRecursively(true);
	}
	
	public virtual void Deactivate()
	{
		this.gameObject.active = false;
		this.gameObject.SetActiveRecursively(false);
	}

	public virtual void Start() {}
	public virtual void Awake() {}
	public virtual void OnEnable() {}
	public virtual void OnDisable() {}
	public virtual void OnDestroy() {}
	public virtual void OnMouseExit() {}
	public virtual void UpdateColor() {}
	public virtual void OnPaletteChanged(Palette palette) {}
	public virtual void OnSlideActivate() {}
	public virtual void OnSlideDeactivate() {}
}
