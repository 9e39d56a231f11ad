/*
 * Pairs a shader color property name with the palette slot that fills it.
 */
using UnityEngine;

[System.Serializable]
public class ColorizableProperty
{
	public string property = "_Color";

	public PaletteColorType type;
}
