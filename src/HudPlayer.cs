/*
 * Drives the in-level HUD for the player's simulation. Each UpdateHud compares the player's main
 * node with the target's and tracks the splices left under par to drive the splices-exhausted
 * popup. A match within par starts the Win coroutine, which locks input, records the completion
 * and plays the win effects. Win then waits in ShowLevelCompleteScreen until _levelEndAction is
 * set, either by a key press there or by ButtonClicked while _levelEndActive is true. It then
 * restarts the level, exits, or moves on by archiving the solved tree into its own slide and
 * loading the next level, a level-select slide or a game-over slide.
 */
using System;
using System.Collections;
using SteamPlatform;
using UnityEngine;

[Serializable]
public class HudPlayer : Hud
{
	public SplicesExhausted splicesExhausted;
	public GameObject rippleEffectPrefab;

	/// <summary>
	/// True from the start of Win until it finishes, so HUD button clicks are taken as level-end
	/// choices instead of normal HUD actions.
	/// </summary>
	private bool _levelEndActive = false;
	/// <summary>
	/// Holds "Next", "Exit" or "Restart", or null while the win screen is still waiting for a
	/// choice.
	/// </summary>
	private string _levelEndAction;
	private bool _hasWon = false;
	/// <summary>
	/// Splice count from the previous update, so the popup reacts only when the count changes.
	/// </summary>
	private int _lastCount = 0;

	public override void Update()
	{
		base.Update();
	}

	public override void Awake()
	{
		splicesExhausted.Off();
		base.Awake();
	}

	public override IEnumerator UpdateHud()
	{
		if (simulation)
		{
			Level currentLevel = Splice.Levels.currentLevel;
			// Splices still allowed: for example par 4 plus perfectOverride 1 is 5, and 6 splices
			// used gives count -1.
			int par = currentLevel.par + currentLevel.perfectOverride;
			int count = par - simulation.spliceCount;
			// Sequence ids are mapped into 1..7 for the tooltip; for example id 9 becomes 9%7+1 =
			// 3.
			tooltip.SetLevel(currentLevel.sequenceId%7+1, simulation.currentSequenceId%7+1);
			tooltip.SetSplices(simulation.spliceCount, par);

			_hasWon = simulation.mainNode.equals(targetSimulation.mainNode);

			HandleSplicesExhaustedPopup(count);

			if (_hasWon)
			{
				// Win sets winnableHack to false first, so later updates that still see a match do
				// not start a second Win.
				if (simulation.winnableHack && simulation.spliceCount <= par)
				{
					if (((Splice)Managers.GetInstance()).allowVictoryWithFloaters)
					{
						StartCoroutine(Win());
					}
					else if (!simulation.hasFloaters)
					{
						StartCoroutine(Win());
					}
				}
			}
			else if (simulation.currentStep < simulation.commandSets.Count)
			{
				CommandSet commandSet = simulation.commandSets[simulation.currentStep];
				// Over par while the current command set holds no splices, the popup is forced in.
				if (!commandSet.hasSplices && count < 0)
				{
					HandleSplicesExhaustedPopupMutate();
				}
			}
		}

		StartCoroutine(base.UpdateHud());
		// All the work above runs when the method is called, and the base update runs as its own
		// coroutine, so the returned enumerator is empty.
		return new ArrayList().GetEnumerator();
	}

	public override void HandleSplicesExhaustedPopup(int count)
	{
		if (_lastCount != count)
		{
			// Sound is muted while the display is seeking.
			splicesExhausted.shouldPlaySound = !Splice.Display.isSeeking;
			// Dropping from 0 to -1 without a match plays the popup once. A match while over par
			// shows it and keeps it in, and any other change while unmatched hides it.
			if (!_hasWon && count == -1 && count < _lastCount)
			{
				splicesExhausted.PlayOneShot();
			}
			else if (_hasWon && count < 0)
			{
				splicesExhausted.PlayIn();
			}
			else if (!_hasWon)
			{
				splicesExhausted.PlayOut();
			}
		}
		_lastCount = count;
	}

