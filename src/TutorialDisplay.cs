/*
 * Keeps a heading and subheading a fixed distance in front of the main camera and animates them
 * flying in or out vertically. Start scales the display and records the resting local positions of
 * both texts. Animate offsets from those positions, so it relies on Start having run. Animate
 * hides the texts for one frame, shows them, asks the Hud to show an edge effect for the angelic
 * or losing state, and then moves the heading up and the subheading down by the same amount over
 * flyTime seconds.
 */
using UnityEngine;
using System.Collections;

public class TutorialDisplay : MonoBehaviour {
    public float textOverallScale = 0.1f;
    public int textDistanceFromCamera = 5;
    public TextMesh heading;
    public TextMesh subHeading;

	public GameObject angelicBackground;

    public float verticalSizeMultiplier;
    public float horizontalSizeMultiplier;

    public bool isAngelic;
    public bool isLosing;

    public HudPlayer Hud;

    private Slide targetSlide;
    private Bounds targetBounds;
    private Vector3 headingStart;
    private Vector3 subHeadingStart;

    /// <summary>
    /// The full fly distance is 30 units along local y; it is added to the heading and subtracted
    /// from the subheading.
    /// </summary>
    private Vector3 distance = new Vector3(0, 30, 0);

    private float flyTime = 0.1f;
    // Use this for initialization
    public virtual void Start () {
        this.transform.localScale = Vector3.one * textOverallScale;
        this.headingStart = heading.transform.localPosition;
        this.subHeadingStart = subHeading.transform.localPosition;
    }
	
	// Update is called once per frame
	public virtual void Update () {
        // Runs every frame so the display follows the camera at textDistanceFromCamera units along
        // its forward axis.
        this.transform.position = Camera.main.transform.TransformPoint(new Vector3(0,0,textDistanceFromCamera));
	}

    public virtual void SetHeading(string text){
        this.heading.text = text;
    }

    public virtual void SetSubHeading(string text){
        this.subHeading.text = text;
    }

    public virtual IEnumerator Animate (bool flyIn) {
        heading.renderer.enabled = false;
        subHeading.renderer.enabled = false;
        angelicBackground.active = false;

        yield return null;

        heading.renderer.enabled = true;
        subHeading.renderer.enabled = true;

        if(isAngelic) {
            angelicBackground.active = true;
            Hud.SendMessage("ShowEdgeLightening");
        } else if(isLosing) {
            Hud.SendMessage("ShowEdgeDarkening");
        }

        Vector3 spacing = new Vector3();
        float t = 0;
        while(t <= flyTime) {
            // t / flyTime goes from 0 to 1, so flying in at the halfway point (t = 0.05) gives a
            // spacing of (0, 15, 0).
            if(flyIn) spacing = Vector3.Lerp(distance, Vector3.zero, t / flyTime);
            else spacing = Vector3.Lerp(Vector3.zero, distance, t / flyTime);

            heading.transform.localPosition = headingStart + spacing;
            subHeading.transform.localPosition = subHeadingStart - spacing;

            t += Time.deltaTime;

            yield return null;
        }
        // The last frame's t can stop short of flyTime, so the final positions are set exactly
        // here. Flying out also hides both edge effects.
        if(flyIn) {
            heading.transform.localPosition = headingStart;
            subHeading.transform.localPosition = subHeadingStart;
        } else {
            heading.transform.localPosition = headingStart + distance;
            subHeading.transform.localPosition = subHeadingStart - distance;

            Hud.SendMessage("HideEdgeLightening");
            Hud.SendMessage("HideEdgeDarkening");
        }

    }
}
