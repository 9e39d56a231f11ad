/*
 * Keeps one node of each of three types (normal, grow, split) waiting in a row under nodeParent,
 * and puts every object under nodeParent on the "Hud" layer. Start takes the simulation from
 * simulationSlide and spawns the three nodes at height 10, at x 0, 1.5 and 3, each turned 180
 * degrees about the up axis. Each frame, Update replaces any of the three whose reference is null
 * or whose parentNode has been set. It then reapplies the layer to the whole subtree so newly
 * spawned nodes are included. Update does nothing until Start has stored a simulation.
 */
using UnityEngine;

public class NodeCreator : MonoBehaviour {
    public SimulationSlide simulationSlide;

    public GameObject nodeParent;

    private Node normalNode;
    private Node growNode;
    private Node splitNode;

    private Simulation simulation;

    // Use this for initialization
    public virtual void Start () {

        // simulationSlide must already hold its working simulation here, because the same
        // simulation spawns every replacement node in Update.
        simulation = simulationSlide.workingSimulation;

        normalNode = simulation.SpawnAddNode(NodeType.NORMAL);
        // Parenting comes before the position is set, and position is in world space, so the node
        // lands at (0, 10, 0) whatever nodeParent's transform is.
        normalNode.transform.parent = nodeParent.transform;
        normalNode.transform.position = new Vector3 (0, 10, 0);
        normalNode.transform.Rotate(Vector3.up, 180f);

        growNode = simulation.SpawnAddNode(NodeType.GROW);
        growNode.transform.parent = nodeParent.transform;
        growNode.transform.position = new Vector3(1.5f, 10f, 0);
        growNode.transform.Rotate(Vector3.up, 180f);

        splitNode = simulation.SpawnAddNode(NodeType.SPLIT);
        splitNode.transform.parent = nodeParent.transform;
        splitNode.transform.position = new Vector3(3f, 10f, 0);
        splitNode.transform.Rotate(Vector3.up, 180f);

        SetLayers(nodeParent.transform);

    }
	
	// Update is called once per frame
	public virtual void Update () {
        if (simulation == null) {
            return;
        }

        // A node that has a parentNode counts as taken out of the row, so a fresh node of the same
        // type is spawned in its place and the old reference is simply dropped.
        if (normalNode == null || normalNode.parentNode != null) {
            normalNode = simulation.SpawnAddNode(NodeType.NORMAL);
            normalNode.transform.parent = nodeParent.transform;
            normalNode.transform.position = new Vector3(0, 10, 0);
            normalNode.transform.Rotate(Vector3.up, 180f);
        }

        if ( growNode == null || growNode.parentNode != null ) {
            growNode = simulation.SpawnAddNode(NodeType.GROW);
            growNode.transform.parent = nodeParent.transform;
            growNode.transform.position = new Vector3(1.5f, 10f, 0);
            growNode.transform.Rotate(Vector3.up, 180f);
        }

        if (splitNode == null || splitNode.parentNode != null ) {
            splitNode = simulation.SpawnAddNode(NodeType.SPLIT);
            splitNode.transform.parent = nodeParent.transform;
            splitNode.transform.position = new Vector3(3f, 10f, 0);
            splitNode.transform.Rotate(Vector3.up, 180f);
        }

        SetLayers(nodeParent.transform);
	}

    /// <summary>
    /// Recurses depth-first through every descendant of trans, while trans itself keeps its own
    /// layer.
    /// </summary>
    public virtual void SetLayers(Transform trans){
        foreach(Transform child in trans) {
            child.gameObject.layer = LayerMask.NameToLayer("Hud");
            SetLayers(child);
        }
    }
}
