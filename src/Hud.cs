/*
 * Drives the in-game HUD. While a simulation is set, Update animates a depth ring around its main
 * node and shows or hides the mutate control. Without one, the Quit and ToNextLevel buttons press
 * controls on the current slide, found by path. HudButton clicks arrive in ButtonClicked keyed by
 * type, and scrubber buttons move the simulation's step. Activate and Deactivate switch every
 * descendant while the HUD object itself keeps running. The trailing no-op members are defaults a
 * subclass can override.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class Hud : MonoBehaviour
{
	public Simulation simulation;
	public Simulation targetSimulation;
	public ScrubberController scrubber;
	public HudButton copyright;
	public GameObject copyrightText;
	public Ring depthIndicator;
	public Tooltip tooltip;
	public GameObject oldSimulationPrefab;
	public int currentPar = 0;
	public bool hudActive = false;
	public bool selectivelyActivateScrubberButtons = false;
	public GameObject angelicMarker;

	private NodeMap _mainNodeMap;
	private int lastDepth = 1;
	public bool haloReady = false;

	public virtual void Awake()
	{
		Splice.FadePrimitives(this.depthIndicator.gameObject, 0, 0);
		this.Deactivate();
	}
	
	public virtual void Update()
	{
		bool _kludgeBool = true;
		if (this.simulation)
			this.UpdateDepthIndicator();
		else 
		{
			var _slideType = Splice.Slides.currentSlide.GetType();
			if (Input.GetButtonDown("Quit"))
			{
				// On the logo slide, Quit opens the exit slide only when exiting is allowed; on
				// level select it presses the Devolve button.
				if (Splice.Slides.allowExit && _slideType == typeof(LogoSlide))
					Splice.Slides.CreateExitSlide(this);
				else if (_slideType == typeof(LevelSelectSlide))
					((LevelSelectButton)Splice.Slides.currentSlide.transform.Find("Devolve").GetComponent(typeof(LevelSelectButton))).OnMouseDown();
			}
            
            if (Input.GetButtonDown("ToNextLevel"))
            {
			    if (_slideType == typeof(LogoSlide))
				    ((HudButton)Splice.Slides.currentSlide.transform.Find("Logo").GetComponent(typeof(HudButton))).OnMouseDown();
			    else if (_slideType == typeof(LevelSelectSlide))
			    {
				    var _transform = Splice.Slides.currentSlide.transform.Find("Mutate/MutateButton");
				    // The Mutate button is pressed only while its object is active.
				    if (_transform.active == _kludgeBool)
						((LevelSelectButton)_transform.GetComponent(typeof(LevelSelectButton))).OnMouseDown();
			    }
			    else if (_slideType == typeof(GameOverSlide) || _slideType == typeof(EpilogueOverSlide))
				    ((HudButton)Splice.Slides.currentSlide.transform.Find("Bottom/Button/Next").GetComponent(typeof(HudButton))).OnMouseDown();
            }
        }
	}

	public virtual void ButtonClicked(HudButton button)
	{
		string t = button.type;
		if (t == "Reset")
			Splice.Slides.simulationSlide.Restart();
		else if (t == "Help")
			Splice.Slides.CreateHelpSlide(this);
		else if (t == "Pause")
		{
			// Clearing simulation makes Update switch to keyboard slide navigation.
			Splice.BackToSequenceSlide();
			this.simulation = null;
		}
		else if (t == "Copyright")
			Splice.Platform.OpenURL("http://product-site.example");
		
		// The sound plays for every button, including types no branch matches.
		Splice.Sfx.PlaySound("UISelect");
	}
	
	public virtual void ScrubberButtonClicked(ScrubberButtonHitInfo buttonInfo)
	{
		if (this.hudActive || this.selectivelyActivateScrubberButtons)
		{
			// Additive values step relative to the current step, so at step 4 a value of -1 goes
			// to step 3; other values jump straight to that step.
			if (buttonInfo.isAdditive)
				this.simulation.StartCoroutine(this.simulation.StepToStep(this.simulation.currentStep + buttonInfo.value, true));
			else
				this.simulation.StartCoroutine(this.simulation.StepToStep(buttonInfo.value, true));
		}
	}
	
	public virtual void Activate()
	{
		this.SetChildrenActiveRecursively(this.gameObject, true);
		this.copyright.gameObject.SetActiveRecursively(false);
		this.copyrightText.gameObject.SetActiveRecursively(false);
		
		this.scrubber.simulation = this.simulation;
		this.StartCoroutine("UpdateHud");
	}

	public virtual void Deactivate()
	{
		this.StopCoroutine("UpdateHud");
		this.SetChildrenActiveRecursively(this.gameObject, false);
	}
	
	public virtual void UpdateDepthIndicator()
	{
		// The NodeMap is fetched from the main node once and cached.
		if (!this._mainNodeMap)
			this._mainNodeMap = this.simulation.mainNode.GetComponent(typeof(NodeMap)) as NodeMap;

		Vector3 wrappedPosition = this._mainNodeMap.GetPositionRadial(this.simulation.currentDepth, 0);
		float distance = Vector3.Distance(this._mainNodeMap.transform.position, wrappedPosition);
		
		// lastDepth keeps the last positive depth, so a negative depth leaves the ring at that
		// size while it fades out.
		if (this.simulation.currentDepth > 0)
			this.lastDepth = this.simulation.currentDepth;
		
		if (distance <= 0 || this.simulation.currentDepth < 0)
		{
			this.simulation.HideMutate();
			// Alpha moves by at most 0.1 per frame, so a full fade takes ten frames.
			float fade = Mathf.MoveTowards(this.depthIndicator.color.a, 0.0F, 0.1f);
			Color alphaColor = this.depthIndicator.color;
			alphaColor.a = fade;
			this.depthIndicator.color = alphaColor;
		}
		else
		{
			this.simulation.ShowMutate();
			float fade = Mathf.MoveTowards(this.depthIndicator.color.a, 1.0F, 0.1f);
			Color alphaColor = this.depthIndicator.color;
			alphaColor.a = fade;
			this.depthIndicator.color = alphaColor;
		}
		
		this.depthIndicator.transform.position = this.simulation.mainNode.transform.position;
		this.depthIndicator.transform.rotation = Quaternion.LookRotation(this.simulation.slide.normal);
		
		int indicatorDepth = this.simulation.currentDepth >= 0 ? this.simulation.currentDepth : this.lastDepth;
		// The radius eases toward depth times the map radius by half the display's max node
		// magnitude per frame. The ring sits depth × 0.75 along the slide normal (2.25 at depth
		// 3), and its thickness swings between 2 and 4.
		this.depthIndicator.radius = Mathf.MoveTowards(this.depthIndicator.radius, indicatorDepth * this._mainNodeMap.radius, Splice.Display.currentNodeMaxMagnitude / 2);
		this.depthIndicator.transform.position = this.depthIndicator.transform.position + (indicatorDepth * 0.75f * this.simulation.slide.normal);
		this.depthIndicator.thickness = 2 + Mathf.PingPong(Time.time, 2);
	}
	
	public virtual bool Validate(Node node)
	{
		return true;
	}
	
	/// <summary>
	/// Each tick waits 0.1 s and then starts a fresh copy of itself; it does nothing else.
	/// </summary>
	public virtual System.Collections.IEnumerator UpdateHud()
	{
		yield return new WaitForSeconds(0.1f);
		this.StartCoroutine(this.UpdateHud());
	}
	
	public virtual void ShowCopyright(bool value)
	{
		this.copyright.gameObject.SetActiveRecursively(value);
		// Parents are switched as well, because a child shown under an inactive parent would stay
		// hidden.
		this.copyright.transform.parent.gameObject.active = value;
		
		this.copyrightText.gameObject.SetActiveRecursively(value);
		this.copyrightText.transform.parent.gameObject.active = value;
	}
	
	public virtual void StepForward()
	{
		// Both step methods find an object named Scrubber and forward the call as a message;
		// nothing happens when it is absent.
		GameObject go = GameObject.Find("Scrubber");
		if (go)
			GameObject.Find("Scrubber").SendMessage("StepForward");
	}
	
	/// <summary>
	/// Children are recursed before each one is set, and go itself is never touched, so the HUD
	/// object keeps receiving Update.
	/// </summary>
	private void SetChildrenActiveRecursively(GameObject go, bool active)
	{
		foreach (Transform t in go.transform)
		{
			this.SetChildrenActiveRecursively(t.gameObject, active);
			t.gameObject.active = active;
		}
	}
	
	public virtual void StepBackward()
	{
		if (GameObject.Find("Scrubber"))
			GameObject.Find("Scrubber").SendMessage("StepBackward");
	}

	public virtual IEnumerator Win() { yield break; }
	public virtual void GameOver(SimulationSlide simulationSlide) {}
	public virtual void HandleSplicesExhaustedPopup(int count) {}
	public virtual void HandleSplicesExhaustedPopupMutate() {}
	public virtual IEnumerator ShowLevelCompleteScreen(bool isSequenceComplete) { yield break; }
	public virtual int AddNodeToParent(Node node, Transform parent) { return 0; }
	public virtual void OnGUI() {}
	public virtual IEnumerator SaveSequence() { yield break; }
	public virtual void Reload() {}
	public virtual void SetFilename(string filename) {}
	public virtual void DoneEditing() {}
	public virtual void NewLevel() {}
	public virtual IEnumerator GenerateSequence() { yield break; }
}
