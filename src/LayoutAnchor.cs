using UnityEngine;
using System.Collections;

[System.Serializable]
[ExecuteInEditMode()] 
public class LayoutAnchor : MonoBehaviour
{
	public string layoutName;
	public Vector2 position;
	
	private Layout layout;
	
	// Use this for initialization
	public virtual IEnumerator Start ()
	{
		// Wait one frame to make sure layout is initalized
		yield return null;

		layout = Layout.GetLayout(layoutName);
		if(layout)
		{
			layout.AddAnchor(this);
			UpdatePosition();
		}
	}
	
	public virtual void UpdatePosition()
	{
		if(layout)
			transform.position = layout.GetPoint(position);
	}
	
	public virtual void Main(){}
}