	public override void HandleSplicesExhaustedPopupMutate()
	{
		splicesExhausted.PlayIn();
	}

	public override void Activate()
	{
		base.Activate();
		splicesExhausted.Off();
	}

	public override void ButtonClicked(HudButton button)
	{
		if (_levelEndActive)
		{
			// Setting the action ends the polling loop in ShowLevelCompleteScreen on its next
			// check.
			_levelEndAction = button.type;
		}
		else
		{
			base.ButtonClicked(button);
		}
	}

	public override IEnumerator Win()
	{
		SimulationSlide simulationSlide = Splice.Slides.simulationSlide;
		// From here input, hovering and the HUD are locked until ResetSimulationInput or a slide
		// change.
		_levelEndActive = true;
		simulation.winnableHack = false;
		simulation.mainNode.SetHoverable(false);
		Splice.Slides.simulationSlide.SendMessage("AcceptInput", false);
		hudActive = false;
		Level currentLevel = Splice.Levels.currentLevel;
		Splice.Tracking.LevelComplete(currentLevel);
		yield return new WaitForSeconds(0.8f);
		// The target fades out over 0.5 seconds, 0.8 seconds after the win.
		Splice.FadePrimitives(targetSimulation.gameObject, 0, 0.5f);
		tooltip.gameObject.SetActiveRecursively(false);
		Splice.Levels.CompleteLevel(currentLevel, simulation.spliceCount);
		yield return new WaitForSeconds(1);

		if (PlatformManager.Stats.isInitialized)
		{
			StatsManager.Hook.LevelComplete();
		}

		targetSimulation.Reset();
		NodeMap nodeMap = simulation.mainNode.GetComponent(typeof(NodeMap)) as NodeMap;
		float origRadius = nodeMap.radius;
		// The solved tree is pulled into a tighter radius for the ripple effect. The old radius is
		// kept for Restart.
		nodeMap.radius = 1.2f;
		nodeMap.UpdatePositions();
		simulation.SoftKillFloaters();
		nodeMap.SetSpring(5.0f, 0.075f);

		GameObject ripple = Instantiate(rippleEffectPrefab, simulation.transform.position, simulation.transform.rotation) as GameObject;
		ripple.transform.parent = simulation.transform;
		// The prefab's own position is used as the offset under the simulation.
		ripple.transform.localPosition = rippleEffectPrefab.transform.position;

		yield return new WaitForSeconds(2.5f);

		nodeMap.SetSpring(7.0f, 0.15f);
		Deactivate();

        Level nextLevel = Splice.Levels.GetNextLevel();
        // The next level is read before Levels.NextLevel advances the current level, so this
        // compares the finished level's sequence with the following one.
        bool isSequenceComplete = nextLevel != null && nextLevel.sequenceId != currentLevel.sequenceId;
		nodeMap.StartCoroutine("Randomize");
		yield return StartCoroutine(ShowLevelCompleteScreen(isSequenceComplete));

		if (PlatformManager.Stats.isInitialized)
		{
			if (isSequenceComplete)
			{
				StatsManager.Hook.SequenceComplete();
			}
		}

		// Any other action, such as an unrecognised button type, falls through with nothing done.
		switch (_levelEndAction)
		{
			case "Restart":
            {
                simulationSlide.ClearWinSlide(true);
                nodeMap.Restore();
                nodeMap.radius = origRadius;
                Activate();
                // A duration of 0 makes the target visible again at once.
                Splice.FadePrimitives(targetSimulation.gameObject, 1, 0);
                simulation.mainNode.Activate(true);
                simulationSlide.Restart();
                Splice.Slides.ViewSlide(simulationSlide, true);
                ResetSimulationInput();
                break;
            }
            case "Exit":
            {
                // With simulation null, UpdateHud skips its checks.
                simulation = null;
                Splice.Slides.AllowExit(true);
                nodeMap.Restore();
                simulationSlide.ClearWinSlide(true);
                Splice.BackToSequenceSlide();
                simulationSlide.EnableHud(false);
                break;
            }
            case "Next":
            {
                // A copy of the solved tree is moved into a container that becomes its own slide
                // at the old slide id, along with the win slide lowered by 2 units. The live
                // simulation slide is then reset and moved to the end.
                Node winningSequence = simulation.DuplicateAction(simulation.mainNode);
                winningSequence.Activate(false);

                GameObject oldSequenceContainer = Instantiate(oldSimulationPrefab, simulationSlide.transform.position, simulationSlide.transform.rotation) as GameObject;
                oldSequenceContainer.transform.parent = simulationSlide.transform;
                AddNodeToParent(winningSequence, oldSequenceContainer.transform);
                simulationSlide.SetActive(false);
                oldSequenceContainer.transform.parent = null;

                Slide newSlide = Splice.Slides.NewSlide("Slide", simulationSlide.id);
                oldSequenceContainer.transform.parent = newSlide.transform;
                simulationSlide.winSlide.transform.parent = newSlide.transform;
                simulationSlide.winSlide.transform.position = newSlide.transform.position;
                simulationSlide.winSlide.transform.localPosition = new Vector3(simulationSlide.winSlide.transform.localPosition.x, simulationSlide.winSlide.transform.localPosition.y - 2, simulationSlide.winSlide.transform.localPosition.z);
                simulationSlide.winSlide.transform.rotation = newSlide.transform.rotation;

                simulationSlide.ClearWinSlide(false);
                simulation.Reset();
                simulation.mainNode.Activate(true);
                nodeMap.Restore();
                nodeMap.radius = 2.2f;

                Splice.Slides.InsertSlide(simulationSlide, SlideManager.END_POSITION);
                Splice.Slides.PositionSlides();

                if (nextLevel != null)
				{
					// A lower sequence id for the next level is treated as the end of the game.
					if (nextLevel.sequenceId < currentLevel.sequenceId)
					{
						GameOver(simulationSlide);
					}
					else if (nextLevel.sequenceId != currentLevel.sequenceId)
					{
						Sequence currentSequence = Splice.Levels.GetSequence(currentLevel.sequenceId);
						LevelSelectSlide levelSelectSlide = Splice.Slides.NewLevelSelectSlide(currentSequence);

						Splice.Levels.NextLevel();
						// Kept before the level-select slide is inserted at this id, so the
						// sequence-complete animation can sit half a slot before it.
						var targetSlidePosition = simulationSlide.id;

						Splice.Slides.InsertSlide(levelSelectSlide, simulationSlide.id);
						Splice.Slides.PositionSlides();

						Sequence nextSequence = Splice.Levels.GetSequence(nextLevel.sequenceId);

						// A finished sequence gets the slower animation path: the music is ducked,
						// the camera is slowed, and the level-select slide starts with argument 0
						// instead of 2.
						if (currentSequence.GetComplete())
						{
							Slide seqCompleteAni = Splice.Slides.NewSlide("SeqCompleteAni");
							seqCompleteAni.helixPosition = targetSlidePosition - 0.5f;
							Splice.Slides.SetSlidePosition(seqCompleteAni, seqCompleteAni.helixPosition);

							Splice.Slides.ViewSlide(levelSelectSlide, true);
							seqCompleteAni.SetActive(true);

							Splice.Music.DuckBgm(5, 0.3f);

							yield return new WaitForSeconds(0.3f);
							yield return Splice.Display.StartCoroutine(Splice.Display.SetCameraSpeed(0.01f, 0.2f));

							Splice.Music.PlayLevelComplete(LevelCompleteSoundType.SEQUENCE);

							seqCompleteAni.StartCoroutine(seqCompleteAni.Animate());

							yield return Splice.Display.StartCoroutine(Splice.Display.SetCameraSpeed(0.007f, 2.5f));

							yield return new WaitForSeconds(0.5f);

							Splice.Music.SelectTrack(nextSequence.trackId);
							levelSelectSlide.StartCoroutine(levelSelectSlide.SequenceComplete(nextSequence, 0));

							levelSelectSlide.BroadcastMessage("OnSlideDeactivate", null, SendMessageOptions.DontRequireReceiver);
							levelSelectSlide.BroadcastMessage("OnSlideActivate", null, SendMessageOptions.DontRequireReceiver);
						}
						else
						{
							Splice.Music.SelectTrack(nextSequence.trackId);
							Splice.Slides.ViewSlide(levelSelectSlide, true);
							levelSelectSlide.StartCoroutine(levelSelectSlide.SequenceComplete(nextSequence, 2));

							levelSelectSlide.BroadcastMessage("OnSlideDeactivate", null, SendMessageOptions.DontRequireReceiver);
							yield return Splice.Display.StartCoroutine(Splice.Display.SetCameraSpeed(0.09f, 0.7f));
							levelSelectSlide.BroadcastMessage("OnSlideDeactivate", null, SendMessageOptions.DontRequireReceiver);
							yield return Splice.Display.StartCoroutine(Splice.Display.SetCameraSpeed(0.009f, 1.5f));
							yield return Splice.Display.StartCoroutine(Splice.Display.SetCameraSpeed(0.01f, 1.6f));
							levelSelectSlide.BroadcastMessage("OnSlideActivate", null, SendMessageOptions.DontRequireReceiver);
						}
					}
					else
					{
						Splice.Levels.NextLevel();

						// A level without a name after advancing is treated as the end of the
						// game.
						if (Splice.Levels.currentLevel.name == null)
						{
							GameOver(simulationSlide);
						}
						else
						{
							if (Splice.Levels.currentLevel.tutorial)
							{
								Splice.ShowTutorialSlide(Splice.Levels.currentLevel);
							}
							else
							{
								Splice.Slides.ViewSlide(simulationSlide, true);
								// The HUD is activated only after the slide has been in view for a
								// second.
								yield return new WaitForSeconds(1);
								Activate();
							}

							Splice.FadePrimitives(targetSimulation.gameObject, 1, 0);
							// Loads the level found before the advance, which is the same level
							// NextLevel moved to.
							Splice.Slides.simulationSlide.LoadLevel(nextLevel);
							ResetSimulationInput();
						}
					}
				}
				else
				{
					GameOver(simulationSlide);
				}
				break;
			}
		}

		_levelEndActive = false;
	}

