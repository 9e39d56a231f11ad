/*
 * Game over slide. It colors two pairs of wedges plus the box and line from the palette, and
 * scrolls the thin and fat stripes in opposite directions each frame. Start and OnDestroy register
 * and unregister it for palette changes. Init stores the HUD and, as a coroutine, stops and hides
 * every logo animation, waits two seconds, then restarts and shows them all together.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GameOverSlide : Slide, IColorizable {
    public Wedge stripes;
    public Wedge solid;

    public Wedge stripesFat;
    public Wedge solidFat;

    public Quad line;
    
    public BorderedQuad largeBox;

    public Transform logo;

    Hud hud;

    public float scrollRate = 1.2f;

    public override void Start() {
        Splice.Colors.Register(this);
    }

    public override void OnDestroy() {
        Splice.Colors.Unregister(this);
    }

    public virtual void OnPaletteChanged(Palette palette) {
        stripes.color = solid.color = largeBox.color = line.color = palette.uiSecondary;
        stripesFat.color = solidFat.color = palette.uiPrimary;
    }

    public override void Update() {
        stripes.renderer.sharedMaterial.mainTextureOffset = new Vector2( Time.time * scrollRate, 0);
        // The negated rate scrolls this layer the other way: at 1 s with a rate of 1.2 the offsets
        // are 1.2 and -1.2.
        stripesFat.renderer.sharedMaterial.mainTextureOffset = new Vector2( Time.time * -scrollRate, 0);
    }
    
    public override IEnumerator Init(Hud hud) {
        this.hud = hud;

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
}
