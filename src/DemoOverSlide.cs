/*
 * Intro slide that colors its wedges, quads and boxes from the active palette and scrolls its
 * stripe texture every frame. Start registers it with the color manager so OnPaletteChanged
 * receives palettes, and OnDestroy unregisters it. Init stores the HUD and, as a coroutine, runs
 * the logo reveal.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DemoOverSlide : Slide, IColorizable {
    public Wedge stripes;
    public Wedge solid;
    public Quad line;
    public BorderedQuad smallBox;
    public BorderedQuad largeBox;
    public Quad divider;
    public Transform logo;

    public float scrollRate = 1.2f;

    Hud hud;

    public override void Start() {
        Splice.Colors.Register(this);
    }

    public override IEnumerator Init(Hud hud) {
        this.hud = hud;
        // Collects the BasicAnimation components under the logo once, so both loops below act on
        // the same set.
        Component [] animations = logo.GetComponentsInChildren(typeof(BasicAnimation));

        // Stop all of the logo pieces from animating
        foreach (BasicAnimation anim in animations) {
            anim.Stop();
            anim.renderer.enabled = false;
        }

        yield return new WaitForSeconds(2);

        // Then start each of of the logo pieces animating
        foreach (BasicAnimation anim in animations) {
            anim.Play();
            anim.renderer.enabled = true;
        }
    }

    public override void OnDestroy() {
        Splice.Colors.Unregister(this);
    }

    public virtual void OnPaletteChanged(Palette palette) {
        stripes.color = solid.color = smallBox.color = palette.uiPrimary;
        line.color = largeBox.color = divider.color  = palette.uiSecondary;
    }

    public override void Update() {
        // The offset grows linearly with time: at 2.5 s with a rate of 1.2 it is 3.0 on x. Because
        // this writes to sharedMaterial, every renderer using that material scrolls too.
        stripes.renderer.sharedMaterial.mainTextureOffset = new Vector2(Time.time * scrollRate, 0 );
    }
}