	/// <summary>
	/// Undoes the locks set at the start of Win.
	/// </summary>
	private void ResetSimulationInput()
	{
		hudActive = true;
		Splice.Slides.simulationSlide.SendMessage("AcceptInput", true);
		tooltip.gameObject.SetActiveRecursively(true);
		simulation.mainNode.SetHoverable(true);
	}

	public override void GameOver(SimulationSlide simulationSlide)
	{
		// The game-finished flag is written to the cloud on every call, before the build type is
		// checked.
		PlatformManager.Cloud.SetInt("GameFinished", 1);

		string slidePrefab = null;
		if (Splice.Platform.buildType == BuildType.DEMO)
		{
			slidePrefab = "DemoOver";
		}
		else if (Splice.Platform.buildType == BuildType.NORMAL)
		{
			slidePrefab = "GameOver";
		}
		else
		{
			// Build types other than DEMO and NORMAL also turn on the epilogue.
			Splice.Slides.showEpilogue = true;
			slidePrefab = "GameOver";
		}

		// Outside normal mode, the epilogue-over slide is shown only when every epilogue sequence
		// is complete. An empty list counts as complete. Otherwise the player goes back to the
		// sequence slide.
		if(!Splice.isNormal)
		{
			bool epilogueComplete = true;
			foreach (Sequence sequence in Splice.Levels.epilogueSequences)
			{
				epilogueComplete = epilogueComplete && sequence.GetComplete();
			}

			if (epilogueComplete)
			{
				PlatformManager.Cloud.SetInt("EpilogueFinished", 1);
				slidePrefab = "EpilogueOver";
			}
			else
			{
				slidePrefab = null;
			}
		}

		if (slidePrefab == null)
		{
			Splice.BackToSequenceSlide();
		}
		else
		{
			Slide gameOverSlide = Splice.Slides.NewSlide(slidePrefab, simulationSlide.id);
			gameOverSlide.StartCoroutine(gameOverSlide.Init(this));
			Splice.Slides.PositionSlides();
			Splice.Slides.ViewSlide(gameOverSlide, true);
		}
	}

