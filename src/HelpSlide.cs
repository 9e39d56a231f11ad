/*
 * Shows one help tutorial at a time from helpPrefabs: the chosen prefab is the only one left
 * active, and its header and text are copied into this slide's text meshes. The Next and Prev
 * buttons move the index with wraparound. Update scrolls two stripe quads in opposite directions.
 * The Quit button or the Help button calls ExitHelpSlide, which reactivates the hud and returns to
 * the simulation slide, so Init must have supplied the hud first. The slide registers for palette
 * changes in Start and unregisters in OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class HelpSlide : Slide, IColorizable
{
    public TextMesh header;
    public Quad topStripes, bottomStripes;

    /// <summary>
    /// Index into helpPrefabs; it must be in 0..Length-1 at Start, because FocusContent and
    /// ResetContent index the array directly.
    /// </summary>
    public int currentContent;
    public Transform center;
    public Tutorial[] helpPrefabs;

    public TextMesh helpText;

    public float scrollSpeed;

    public Vector3 boundingBox = new Vector3(16, 15, 1.18f);

    public float slidesRadius;
    private float degreeDelta;

    /// <summary>
    /// Set only by Init and used by ExitHelpSlide.
    /// </summary>
    private Hud hud;

    private float currentAngle;
    private float maxDeltas;

    public virtual void Init(Hud hud)
    {
        this.hud = hud;
    }

    public override void Start()
    {
        Splice.Colors.Register(this);
        // FocusContent already ends with ResetContent, so the next call repeats the same text
        // assignment.
        FocusContent(currentContent);
        ResetContent();
        GetComponent<BoxCollider>().size = boundingBox;
        // Moves center back by slidesRadius along local z each time Start runs.
        center.localPosition = new Vector3(center.localPosition.x, center.localPosition.y, center.localPosition.z - slidesRadius);
    }

    public override void Update()
    {
        topStripes.uvOffset.x = topStripes.uvOffset.x + scrollSpeed * Time.deltaTime;
        bottomStripes.uvOffset.x = bottomStripes.uvOffset.x - scrollSpeed * Time.deltaTime;
        // C# remainder keeps the sign, so the bottom offset, which keeps decreasing, stays in (-1,
        // 0]. For example, -1.3 % 1 gives -0.3.
        topStripes.uvOffset.x = topStripes.uvOffset.x % 1;
        bottomStripes.uvOffset.x = bottomStripes.uvOffset.x % 1;

        // The exact type comparison means a subclass of HelpSlide as the current slide does not
        // exit here.
        if (Input.GetButtonDown("Quit") && Splice.Slides.currentSlide.GetType() == typeof(HelpSlide))
            ExitHelpSlide();
    }

    public override void OnPaletteChanged(Palette palette)
    {
        topStripes.color = bottomStripes.color = palette.uiPrimary;
    }

    public override void OnDestroy()
    {
        Splice.Colors.Unregister(this);
    }

    void ResetContent()
    {
        header.text = helpPrefabs[currentContent].header;
        helpText.text = helpPrefabs[currentContent].text;
    }

    /// <summary>
    /// Leaves only the prefab at number active. If number is outside the array, every prefab is
    /// deactivated and the indexing in ResetContent fails.
    /// </summary>
    void FocusContent(int number)
    {
        for (int i = 0; i < helpPrefabs.Length; i++)
            if (i != number)
                helpPrefabs[i].gameObject.SetActiveRecursively(false);
            else
                helpPrefabs[i].gameObject.SetActiveRecursively(true);

        ResetContent();
    }

    public override void ButtonClicked(HudButton button)
    {
        switch (button.type)
        {
            case "Help":
                ExitHelpSlide();
                break;
            case "NextTip":
                // Wraps forward: with 3 prefabs, index 2 goes to 0.
                currentContent = (currentContent + 1) != helpPrefabs.Length ? currentContent + 1 : 0;
                FocusContent(currentContent);
                break;
            case "PrevTip":
                // Wraps backward: index 0 goes to Length - 1, so 2 when there are 3 prefabs.
                currentContent = (currentContent - 1) >= 0 ? currentContent - 1 : helpPrefabs.Length - 1;
                FocusContent(currentContent);
                break;
        }
    }

    public override void ExitHelpSlide()
    {
        hud.Activate();
        Splice.Slides.ViewSlide(Splice.Slides.simulationSlide, true);
    }

    public override System.Collections.IEnumerator Rotate(float degrees)
    {
        // The new yaw is the current yaw minus degrees, wrapped by Repeat. For example, yaw 10 and
        // degrees 30 give 340.
        Vector3 target = new Vector3(center.localEulerAngles.x, Mathf.Repeat(center.localEulerAngles.y - degrees, 360), center.localEulerAngles.z);

        while (true)
        {
            yield return null;
            // Steps at most 2 radians per frame. The target is kept within 0-360, as the Euler
            // angles read back are, and is reached within 0.01 degrees.
            center.localEulerAngles = Vector3.RotateTowards(center.localEulerAngles, target, 2, 2);
            print("Target is" + target + " and current is" + center.localEulerAngles);
            // This distance check is the loop's only exit.
            if (Vector3.Distance(center.localEulerAngles, target) < 0.01f)
            {
                print("Okay");
                break;
            }

        }
    }
}
