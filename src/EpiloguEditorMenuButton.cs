/*
 * On the epilogue screen, hover uses the base HudButton behaviour. On the editor screen, hover and
 * exit are sent upward as ButtonHover and ButtonExit, and hover plays a sound at a random pitch
 * between 0.7 and 1.3.
 */
using UnityEngine;

[System.Serializable]
public class EpiloguEditorMenuButton : HudButton {
	public EpiloguEditorMenuButton() {
	}
	
	public override void OnMouseEnter() {
		if (enabled && gameObject.active) {
			if (Splice.Slides.showEpilogue)
				base.OnMouseEnter();
			else if (Splice.Slides.showEditor) {
				gameObject.SendMessageUpwards("ButtonHover", this);
				Sfx sfx = Splice.Sfx.PlaySound("UIHover");
				if (sfx)
					sfx.ApplyEffect(new RandomPitchEffect(0.7f, 1.3f));
			}
		}
	}
	
	public override void OnMouseExit() {
		if (enabled)
			if (Splice.Slides.showEditor)
				gameObject.SendMessageUpwards("ButtonExit", this);
	}

}