	public override IEnumerator ShowLevelCompleteScreen(bool isSequenceComplete)
	{
		SimulationSlide simulationSlide = Splice.Slides.simulationSlide;
		// Slides above the simulation are cleared so the win slide and later inserts start from a
		// clean stack.
		Splice.Slides.ClearSlidesAbove(Splice.Slides.simulationSlide.id);

		GameObject prefab = Splice.Slides.GetSlidePrefab("Win");
		GameObject sGo = Instantiate(prefab, simulationSlide.transform.position, simulationSlide.transform.rotation) as GameObject;
		sGo.transform.parent = simulationSlide.transform;
		Vector3 min = sGo.transform.localPosition;
		// The win slide sits 2 units below the simulation, the same offset used when it is moved
		// for "Next".
		sGo.transform.localPosition = new Vector3(min.x, min.y - 2, min.z);
		simulationSlide.winState = true;
		simulationSlide.winSlide = sGo;

		yield return null;

		((WinSlide) sGo.GetComponent(typeof (WinSlide))).StartCoroutine(
			((WinSlide) sGo.GetComponent(typeof (WinSlide))).Init(Splice.Levels.currentLevel, simulation, this)
			);

		// Input is turned back on so the win slide's buttons can be clicked.
		Splice.Slides.simulationSlide.SendMessage("AcceptInput", true);

		if (PlatformManager.Cloud.isInitialized)
		{
			Debug.LogWarning("Bad hook for saving files, need to deal with later");
		}
		// Behold, the file saving hook, savefile synchronization
		PlatformManager.Cloud.SaveFile();

		// Reset here so an action left over from an earlier win cannot end the wait at once.
		_levelEndAction = null;

		while (_levelEndAction == null)
		{
			yield return null;

			SimulationSlide simSlide = simulationSlide;
			// Repeated every frame so the working simulation stays unselectable and its mutate UI
			// stays hidden while the choice is pending.
			simSlide.workingSimulation.mainNode.SetChildrenSelectable(false);
			simSlide.workingSimulation.HideMutate();

			// Keyboard or controller buttons set the same actions that ButtonClicked sets from HUD
			// buttons.
			if (Input.GetButtonDown("ToNextLevel"))
			{
				_levelEndAction = "Next";
				break;
			}
			else if (Input.GetButtonDown("Quit"))
			{
				_levelEndAction = "Exit";
				break;
			}
			else if (Input.GetButtonDown("Restart"))
			{
				_levelEndAction = "Restart";
				break;
			}
		}
	}

	/// <summary>
	/// Recursively reparents the node and all of its descendants directly under parent, which
	/// flattens the tree. It returns the number of nodes moved; for example a root with two leaf
	/// children returns 3.
	/// </summary>
	public override int AddNodeToParent(Node node, Transform parent)
	{
		node.transform.parent = parent;
		int nodesVisited = 1;

		if (node.leftNode)
		{
			nodesVisited += AddNodeToParent(node.leftNode, parent);
		}

		if (node.rightNode)
		{
			nodesVisited += AddNodeToParent(node.rightNode, parent);
		}

		return nodesVisited;
	}
}
