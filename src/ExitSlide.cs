/*
 * Confirmation slide for quitting the game. Init records the HUD and the id of the slide to go
 * back to. Update handles keys and ButtonClicked handles HUD buttons, and both route to one of two
 * actions: returning to that slide, or ConfirmExit, which fades out, glitches the screen and quits
 * after 1.5 seconds. Palette changes recolor the top line and the button border.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ExitSlide : Slide, IColorizable {
    public WinBorder winBorder;
    public Quad topLine;
    public BorderedQuad buttonBorder;

    Hud hud;
    int prevSlideId;

    /// <summary>
    /// This does not override Slide.Init and has to be called before going back works, since
    /// prevSlideId otherwise keeps its default of 0.
    /// </summary>
    public virtual void Init(Hud hud, int prevSlideId) {
        this.hud = hud;
        this.prevSlideId = prevSlideId;
    }
    
    public override void Start() {
        Splice.Colors.Register(this);
    }

    public override void Update() {
        // Keys are ignored unless this slide is the one on screen.
        if (Splice.Slides.currentSlide == this) {
            // Escape key == back
            if (Input.GetButtonDown("Quit"))  {
                ExitExitSlide();
            }  

            // Enter key = enter
            if (Input.GetButtonDown("ToNextLevel"))  {
                StartCoroutine(ConfirmExit());
            }
        }
    }
    
    public override void ButtonClicked(HudButton button) {
        switch (button.type) {
            case "Exit":
                ExitExitSlide();
                break;
            case "ConfirmExitGame":
                StartCoroutine(ConfirmExit());
                break;
        }
    }

    public virtual void OnPaletteChanged(Palette palette) {
        topLine.color = palette.uiSecondary;
        buttonBorder.color = palette.uiSecondary;
    }

    public override void OnDestroy() {
        Splice.Colors.Unregister(this);
    }

    public virtual void ExitExitSlide() {
        Splice.Slides.ViewSlide(prevSlideId, true);
    }

    public virtual IEnumerator ConfirmExit() {
        // Deactivates whichever slide is current, which is this one when reached from Update.
        Splice.Slides.currentSlide.SetActive(false);

        // The fade targets the last palette in the levels list.
        Splice.Colors.FadeToPalette(Splice.Colors.levels.Count - 1); // Fade to black
        Splice.Display.StartCoroutine(Splice.Display.GlitchScreen(1.5f));

        // The wait matches the 1.5 s glitch, so the effect plays out before the application quits.
        yield return new WaitForSeconds(1.5f);

        Application.Quit();
    }
}
