/*
 * Loads a level into the preview simulation, then compares the collider's extents with the
 * simulation's bounds and takes the smaller of the x and y ratios as a fit scale.
 */
using UnityEngine;
using System;

[Serializable]
public class FileBrowserPreview : MonoBehaviour
{
	public Simulation simulation;
	public GameObject displayCube;
	
	public virtual void Update()
	{
	
	}
	
	public virtual void LoadLevel(Level level)
	{
		this.simulation.LoadSequence(level.id, level.start);
		
		Bounds bounds = this.collider.bounds;
		Bounds simBounds = this.simulation.GetBounds();
		
		float scale = Mathf.Min((bounds.extents.x / simBounds.extents.x), bounds.extents.y / simBounds.extents.y);
	}
	
	public virtual void Main()
	{
	}
}
