using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Anchors
// Gives an engine developers a quick way to layout their user interface
// This help exports to all forms of platforms because all based off the main camera
[System.Serializable]
[ExecuteInEditMode()] 
public class Layout : MonoBehaviour
{
	/// <summary>
	/// One layout per name; a later Awake with the same name replaces the earlier entry.
	/// </summary>
	public static Dictionary<string, Layout> layouts = new Dictionary<string, Layout>();
	
	// Anchors register themselves through AddAnchor
	private List<LayoutAnchor> anchors;
	public string layoutName;

	public Layout()
	{
		anchors = new List<LayoutAnchor>();
		layoutName = "Default";
	}

	public virtual void Awake()
	{
		// Registered in Awake so anchors, which wait a frame in Start, can find it.
		layouts[layoutName] = this;
		StartCoroutine("UpdatePositions");
	}

	// periodically check to see if anchors have moved at all
	public virtual IEnumerator UpdatePositions()
	{
		foreach(LayoutAnchor anchor in anchors)
			if(anchor)
				anchor.UpdatePosition();
		
		yield return new WaitForSeconds(2);
		StartCoroutine(UpdatePositions());
	}
	
	public virtual void AddAnchor(LayoutAnchor anchor)
	{
		anchors.Add(anchor);
	}
	
	// grabs the world point the viewport is trying to get
	public virtual Vector3 GetPoint(Vector2 point)
	{
		// Placed just inside the far clip plane, behind everything else the camera draws.
		return camera.ViewportToWorldPoint(new Vector3(point.x, point.y, camera.farClipPlane - 1));
	}

	public static Layout GetLayout(string layoutName)
	{
		return layouts.ContainsKey(layoutName) ? layouts[layoutName] : null;
	}

	public virtual void Main(){}
}
