/*
 * Animates the Epilogue and Editor menu buttons in response to ButtonHover and ButtonExit
 * messages. On hover, the hovered button moves toward negative z and the other toward positive z
 * along three-point iTween paths. The hovered collider also widens, the other button moves to the
 * DepthOfField layer and LogoRumble is flagged. On exit, both buttons tween back to the positions
 * recorded in Start. Routes, flags and the stored collider are shared between these calls, so
 * ButtonExit depends on an earlier ButtonHover.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EpiloguEditorAnimation : MonoBehaviour {

	public GameObject epilogueButton;
	public GameObject editorButton;
	public GameObject rumbleObject;
	public float rotationSpeed;
	public float defaultPathTime;
	
	private Vector3 epilogueDefaultPosition;
	private Vector3 editorDefaultPosition;
	private Vector3[] epilogueRoute;
	private Vector3[] editorRoute;
	private float defaultBoxSizeX;
	private BoxCollider boxCollider;
	private bool isEpilogue;
	private bool isEditor;

	public EpiloguEditorAnimation() {
		rotationSpeed = 6;
		defaultPathTime = 0.5f;
		epilogueRoute = new Vector3[3];
		editorRoute = new Vector3[3];
	}

	public void Start () {
		epilogueDefaultPosition = epilogueButton.transform.localPosition;
		editorDefaultPosition = editorButton.transform.localPosition;
	}
	
	private void ButtonHover(Component buttonObject) {
		// A name other than Epilogue or Editor leaves type 2, for which DrawRoute keeps the
		// previous routes.
		int buttonType = 2;
		if (buttonObject.gameObject.name == "Epilogue") {
			buttonType = 0;
			isEpilogue = true;
		}
		else if (buttonObject.gameObject.name == "Editor") {
			buttonType = 1;
			isEditor = true;
		}
			
		string text = ((TextMesh) epilogueButton.GetComponent(typeof(TextMesh))).text;
		((TextMesh) epilogueButton.GetComponent(typeof(TextMesh))).text = text + "e";
		
		// The hovered collider and its width are stored so that ButtonExit can restore them; it is
		// widened by 2 units here.
		boxCollider = (BoxCollider) buttonObject.GetComponent(typeof(BoxCollider));
		defaultBoxSizeX = boxCollider.size.x;
		Vector3 size = boxCollider.size;
		size.x = boxCollider.size.x + 2;
		boxCollider.size = size;
		
		MoveButtons(buttonType);

		if (buttonType == 0)
			editorButton.layer = LayerMask.NameToLayer("DepthOfField");
		else if (buttonType == 1)
			epilogueButton.layer = LayerMask.NameToLayer("DepthOfField");

		((LogoRumble) rumbleObject.GetComponent(typeof(LogoRumble))).onEpiloguEditorButtons = true;
	}
	
	private void MoveButtons(int buttonType) {
		// These are speed-based tweens in local space; each path starts at the button's current
		// position, so the move begins without a jump.
		this.DrawRoute(buttonType);
		Hashtable epilogueArgs = new Hashtable();
		epilogueArgs.Add("path", epilogueRoute);
		epilogueArgs.Add("movetopath", false);
		epilogueArgs.Add("speed", rotationSpeed);
		epilogueArgs.Add("islocal", true);
		iTween.MoveTo(epilogueButton, epilogueArgs);

		Hashtable editorArgs = new Hashtable();
		editorArgs.Add("path", editorRoute);
		editorArgs.Add("movetopath", false);
		editorArgs.Add("speed", rotationSpeed);
		editorArgs.Add("islocal", true);
		iTween.MoveTo(editorButton, editorArgs);
	}
	
	private void DrawRoute(int buttonType) {
		Vector3 epiloguePosition = epilogueButton.transform.localPosition;
		Vector3 editorPosition = editorButton.transform.localPosition;
		int startingPoint = 1;
		float midWayPointZ;
		
		// The middle z is the average of the two buttons' z values, or 0.5 when both sit at z 0.
		if (epiloguePosition.z == 0 && editorPosition.z == 0)
			midWayPointZ = 0.5f;
		else
			midWayPointZ = (epiloguePosition.z + editorPosition.z) / 2;
		
		// Example with both buttons at z 0 and Epilogue hovered: Epilogue passes z -0.5 and ends
		// at z -1, while Editor passes z 0.5 and ends at z 1.
		if (buttonType == 0) {
			// startingPoint is an int and midWayPointZ is a float. The end points therefore use
			// the overload that keeps x, and the middle points use the one that moves x one unit
			// away from zero.
			epilogueRoute = new Vector3[] {
				epiloguePosition, 
				this.DrawVector3(epilogueDefaultPosition, -midWayPointZ), 
				this.DrawVector3(epilogueDefaultPosition, -startingPoint) };

			editorRoute = new Vector3[] {
				editorPosition, 
				this.DrawVector3(editorDefaultPosition, midWayPointZ), 
				this.DrawVector3(editorDefaultPosition, startingPoint) };
		}
		else if (buttonType == 1) {
			epilogueRoute = new Vector3[] {
				epiloguePosition, 
				this.DrawVector3(epilogueDefaultPosition, midWayPointZ), 
				this.DrawVector3(epilogueDefaultPosition, startingPoint) };

			editorRoute = new Vector3[] {
				editorPosition, 
				this.DrawVector3(editorDefaultPosition, -midWayPointZ), 
				this.DrawVector3(editorDefaultPosition, -startingPoint) };
		}
		else
			Debug.Log("Cannot create route due to no button being selected");
	}
	
	private Vector3 DrawVector3(Vector3 startingPosition, int zPosition) => new Vector3(startingPosition.x, startingPosition.y, zPosition);
	
	private Vector3 DrawVector3(Vector3 startingPosition, float zPosition) {
		float startingX = startingPosition.x;
		return startingX >= 0 ? new Vector3(startingX + 1, startingPosition.y, zPosition) : new Vector3(startingX - 1, startingPosition.y, zPosition);
	}
	
	private void ButtonExit(Component buttonObject) {
		// When both flags are set, only the exited button's flag is cleared and the buttons keep
		// moving; otherwise both buttons return home and LogoRumble is released.
		if (isEpilogue && isEditor) {
			switch (buttonObject.gameObject.name) {
			case "Epilogue" :
				isEpilogue = false;
				break;
			case "Editor" :
				isEditor = false;
				break;
			}
		}
		else {
			isEpilogue = false;
			isEditor = false;
			iTween.Stop(epilogueButton);
			iTween.Stop(editorButton);
			this.UpdateMoveButtons();
			((LogoRumble) rumbleObject.GetComponent(typeof(LogoRumble))).onEpiloguEditorButtons = false;
		}

		// The collider, the layers and the text are reset on every exit; the text is cut to its
		// first seven characters.
		string text;
		Vector3 size = boxCollider.size;
		size.x = defaultBoxSizeX;
		boxCollider.size = size;
		editorButton.layer = LayerMask.NameToLayer("Default");
		epilogueButton.layer = LayerMask.NameToLayer("Default");
		text = ((TextMesh) (epilogueButton.GetComponent(typeof(TextMesh)))).text;
		((TextMesh) epilogueButton.GetComponent(typeof(TextMesh))).text = text.Substring(0, 7);
		
	}
	
	private void UpdateMoveButtons() {
		// Each path ends at the default position and is timed over defaultPathTime seconds with
		// sine easing, not run at a fixed speed.
		epilogueRoute = new Vector3[] {
			epilogueButton.transform.localPosition, 
			epilogueDefaultPosition, 
			epilogueDefaultPosition };

		editorRoute = new Vector3[] {
			editorButton.transform.localPosition, 
			editorDefaultPosition, 
			editorDefaultPosition };
	

		Hashtable epilogueArgs = new Hashtable();
		epilogueArgs.Add("path", epilogueRoute);
		epilogueArgs.Add("movetopath", false);
		epilogueArgs.Add("time", defaultPathTime);
		epilogueArgs.Add("easetype", "easeInOutSine");
		epilogueArgs.Add("islocal", true);
		iTween.MoveTo(epilogueButton, epilogueArgs);

		Hashtable editorArgs = new Hashtable();
		editorArgs.Add("path", editorRoute);
		editorArgs.Add("movetopath", false);
		editorArgs.Add("time", defaultPathTime);
		editorArgs.Add("easetype", "easeInOutSine");
		editorArgs.Add("islocal", true);
		iTween.MoveTo(editorButton, editorArgs);
	}
	
	private void OnDrawGizmos () {
		iTween.DrawPath(epilogueRoute);
		iTween.DrawPath(editorRoute);
	}
}
