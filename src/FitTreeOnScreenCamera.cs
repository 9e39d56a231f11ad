/*
 * Each physics step while slideToFollow is set, this camera is placed in front of that slide and
 * aimed at it. The aim point follows the slide's spot on the spiral plus its bounds centre, the
 * distance grows with the bounds, and the mouse nudges the view. Every input is smoothed with
 * Lerp, so the camera eases toward a new MoveToSlide target.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent (typeof (Camera))]
public class FitTreeOnScreenCamera : MonoBehaviour {

	public SlideManager slideManager;
	public float minimumZoom = 8;
	public float horizontalZoomMultiplier = 1.2f;
	public float verticalZoomMultiplier = 1.5f;
	public float movementSmoothing = 0.05f;
	public float cameraOffsetSmoothing = 0.1f;
	public DepthOfField dof;
	public Vector2 mouseMoveToCameraMoveMultiplier = new Vector2(0.0001f,0.00001f);
	public Slide slideToFollow;

	private float lerpPosition;
	private float position;
	private Vector3 lookAt;
	private Vector3 lookAtOffset;
	private Vector3 cameraOffset;
	private Vector3 mouseOffset;
	private float currentZoom;
	
	public void Start () {
		lerpPosition = 0;
		position = 0;
		lookAt = Vector3.zero;
		cameraOffset = Vector3.zero;
		mouseOffset = Vector3.zero;
		slideManager = Splice.Slides;
	}

	public void FixedUpdate () {
		if(slideToFollow != null){
			// Mouse offset
			Vector3 mousePos = Input.mousePosition - new Vector3(Screen.width/2, Screen.height/2, 0);
			mousePos.x *= mouseMoveToCameraMoveMultiplier.x;
			mousePos.y *= mouseMoveToCameraMoveMultiplier.y;
			mouseOffset = Vector3.Lerp(mouseOffset,mousePos,movementSmoothing);

			// Center of gameobject
			Bounds bounds = slideToFollow.GetBounds();
			lookAtOffset = Vector3.Lerp(lookAtOffset,bounds.center,movementSmoothing * 0.7f);

			// Zoom
			float height = bounds.size.y;
			float width = bounds.size.x;
			float zoom;
			
			// The larger side sets the distance: width 10 and height 4 give 12, and adding
			// minimumZoom 8 puts the camera 20 units back along the negative slide normal.
			if (height <= width)
				zoom = width * horizontalZoomMultiplier;
			else
				zoom = height * verticalZoomMultiplier;
			
			currentZoom = Mathf.Lerp(currentZoom,minimumZoom + zoom, cameraOffsetSmoothing);
			cameraOffset = Vector3.Lerp(cameraOffset,-Splice.Slides.GetSlideNormal(position) * currentZoom,cameraOffsetSmoothing);

			// Position
			lerpPosition = Mathf.Lerp(lerpPosition,slideToFollow.helixPosition,movementSmoothing);
			position = Mathf.Lerp(position,lerpPosition,movementSmoothing);
			float distance = slideManager.GetSlideDistanceAlongSpiral(position);
			// The spiral point is offset in the slide's local space and then turned back into
			// world space.
			lookAt = slideToFollow.transform.InverseTransformPoint(slideManager.GetPositionAlongSpiral(distance));
			lookAt += lookAtOffset;
			lookAt = slideToFollow.transform.TransformPoint(lookAt);
			Vector3 destination = lookAt + cameraOffset;
			
			// The mouse offset is rotated and scaled by the slide's transform before it is added.
			transform.position = destination + (slideToFollow.transform.TransformPoint(mouseOffset) - slideToFollow.transform.position);
			transform.LookAt(lookAt);
		}
	}
	
	public void MoveToSlide(Slide newSlide) => slideToFollow = newSlide;
	
	public void OnDrawGizmos(){
		Gizmos.color = Color.cyan;
		Gizmos.DrawWireCube(lookAt,Vector3.one * 0.25f);
	}
}
