using UnityEngine;
using System.Collections;

/// <summary>
/// A sequence title the camera flies through; it removes itself once Deanimate ends.
/// </summary>
[System.Serializable]
public class TitleSlide : Slide
{
	public TextMesh text;

	public virtual void SetText(string value)
	{
		text.text = value;
	}

	public override IEnumerator Animate()
	{
		Splice.FadePrimitives(gameObject, 1, 0.3f);
		yield return new WaitForSeconds(0.3f);
	}

	public override IEnumerator Deanimate()
	{
		Splice.FadePrimitives(gameObject, 0, 0.3f);
		yield return new WaitForSeconds(0.5f);
		Splice.Slides.DeleteSlide(this);
	}
}
