/*
 * Holds the named colors of one palette and maps a PaletteColorType to the matching field.
 */
using UnityEngine;

[System.Serializable]
public class Palette
{
	public string name;

	public Color ambient = Color.black;
	
	public Color bgPrimary = Color.black;

	public Color bgSecondary = Color.black;

	public Color bgTertiary = Color.black;

	public Color uiPrimary = Color.black;

	public Color uiSecondary = Color.black;

	public Color gamePrimary = Color.white;

	public Color gameSecondary = Color.white;

	public virtual Color GetColor(PaletteColorType type)
	{
		// Any type without a case returns magenta.
		Color c = Color.magenta;

		switch(type)
		{
			case PaletteColorType.AMBIENT:
				c = this.ambient;
				break;

			case PaletteColorType.BG_PRIMARY:
				c = this.bgPrimary;
				break;

			case PaletteColorType.BG_SECONDARY:
				c = this.bgSecondary;
				break;
				
			case PaletteColorType.BG_TERTIARY:
				c = this.bgTertiary;
				break;

			case PaletteColorType.UI_PRIMARY:
				c = this.uiPrimary;
				break;
				
			case PaletteColorType.UI_SECONDARY:
				c = this.uiSecondary;
				break;

			case PaletteColorType.GAME_PRIMARY:
				c = this.gamePrimary;
				break;
				
			case PaletteColorType.GAME_SECONDARY:
				c = this.gameSecondary;
				break;
		}
		return c;
	}
}
