/*
 * Recolours up to three quads from the current palette: the highlight quad gets uiSecondary, the
 * background quad uiPrimary and the white quad plain white. It registers with Splice.Colors in
 * Start and unregisters in OnDestroy.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour, IColorizable
{
    public Quad highlightColorQuad;
    public Quad backgroundColorQuad;
    public Quad whiteColorQuad;

    public string header;
    public string text;

    // Use this for initialization
    public virtual void Start () {
        Splice.Colors.Register(this);
    }
	
    // Update is called once per frame
    public virtual void Update () {
        
    }

    public virtual void OnPaletteChanged(Palette palette){
        // Each quad is optional, and an unassigned one fails this check and is left alone.
        if (highlightColorQuad) {
            highlightColorQuad.color = palette.uiSecondary;
        }

        if (backgroundColorQuad) {
            backgroundColorQuad.color = palette.uiPrimary;
        }

        if (whiteColorQuad) {
            whiteColorQuad.color = Color.white;
        }
    }

    public virtual void OnDestroy() {
        Splice.Colors.Unregister(this);
    }
    
}
