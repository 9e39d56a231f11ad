using UnityEngine;

/// <summary>
/// The mutate control at the root of the working tree (Simulation.ShowMutate/HideMutate). Its
/// collider's mouse events go up the hierarchy to PlayInputHandler on the SimulationSlide.
/// </summary>
[System.Serializable]
public class MutateControl : MonoBehaviour
{
	public virtual void OnMouseDown()
	{
		SendMessageUpwards("OnMutateClicked", SendMessageOptions.DontRequireReceiver);
	}

	public virtual void OnMouseEnter()
	{
		SendMessageUpwards("OnMutateMouseEnter", SendMessageOptions.DontRequireReceiver);
	}

	public virtual void OnMouseExit()
	{
		SendMessageUpwards("OnMutateMouseExit", SendMessageOptions.DontRequireReceiver);
	}
}
