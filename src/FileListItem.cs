/*
 * One row of the file list. It shows the file's base name, draws a selection highlight coloured by
 * the palette, and reports clicks to its parents with a FileSelected message. It registers with
 * the colour registry on Start and unregisters on destroy.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;

[Serializable]
public class FileListItem : MonoBehaviour, IColorizable
{
	public string filename;
	public string simplename;
	public Quad highlight;
	
	private bool highlighted = false;

	public virtual void Start()
	{
		Splice.Colors.Register(this);
		this.Select(false);
	}
	
	public virtual void Init(string filename)
	{
		this.filename = filename;
		
		TextMesh text = this.GetComponent<TextMesh>();
		// Keeps the text after the last '/' without the extension, so 'levels/intro.xml' becomes
		// 'intro'. A name with no '/' does not match and stays whole.
		text.text = this.simplename = Regex.Replace(filename, "^.*/(.*).xml$", "$1");
	}
	
	public virtual void Select(bool value)
	{
		this.highlighted = value;
		this.highlight.renderer.enabled = this.highlighted;
	}
	
	public virtual void Show(bool value)
	{
		this.gameObject.active = value;
		this.highlight.renderer.enabled = this.highlighted && value;
	}

	public virtual void OnMouseDown()
	{
		this.SendMessageUpwards("FileSelected", this);
	}

	public virtual void OnPaletteChanged(Palette palette)
	{
		this.highlight.color = palette.uiSecondary;
	}
	
	public virtual void OnDestroy()
	{
		Splice.Colors.Unregister(this);
	}
}
