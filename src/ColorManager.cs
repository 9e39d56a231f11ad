/*
 * Drives scene colors from a list of palettes: materials and registered listeners get the palette
 * at currentPalette. SetColors applies it at once, while the FadeColors coroutine blends toward it
 * over about six seconds. FadeToPalette and both RefreshColors overloads stop any running fade
 * before acting. That keeps one fade running at a time and stops a fade in progress from
 * overwriting an instant refresh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class ColorManager : Manager
{
	public float colorChangeSmoothing = 0.01f;

	public List<ColorizableMaterial> materials = new List<ColorizableMaterial>();

	public List<Palette> levels = new List<Palette>();

	/// <summary>
	/// Register keeps this list free of duplicates.
	/// </summary>
	List<IColorizable> colorizables = new List<IColorizable>();

	int currentPalette;

	public int debugId;

	public override void Start()
	{
		RefreshColors();
	}

	/// register to receive color updates
	public override void Register(IColorizable colorizable)
	{
		if(!colorizables.Contains(colorizable))
		{
			colorizables.Add(colorizable);
			
			// A new listener gets the current palette straight away instead of waiting for the
			// next change.
			colorizable.OnPaletteChanged(levels[currentPalette]);
		}
	}

	/// unregister to receive color updates
	public override void Unregister(IColorizable colorizable)
	{
		colorizables.Remove(colorizable);
	}

	public override void FadeToPalette(int id)
	{
		if(id < 0 || id >= levels.Count)
			Debug.LogWarning("There is no color entry for id " + id);

		// Out-of-range ids are clamped after the warning: with four palettes, 7 becomes 3 and -1
		// becomes 0.
		currentPalette = Mathf.Clamp(id, 0, levels.Count - 1);

		StopCoroutine("FadeColors");
		StartCoroutine("FadeColors");
	}

	public override int GetPaletteId()
	{
		return currentPalette;
	}

	public override IEnumerator FadeColors()
	{
		Palette palette = levels[currentPalette];
		float t = 0;
		float fadeTime = 6;

		while(t <= fadeTime)
		{
			foreach(ColorizableMaterial cMaterial in materials)
			{
				foreach(ColorizableProperty cProperty in cMaterial.properties)
				{
					// Blends from each material's present color, not from a stored start. At t = 3
					// each color moves halfway toward the target, so the approach speeds up as the
					// fade goes on.
					cMaterial.LerpColors(palette, t/fadeTime);
				}
			}
			
			foreach(IColorizable colorizable in colorizables)
			{
				colorizable.OnPaletteChanged(palette);
			}
			
			t += Time.deltaTime;
			
			yield return null;
		}
	}

	public override void SetColors(Palette colors)
	{
		foreach(ColorizableMaterial m in materials)
		{
			m.SetColors(colors);
		}

		foreach(IColorizable colorizable in colorizables)
		{
			colorizable.OnPaletteChanged(colors);
		}
	}

	public override void RefreshColors()
	{
		StopCoroutine("FadeColors");
		
		Palette palette = levels[currentPalette];

		SetColors(palette);
	}

	public override void RefreshColors(int paletteId)
	{
		Debug.LogWarning("Current Palette Id: " + paletteId);
		StopCoroutine("FadeColors");

		// Unlike FadeToPalette, the id is not clamped here, so it must be a valid index into
		// levels.
		currentPalette = paletteId;
		Palette palette = levels[paletteId];

		SetColors(palette);
	}
}
