/*
 * Writes palette colors into one Material's color properties, either directly or as a partial step
 * toward the palette.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ColorizableMaterial
{
	public Material material;

	public List<ColorizableProperty> properties = new List<ColorizableProperty>();

	public virtual void SetColors(Palette colors)
	{
		foreach(ColorizableProperty property in properties)
		{
			material.SetColor(property.property, colors.GetColor(property.type));
		}
	}

	public virtual void LerpColors(Palette colors, float t)
	{
		foreach(ColorizableProperty property in properties)
		{
			// Reads back the material's current color on each call, so repeated calls keep closing
			// the gap.
			material.SetColor(property.property, Color.Lerp(material.GetColor(property.property), colors.GetColor(property.type), t));
		}
	}
}
