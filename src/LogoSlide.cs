using System;
using UnityEngine;

[Serializable]
public class LogoSlide : Slide
{
    public HudButton button;
    public GameObject epilogueButton;
    public GameObject editorButton;
    public GameObject rumbleBufferButton;

    public Hud hud;

    public int paletteId;

    /// <summary>
    /// The epilogue button sits at the first position when shown alone and at the second when shown
    /// beside the editor button.
    /// </summary>
    public Vector3 epilogueDefaultPosition = new Vector3(-2, -3.5f, 0);
    public Vector3 epiloguEditorDefaultPosition = new Vector3(-4.5f, -3.5f, 0);
    private bool isActive;

    public override void SetActive(bool value)
    {
        base.SetActive(value);

        if (value)
            Splice.Colors.FadeToPalette(paletteId);
    }

    public override void Update()
    {
    }

    public override void OnSlideActivate()
    {

        button.enabled = true;
        hud.ShowCopyright(true);
        // The epilogue-only case needs both showEpilogue and the src build type. Otherwise,
        // showEditor alone reveals all three buttons.
        if (Splice.Slides.showEpilogue && Splice.Platform.defaultBuildType == BuildType.src)
        {
            epilogueButton.transform.localPosition = epilogueDefaultPosition;
            epilogueButton.SetActiveRecursively(true);
            editorButton.SetActiveRecursively(false);
            rumbleBufferButton.SetActiveRecursively(false);
        }
        else if (Splice.Slides.showEditor)
        {
            epilogueButton.transform.localPosition = epiloguEditorDefaultPosition;
            epilogueButton.SetActiveRecursively(true);
            editorButton.SetActiveRecursively(true);
            rumbleBufferButton.SetActiveRecursively(true);
        }
        else
        {
            epilogueButton.SetActiveRecursively(false);
            editorButton.SetActiveRecursively(false);
            rumbleBufferButton.SetActiveRecursively(false);
        }

        isActive = true;
    }

    public override void OnSlideDeactivate()
    {
        button.enabled = false;
        hud.ShowCopyright(false);
        isActive = false;
    }
}
