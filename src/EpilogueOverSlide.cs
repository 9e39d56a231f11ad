/*
 * Closing slide with front and back stripe layers colored from the palette's secondary and primary
 * colors and scrolled in opposite directions each frame. It registers for palette changes in Start
 * and unregisters in OnDestroy. Init only stores the HUD and returns an empty enumerator, so
 * anything waiting on it resumes at once.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EpilogueOverSlide : Slide, IColorizable {
    public GameObject shadowLogo;

    public Wedge stripesFront;
    public Wedge solidFront;

    public Wedge stripesBack;
    public Wedge solidBack;

    public Quad backIcon;
    public Quad line;

    public BorderedQuad largeBox;

    Hud hud;

    public float scrollRate = 1.2f;

    public override void Start() {
        Splice.Colors.Register(this);
    }

    public override void OnDestroy() {
        Splice.Colors.Unregister(this);
    }

    public virtual void OnPaletteChanged(Palette palette) {
        stripesFront.color = solidFront.color = largeBox.color = line.color = palette.uiSecondary;
        stripesBack.color = solidBack.color = backIcon.color = palette.uiPrimary;
    }

    public override void Update() {
        stripesFront.renderer.sharedMaterial.mainTextureOffset = new Vector2( Time.time * scrollRate, 0);
        stripesBack.renderer.sharedMaterial.mainTextureOffset = new Vector2( Time.time * -scrollRate, 0);

        // If the shadow logo is on the active layer, it is moved to the inactive layer. After that
        // move the check fails on later frames, so nothing more happens.
        if (shadowLogo.layer == activeLayer) {
            SetLayerRecursively(shadowLogo, inactiveLayer);
        }
    }

    public override IEnumerator Init(Hud hud) {
        this.hud = hud;
        
        return new object[0].GetEnumerator();
    }
}
