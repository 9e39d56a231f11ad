/*
 * Builds a timeline with one frame per simulation step up to the current step and lays the frames
 * out along selectedLine on each Update. Missing frames are created from the prefab that matches
 * their step type, and frames past the current step are destroyed. Each frame gets a target
 * position, a segment length and a margin, and it eases toward them on its own. The previous and
 * next arrows show only when there is a step in that direction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class ScrubberController : MonoBehaviour
{
	public Simulation simulation;

	public ScrubberFrame initialPrefab;

	public ScrubberFrame splicePrefab;

	public ScrubberFrame oversplicePrefab;

	public ScrubberFrame mutatePrefab;

	public GameObject prevArrow;

	public GameObject nextArrow;

	public float margin;

	public Line selectedLine;

	private float selectedLineUvTotal;

	private List<ScrubberFrame> currentScrubberFrames;

	private float timelineLength;

	private bool _isSpliceStep;

	public ScrubberController()
	{
		_isSpliceStep = true;
	}

	public virtual void Start()
	{
		currentScrubberFrames = new List<ScrubberFrame>();
		timelineLength = Mathf.Abs(Vector3.Distance(selectedLine.end, selectedLine.start));
		selectedLineUvTotal = selectedLine.uvTiling.x;
	}

	public virtual void Update()
	{
		int currentStep = simulation.currentStep;
		int splicesAvailable = Splice.Levels.currentLevel.par + Splice.Levels.currentLevel.perfectOverride;
		// A frame's type is fixed when it is created and does not change with later splice counts.
		for (int i = 0; i <= currentStep; i++)
		{
			if (i >= currentScrubberFrames.Count)
			{
				ScrubberFrameType type = ScrubberFrameType.SPLICE;
				if (i == 0)
				{
					type = ScrubberFrameType.INITIAL;
				}
				else if (!simulation.commandSets[i].hasPlayerActions)
				{
					type = ScrubberFrameType.MUTATE;
				}
				else if (simulation.spliceCount > splicesAvailable)
				{
					type = ScrubberFrameType.OVERSPLICE;
				}
				currentScrubberFrames.Add(GetNewFrame(type));
			}
			// Frames spread evenly along the line. With current step 4, frame 1 sits a quarter of
			// the way along and each segment is a quarter of timelineLength; with step 0 the
			// single frame sits at the end and spans the whole line.
			Vector3 framePosition = transform.TransformPoint(Vector3.Lerp(selectedLine.start, selectedLine.end, (currentStep == 0) ? 1 : ((float)i / currentStep)));
			ScrubberFrame scrubberFrame = currentScrubberFrames[i];
			scrubberFrame.desiredPosition = framePosition;
			scrubberFrame.targetLength = ((currentStep == 0) ? timelineLength : (timelineLength / currentStep));
			// Once later steps exist, the first frame sits at the line start with no segment, and
			// the later frames share the length.
			if (i == 0 && currentStep != 0)
			{
				scrubberFrame.targetLength = 0;
			}
			scrubberFrame.margin = margin;
			scrubberFrame.line.transform.rotation = selectedLine.transform.rotation;
			scrubberFrame.frameNumber = i;
		}
		// Trims from the end, so frames past a rewound step are destroyed and are recreated,
		// possibly with a new type, when that step is reached again.
		while (currentScrubberFrames.Count > currentStep + 1)
		{
			int index = currentScrubberFrames.Count - 1;
			ScrubberFrame lastFrame = currentScrubberFrames[index];
			currentScrubberFrames.RemoveAt(index);
			Destroy(lastFrame.gameObject);
		}
		// Next is hidden on the last recorded step or when there are no command sets.
		if ((currentStep == 0 && simulation.commandSets.Count == 0) || currentStep + 1 == simulation.commandSets.Count)
		{
			nextArrow.SetActiveRecursively(false);
		}
		else
		{
			nextArrow.SetActiveRecursively(true);
		}
		if (currentStep == 0)
		{
			prevArrow.SetActiveRecursively(false);
		}
		else
		{
			prevArrow.SetActiveRecursively(true);
		}
	}

	public virtual void StepForward()
	{
	}

	public virtual void StepBackward()
	{
	}

	public virtual ScrubberFrame GetNewFrame(ScrubberFrameType type)
	{
		ScrubberFrame prefab = splicePrefab;
		if (type == ScrubberFrameType.INITIAL)
		{
			prefab = initialPrefab;
		}
		else if (type == ScrubberFrameType.MUTATE)
		{
			prefab = mutatePrefab;
		}
		else if (type == ScrubberFrameType.SPLICE)
		{
			prefab = splicePrefab;
		}
		else if (type == ScrubberFrameType.OVERSPLICE)
		{
			prefab = oversplicePrefab;
		}
		else
		{
			prefab = splicePrefab;
		}
		ScrubberFrame frame = (ScrubberFrame)Instantiate(prefab, transform.TransformPoint(selectedLine.end), prefab.transform.rotation);
		frame.transform.parent = transform;
		return frame;
	}

	public virtual bool isSpliceStep
	{
		get
		{
			return _isSpliceStep;
		}
		set
		{
			_isSpliceStep = value;
		}
	}
}
