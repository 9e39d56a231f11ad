/*
 * Drives one level selector tile from a Level: its label, its material, a completion bar and an
 * angelic-completion quad. Init stores the level and its indices, calls level.Load, then calls
 * UpdateDisplay. After that, the slide activation and mouse hover callbacks flip isActive or
 * isHovered and call UpdateDisplay again, so that method is where the visuals are recomputed.
 * Clicks and the hover callback are enabled only while the slide is active and the level is
 * available. ShowDivider and AlignFirstSelector resize and shift the completion bar for the last
 * and first tiles.
 */
using UnityEngine;

public class SequenceSelector : MonoBehaviour {
	public TextMesh display;
	public GameObject divider;
    public string hoverText;
    public GameObject completedBar;
    public Quad angelicCompletion;

    public Level level;
	public int sequenceNumber;
	public int levelNumber;

	public Material completedMaterial;
	public Material hoverMaterial;
	public Material notCompletedMaterial;

    public Material completedBarLight;
    public Material completedBarDark;
    public Material completedBarWhite;

    public HudButton button;
    public CursorHoverCallback cursorCallback;

    /// <summary>
    /// isActive and isHovered are set by the callbacks below, while the other three flags are
    /// refreshed from the level on every UpdateDisplay.
    /// </summary>
    private bool isActive = false;
    private bool isHovered = false;

    private bool isAvailable = false;
    private bool isCompleted = false;
    private bool isAngelicCompletion = false;


    public virtual void Start () {

	}

    public virtual void Init(Level level, int levelNumber, int sequenceNumber){
        this.level = level;
        this.sequenceNumber = sequenceNumber;
        this.levelNumber = levelNumber;

        // Load runs before UpdateDisplay so that the availability and completion flags read there
        // come from the level's loaded state.
        this.level.Load();

        UpdateDisplay();
    }

    public virtual void ShowDivider(bool value){
         divider.renderer.enabled = value;

       // The bar width and x offset are set whatever value is passed; only the divider's
       // visibility depends on it.
       float x = 5.19f; 
        Vector2 size = completedBar.GetComponent<Quad>().size;
        size.x = x;
        completedBar.GetComponent<Quad>().size = size;
        Vector3 pos = completedBar.transform.localPosition;
        pos.x = -0.2647247f;
        completedBar.transform.localPosition = pos;
    }

    public virtual void AlignFirstSelector(){
        float x = 5.28f; 
        Vector2 size = completedBar.GetComponent<Quad>().size;
        size.x = x;
        completedBar.GetComponent<Quad>().size = size;
        Vector3 pos = completedBar.transform.localPosition;
        pos.x = .02803421f;
        completedBar.transform.localPosition = pos;
    }

    public virtual void UpdateDisplay(){
        DisplayText();

        isAvailable = level.GetAvailable();
        isCompleted = level.GetComplete();
        isAngelicCompletion = level.GetAngelicCompletion();

        cursorCallback.enabled = isActive && isAvailable ? true : false;
        button.enabled = isActive && isAvailable ? true : false;
            

        // The hover material needs the tile to be both active and hovered. Otherwise an available
        // tile shows completedMaterial even when it is not completed, and an unavailable tile
        // shows notCompletedMaterial.
        if (isAvailable) {
            if ( isActive && isHovered){
                renderer.sharedMaterial = hoverMaterial;
            } else {
                 renderer.sharedMaterial = completedMaterial;
            }   
        } else {
            renderer.sharedMaterial = notCompletedMaterial;
        }

        // For a completed level, hovering lights the bar, and for an angelic completion it also
        // hides this tile's renderer and shows the angelic quad instead; leaving restores the tile
        // with a white bar. Unfinished levels get the dark bar and no angelic quad.
        if( isCompleted) {
            if(isHovered){
                if(isCompleted){
                    completedBar.renderer.sharedMaterial = completedBarLight;
                }   

                if(isAngelicCompletion && isHovered){
                    renderer.enabled = false;
                    angelicCompletion.gameObject.active = true;
                }


            } else {
                renderer.enabled = true;
                angelicCompletion.gameObject.active = false;
                completedBar.renderer.sharedMaterial = completedBarWhite;
            }

        } else {
            angelicCompletion.gameObject.active = false;
            renderer.enabled = true;
            completedBar.renderer.sharedMaterial = completedBarDark;
        }

    }

	public virtual void DisplayText(){
		// Both numbers wrap modulo 7 and become 1-based, so sequenceNumber 2 with levelNumber 8
		// gives "STR.302".
		display.text = string.Format("STR.{0}0{1}", ((sequenceNumber % 7) + 1), ((levelNumber % 7) + 1));
	}

	public virtual void OnSlideActivate() {
        isActive = true;
        UpdateDisplay();
	}

	public virtual void OnSlideDeactivate() {
        isActive = false;
        UpdateDisplay();
	}

    public virtual void OnMouseEnter(){
        isHovered = true;
        UpdateDisplay();
	}

	public virtual void OnMouseExit(){
		isHovered = false;
        UpdateDisplay();
	}
}
