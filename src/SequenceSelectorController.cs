/*
 * Builds one SequenceSelector per level of a Sequence as children of this object and lays them out
 * in a row along local x. Populate removes the old children and clears the list, then instantiates
 * and initialises each selector. It marks the first and last selectors for their special bar
 * layout, then calls AdjustSelectors to place them.
 */
using UnityEngine;
using System.Collections.Generic;

public class SequenceSelectorController : MonoBehaviour {
    public GameObject sequenceSelectorPrefab;


    public float spacing;

    public Sequence sequence;
    List<SequenceSelector> selectors;

    public SequenceSelectorController() {
        this.selectors = new List<SequenceSelector>();
    }
    
	public virtual void Populate(Sequence sequence){
        this.sequence = sequence;

        // Destroy takes effect at the end of the frame, so the old children still exist while the
        // new ones are created.
        foreach(Transform child in transform) {
            Destroy(child.gameObject);
        }

        selectors.Clear();

        for (int ii = 0; ii < sequence.levels.Count; ii++) {

            GameObject go = Instantiate(sequenceSelectorPrefab, transform.position, transform.rotation) as GameObject;
            SequenceSelector scr = go.GetComponent<SequenceSelector>();
            scr.transform.parent = transform;
            // The loop index is passed as the level number and the sequence id as the sequence
            // number.
            scr.Init(sequence.levels[ii],ii,sequence.id);
            selectors.Add(scr);
        }

        if (selectors.Count > 0) {
            selectors[0].AlignFirstSelector();    
        }

        if (selectors.Count > 0) {
            selectors[selectors.Count - 1].ShowDivider(false);    
        }

        AdjustSelectors();
    }

    public virtual void AdjustSelectors() {
        // Starts at minus half of count times spacing and steps by spacing, so spacing 2 with
        // three selectors gives x = -3, -1 and 1.
        float xPos = -(spacing * selectors.Count) / 2;
        foreach(SequenceSelector scr in selectors) {
          
            Vector3 pos = scr.transform.localPosition;
            pos.x = xPos;
            scr.transform.localPosition = pos;
            xPos += spacing;
        }
    }

}
