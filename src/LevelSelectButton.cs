/*
 * Colors its quad from three flags: enabled, active (set by slide activate and deactivate
 * messages) and hovered. It forwards clicks and plays a hover sound only while its slide is
 * active. The cursor callback is switched on only when the button is both active and enabled.
 * Palette changes replace the inactive and hover colors, which start as black and magenta.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(Quad))]
public class LevelSelectButton : HudButton, IColorizable
{
    public CursorHoverCallback cursorCallback;

    private Quad quad;

    private Color inactiveColor;
    private Color hoverColor;
    private bool isActive;
    private bool isHovered;

    public LevelSelectButton()
    {
        inactiveColor = Color.black;
        hoverColor = Color.magenta;
    }

    public override void Awake()
    {
        quad = GetComponent<Quad>();
        // Stays off until OnEnable or OnSlideActivate turns it on with the current flags.
        cursorCallback.enabled = false;
    }

    public override void OnEnable()
    {
        cursorCallback.enabled = isActive;
        UpdateColor();
    }

    public override void OnDisable()
    {
        cursorCallback.enabled = false;
        UpdateColor();
    }

    public override void OnSlideActivate()
    {
        isActive = true;
        // Uses the component's enabled flag, so a disabled button stays without a cursor callback
        // even on an active slide.
        cursorCallback.enabled = enabled;
    }

    public override void OnSlideDeactivate()
    {
        isHovered = false;
        UpdateColor();
        cursorCallback.enabled = isActive = false;
    }

    public override void OnMouseDown()
    {
        // Clicks are dropped while the slide is inactive.
        if (isActive)
            base.OnMouseDown();
    }

    public override void OnMouseEnter()
    {
        isHovered = true;
        UpdateColor();

        if (isActive && enabled)
        {
            Sfx sfx = Splice.Sfx.PlaySound("UIHover");
            // PlaySound may return nothing, hence the check. The hover pitch is randomized between
            // 0.7 and 1.3.
            if (sfx)
                sfx.ApplyEffect(new RandomPitchEffect(0.7f, 1.3f));
        }
    }

    public override void OnMouseExit()
    {
        isHovered = false;
        UpdateColor();
    }

    public override void UpdateColor()
    {
        // Order of checks: disabled gives the palette's primary color, active and hovered gives
        // the hover color, and anything else gives white.
        if (!enabled)
            quad.color = inactiveColor;
        else if (isActive && isHovered)
            quad.color = hoverColor;
        else
            quad.color = Color.white;
    }

    /// <summary>
    /// Registration happens in LevelSelectSlide.Start.
    /// </summary>
    public override void OnPaletteChanged(Palette palette)
    {
        inactiveColor = palette.uiPrimary;
        hoverColor = palette.uiSecondary;
        UpdateColor();
    }

    public override void OnDestroy()
    {
        Splice.Colors.Unregister(this);
    }
}
