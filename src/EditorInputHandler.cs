/*
 * Lets a node be dragged into the simulation in the editor. A click moves the node under "Nodes",
 * puts it on the Default layer and starts a splice; a drag keeps it under the mouse; a release
 * completes the splice. OnNodeClicked has to run before the other two handlers, because it is what
 * sets the simulation field they use.
 */
using UnityEngine;

[System.Serializable]
public class EditorInputHandler : MonoBehaviour
{
	public SimulationSlide simulationSlide;
	private Simulation simulation;
	private Node cursor;
	
	public virtual void OnNodeClicked(Node node)
	{
		simulation = simulationSlide.workingSimulation;
		node.transform.parent = GameObject.Find("Nodes").transform;
		node.gameObject.layer = LayerMask.NameToLayer("Default");
		
		// Iterating a Transform yields only its direct children, so deeper descendants keep their
		// old layer.
		foreach(Transform child in node.transform)
		{
			child.gameObject.layer = LayerMask.NameToLayer("Default");
		}
		
		simulation.SpliceStart(node);
	}
	
	/// <summary>
	/// The depth is the camera-to-simulation distance minus 2, which places the node 2 units nearer
	/// the camera than the simulation's origin.
	/// </summary>
	public virtual void OnNodeDragged(Node node)
	{
		// Move node relative to camera position and updates
		node.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 
			Vector3.Distance(Camera.main.transform.position, simulation.transform.position)-2));
	}

	public virtual void OnNodeReleased(Node node)
	{
		simulation.SpliceComplete(node);
	}
	
	// Update is called once per frame
	public virtual void Update ()
	{
	}

	public virtual void Main()
	{
	}
}
