/*
 * Base input handler for a slide: the node callbacks do nothing until a subclass overrides them,
 * and activation or deactivation of the slide toggles enabled.
 */
using UnityEngine;

[RequireComponent (typeof (SimulationSlide))]
[System.Serializable]
public class InputHandler : MonoBehaviour
{
	private Simulation _simulation;
	
	public virtual void OnNodeClicked(Node node)
	{}
	
	public virtual void OnNodeDragged(Node node)
	{}

	public virtual void OnNodeReleased(Node node)
	{}

	public virtual void OnSlideActivate()
	{
		enabled = true;
	}

	public virtual void OnSlideDeactivate()
	{
		enabled = false;
	}

	public virtual Simulation simulation
	{
		get
		{
			// Cached on first access, so a later change to the slide's workingSimulation is not
			// picked up while the cached value is non-null.
			if(_simulation == null)
				_simulation = GetComponent<SimulationSlide>().workingSimulation;	
			return _simulation;
		}
	}

	// Method to allow or disallow the receiving of input
	public virtual void AcceptInput(bool value)
	{
		enabled = value;
	}
	
	public virtual void Main()
	{
	}
}
