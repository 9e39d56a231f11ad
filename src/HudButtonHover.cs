/*
 * Tints a target quad with the palette's secondary UI color while the button is enabled and
 * hovered, and white otherwise; registering with the shared color registry at start lets palette
 * changes reach it.
 */
using UnityEngine;

[System.Serializable]
public class HudButtonHover : HudButton, IColorizable
{
	public Quad target;
	
	Color inactiveColor;
	Color hoverColor;
	
	bool isHovered = false;
	
	override public void Start()
	{
		Splice.Colors.Register( this );
	}

	override public void UpdateColor()
	{
		// Without a target quad there is nothing to tint.
		if(!target)
			return;		

		if(enabled && isHovered)
			target.color = hoverColor;
		else
			target.color = Color.white;
	}
	
	override public void OnPaletteChanged( Palette palette )
	{
		inactiveColor = palette.uiPrimary;
		hoverColor = palette.uiSecondary;
		UpdateColor();
	}
	
	override public void OnMouseOver()
	{
		isHovered = true;
		UpdateColor();
	}
	
	override public void OnMouseExit()
	{
		isHovered = false;
		UpdateColor();
	}
	
	override public void OnDisable()
	{
		isHovered = false;
		UpdateColor();
	}
	
	override public void OnDestroy()
	{
		Splice.Colors.Unregister( this );
	}
}
