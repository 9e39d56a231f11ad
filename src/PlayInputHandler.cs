/*
 * Handles drag-to-splice and step controls during play. A click starts a splice and a
 * self-restarting coroutine that, every frame, keeps the cursor node under the mouse, raycasts for
 * a splice target, scales that target up and turns the cursor toward it. Releasing the mouse stops
 * the coroutine and asks the HUD to validate, then completes the splice or deletes the cursor.
 * Update handles the step, restart and mutate keys only while the simulation has no cursor node,
 * and handles quit at any time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class PlayInputHandler : InputHandler
{
	public GameObject selectedParticleEffect;
	public Node theTreeRoot;
	public Node cursorNode;
	private List<GameObject> particleObjects;
	private Vector3 lookAtPosition;
	private Node lastHoverNode;
	
	public override void OnNodeClicked(Node node)
	{
		if(!enabled)
			return;
		
		cursorNode = node;
		theTreeRoot = simulation.mainNode;
		simulation.SpliceStart(node);
		
		// Seeds the eased look point at the root, so the cursor first faces the tree root.
		lookAtPosition = theTreeRoot.transform.position;
		// Started by name so that the string-based StopCoroutine calls in OnNodeReleased and
		// OnDisable can end it.
		StartCoroutine("UpdatePosition");
	}

	public virtual void OnMutateClicked()
	{
		if(!enabled)
			return;
		
		simulation.MutateCurrentDepth();
	}
	
	public virtual void OnMutateMouseEnter()
	{
		simulation.HoverNode(simulation.mainNode, true);
		Sfx sfx = Splice.Sfx.PlaySound("NodeHover", simulation.mainNode.transform.position);
		if(sfx)
			sfx.ApplyEffect(new RandomPitchEffect(0.8f, 1.2f));
	}

	public virtual void OnMutateMouseExit()
	{
		simulation.HoverNode(simulation.mainNode, false);
	}

	public virtual IEnumerator UpdatePosition()
	{
		if(cursorNode)
		{
			// :::: Updating Position ::::
			// Input.mousePosition is in pixels
			// Because the node MUST lie on the correct layer (0) from the main camera for the node to be visible
			// we have to make sure we position the node correctly within the correct z position
			// which in this case is just in front of the simulation's distance from the main camera
			cursorNode.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 
				Vector3.Distance(Camera.main.transform.position, simulation.transform.position)-0.5f));
			
			// figure out what branch we are hovering on, scale the branch up bigger
			Node hoverNode = GetSpliceNodeHover();
			// Shrinks the previous target only once the hover moves to another node or to none.
			if(lastHoverNode && lastHoverNode != hoverNode)
				lastHoverNode.ScaleNode(false);
			
			Node lookAtNode = null;
			if(hoverNode)
			{
				lookAtNode = hoverNode.parentNode;
				// The nodes yielded by enumerating the cursor shrink while a target is hovered and
				// grow when none is.
				foreach(Node node in cursorNode)
					node.ScaleNode(false);
				
				// isScaled becomes true right after this, so the sound plays once each time a
				// target is entered, not on every frame. Its pitch range of 1.2 to 1.6 is above
				// the 0.8 to 1.2 used for mutate hover.
				if(!hoverNode.isScaled)
				{
					Sfx sfx = Splice.Sfx.PlaySound("NodeHover", hoverNode.transform.position);
					if(sfx)
						sfx.ApplyEffect(new RandomPitchEffect(1.2f, 1.6f));
				}
				
				hoverNode.ScaleNode(true);
				lastHoverNode = hoverNode;
			}
			else
			{
				foreach(Node node in cursorNode)
					node.ScaleNode(true);
				lookAtNode = theTreeRoot;
			}
			
			// Moves at most 0.2 units per frame, so a look point 1 unit away takes 5 frames to
			// reach the new node.
			lookAtPosition = Vector3.MoveTowards(lookAtPosition, lookAtNode.transform.position, 0.2f);
			cursorNode.LookAtPosition(lookAtPosition, theTreeRoot);
		}
		
		// Checked even when cursorNode is null. The coroutine ends here on release, or else waits
		// one frame and starts again.
		if(Input.GetMouseButtonUp(0))
			OnNodeReleased(cursorNode);
		else
		{
			yield return null;
			// Restarted by name too, so StopCoroutine("UpdatePosition") ends it.
			StartCoroutine("UpdatePosition");
		}
	}

	public override void OnNodeReleased(Node node)
	{
		if(!enabled)
			return;
		
		// Stopped before cursorNode is cleared, so no further frame moves the cursor.
		StopCoroutine("UpdatePosition");
		cursorNode = null;
		var hud = GetComponent<SimulationSlide>().hud;
		// The HUD steps forward only when the HUD accepts the node and SpliceComplete also reports
		// success; a node the HUD rejects has its cursor deleted instead.
		if(hud.Validate(node))
		{
			if(simulation.SpliceComplete(node))
				GetComponent<SimulationSlide>().hud.SendMessage("StepForward");
		}
		else
			simulation.DeleteCursor();
	}

	public virtual Node GetSpliceNodeHover()
	{
		Ray ray = Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0) ); 
		RaycastHit hit;
		// The mask holds only the "SpliceTarget" layer. A hit on a collider without a Node
		// component returns null, just like a miss.
		if(Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer( "SpliceTarget" ) ))
		{
			Node node = hit.collider.gameObject.GetComponent(typeof(Node)) as Node;
			if(node)
				return node;
		}
		return null;
	}

	public virtual void OnDisable()
	{
		StopCoroutine("UpdatePosition");
	}

	// Update is called once per frame
	public virtual void Update ()
	{
		// Step, restart and mutate input is ignored while a cursor node is being dragged.
		if(!simulation.cursorNode)
		{
			bool success = false;

			// Scrolling down steps forward, and scrolling up steps backward.
			if(Input.GetButtonDown("StepForward") || Input.GetAxis("Mouse ScrollWheel") < 0)
			{
				success = simulation.StepForward();
				if(success)
					GetComponent<SimulationSlide>().hud.SendMessage("StepForward");
			}
			if(Input.GetButtonDown("StepBackward") || Input.GetAxis("Mouse ScrollWheel") > 0)
			{
				success = simulation.StepBackward();
				if(success)
					GetComponent<SimulationSlide>().hud.SendMessage("StepBackward");
			}
			if(Input.GetButtonDown("StepToStart"))
				simulation.StepToStart();
			if(Input.GetButtonDown("StepToEnd"))
				simulation.StepToEnd();
			if(Input.GetButtonDown("Restart"))
					SendMessage("Restart");
			if(Input.GetButtonDown("Mutate") || Input.GetMouseButtonDown(1) /*right mouse*/)
			{
				// Mutating is allowed only while the main node map is not alive.
				if(!simulation.mainNodeMap.isAlive)
					simulation.MutateCurrentDepth();
			}
		}
		if(simulation.editorMode && simulation.cursorNode && Input.GetKeyDown("d"))
		{
			simulation.DeleteCursor();
		}
		if(Input.GetButtonDown("Quit"))
		{
			// A pending drag is released first, so its splice is completed or its cursor deleted
			// before the sequence slide returns and the player's simulation reference is cleared.
			if(simulation.cursorNode)
				OnNodeReleased(cursorNode);
			Splice.BackToSequenceSlide();
			Splice.Mode.player.simulation = null;
		}
	}
}
