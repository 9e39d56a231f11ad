/*
 * Fills a tooltip's title and splice-count text, and when helpScreenAnimator is set it scrolls the
 * textures of two lines horizontally over time.
 */
using UnityEngine;

public class Tooltip : MonoBehaviour {
    public Line ascend;
    public Line baseline;

	public TextMesh title;
	public TextMesh splices;

    public float spliceTextOffset;
	//HelpScreen
	public bool helpScreenAnimator;
	public float scrollSpeed;

	public Tooltip() {
		scrollSpeed = 1.83f;
	}

    public virtual void SetSplices(int used, int available) {
        // Shows the remaining count, so used 1 of available 3 gives "2 of 3 splices"; the plural
        // "s" is dropped only when available is 1.
        splices.text = string.Format("{0} of {1} splice{2}", available - used, available,
                                     available != 1 ? "s" : string.Empty);
        
    }

    public virtual void SetLevel(int sequence, int level) {
        // Sequence 2 and level 5 give "STRAND 205".
        title.text = string.Format("STRAND {0:0}0{1:0}", sequence, level);
    }

	public virtual void Update() {
		if(helpScreenAnimator){
			float offset = Time.time * scrollSpeed;
			// The offset is written to the shared material, so every renderer that uses it scrolls
			// as well.
			ascend.renderer.sharedMaterial.mainTextureOffset = new Vector2(offset,0);
			baseline.renderer.sharedMaterial.mainTextureOffset = new Vector2(offset,0);
		}
	}
}
