/*
 * Runs the game's front end through static handles to manager objects. Start loads both sequence
 * sets and picks the helix and slide to open on, and then ButtonClicked turns HUD button types
 * into slide navigation, level loading, credits or the store page. The shared static state decides
 * whether the normal or the epilogue helix is active: isNormal, slidesList and sequenceList.
 * ToggleSlides changes these three together. Static helpers such as FadePrimitives, TogglePause
 * and ShowFileBrowser forward to the instance from GetInstance, so other code can start coroutines
 * on it. A DevShortcuts coroutine polls the keyboard once per frame for as long as the object
 * lives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Splice : Managers {
	/// <summary>
	/// Set true by PauseGame and reset to false by LoadLevelSlide, so TogglePause always requests
	/// the opposite of the last recorded state.
	/// </summary>
	[System.NonSerialized]
	private static bool isPaused = false;
	[System.NonSerialized]
	private static bool isConfirmingExit = false;

	/// <summary>
	/// Start dereferences Platform, Slides, Levels and Music at once, so these handles must be
	/// non-null before Start runs.
	/// </summary>
	[System.NonSerialized]
	public static SfxManager Sfx = null;
	[System.NonSerialized]
	public static ColorManager Colors = null;
	[System.NonSerialized]
	public static LevelManager Levels = null;
	[System.NonSerialized]
	public static SlideManager Slides = null;
	[System.NonSerialized]
	public static DisplayManager Display = null;
	[System.NonSerialized]
	public static ModeManager Mode = null;
	[System.NonSerialized]
	public static TrackingManager Tracking = null;
	[System.NonSerialized]
	public static TextureManager Textures = null;
	[System.NonSerialized]
	public static PlatformManager Platform = null;
	[System.NonSerialized]
	public static MusicManager Music = null;
	/// <summary>
	/// Cleared by the first MainLogo click or by a MainLogoShadow click, so only the first logo
	/// click can jump straight to the last loaded sequence.
	/// </summary>
	private bool _skipToHighestSequenceAvailable = true;
	[System.NonSerialized]
	public static string levelDirectory = null;

	public bool allowVictoryWithFloaters = true;
	public bool attachCountsAsSplice = true;
	public bool detachCountsAsSplice = true;
	public bool devShortCutsOn = false;
	[System.NonSerialized]
	public static bool isNormal = true;
	[System.NonSerialized]
	public static bool hardFuckingCoreMode = false;

	[System.NonSerialized]
	public static List<Slide> slidesList = null;
	[System.NonSerialized]
	public static List<Sequence> sequenceList = null;

	public override IEnumerator Start () {
		Platform.Initialize();
		slidesList = Slides.slides;
		sequenceList = Levels.sequences;
		StartCoroutine(DevShortcuts());
		levelDirectory = Application.dataPath + "/Resources/Sequences";

		// Both sequence sets are loaded before GetLastSequenceLoaded is queried, so the resume
		// point can fall in either set.
		Levels.LoadLevels(Levels.sequences, false);
		Levels.LoadLevels(Levels.epilogueSequences, true);
		Sequence sequence = Levels.GetSequence(Levels.GetLastSequenceLoaded());
		// isNormal starts true, so this flips to the epilogue lists when the resume sequence id is
		// 7 or more.
		if(sequence.id >= 7) ToggleSlides();

		Slides.StartCoroutine(Slides.LoadSlides());
		Music.SelectTrack(sequence.trackId);

		// The epilogue is offered only when the level just before epilogueStart is complete, and
		// never in a demo build.
		bool epilogueAvailable = Levels.GetLevel(Levels.epilogueStart - 1).GetComplete();
		Slides.showEpilogue = (Platform.defaultBuildType != BuildType.Demo)
								? epilogueAvailable
								: false;

		// With an epilogue resume point the view is moved to slide 0 of the now active epilogue
		// list and the slides are repositioned; otherwise only the logo is shown.
		if(sequence.id >= 7) {
			Slides.ShowLogoSlide(true);
			Slides.ViewSlide(0, true);
			Slides.PositionSlides();
		}
		else {
			Slides.ShowLogoSlide(true);
		}
		yield break;
	}

	public override void ButtonClicked (HudButton button) {
		LevelSelectSlide lvlSelectSlide = null;
		TitleSlide titleSlide = null;
		string sound = "UISelect";
		switch(button.type) {
			case "MainLogo":
				// n is the target slide index, and index 1 is the first level-select slide.
				int n = 1;
				// The level-select slides are rebuilt only when slide 1 is not one yet, with one
				// slide appended per sequence of the active helix; the last argument asks for the
				// alternate form on the epilogue helix.
				if(Slides.GetSlide(n).GetType() != typeof(LevelSelectSlide)) {
					Slides.ClearSlidesAbove(n-1);
					foreach(Sequence seq in sequenceList) {
						LevelSelectSlide lvlslct = Slides.NewSlide("LevelSelect", slidesList.Count - 1) as LevelSelectSlide;
						lvlslct.Init(seq, true, !isNormal);
					}
				}
				if(_skipToHighestSequenceAvailable) {
					_skipToHighestSequenceAvailable = false;
					// Adds the position of the last loaded sequence within a group of 7. For
					// example, if the last loaded sequence is 9, then n = 1 + 9 % 7 = 3 and slide
					// 3 is viewed.
					n += (Levels.GetLastSequenceLoaded() % 7);
				}
				// n stays 1 after the first click, or when the last sequence is a multiple of 7;
				// then a title slide is placed halfway between slides 0 and 1, and the camera
				// passes through it to the first level-select slide.
				if(n == 1) {
					Sequence seq = Levels.GetSequence(Levels.GetLastSequenceLoaded());
					titleSlide = Slides.NewSlide("Title") as TitleSlide;
					titleSlide.helixPosition = 0.5f;
					titleSlide.SetText(seq.title);
					Slides.SetSlidePosition(titleSlide, titleSlide.helixPosition);
					this.StartCoroutine(SlideThroughTitleSlide(titleSlide, Slides.GetSlidesOfType(typeof(LevelSelectSlide))[0]));
				}
				else {
					Slides.ViewSlide(n, true);
					Slides.ClearSlidesAbove(n);
				}
				sound = "UISpliceLogo";
				break;
			case "MainLogoShadow":
				SwitchHelix();
				_skipToHighestSequenceAvailable = false;
				break;
			case "Devolve":
				lvlSelectSlide = Slides.currentSlide as LevelSelectSlide;
				// Steps back one sequence id. If no level-select slide exists for it, for example
				// from sequence 0, the view falls back to slide 0.
				int devolve = lvlSelectSlide.sequence.id - 1;
				lvlSelectSlide = Slides.GetLevelSlideBySequenceId(devolve, slidesList);
				if(lvlSelectSlide) Slides.ViewSlide(lvlSelectSlide, true, slidesList);
				else Slides.ViewSlide(0, true, slidesList);
				sound = "UIDevolve";
				break;
			case "Mutate":
				lvlSelectSlide = Slides.currentSlide as LevelSelectSlide;
				int mutate = lvlSelectSlide.sequence.id + 1;
				// The current slide id is captured first, because ViewSlide changes currentSlide
				// and the new slides are inserted relative to this id.
				int slideId = lvlSelectSlide.id;
				lvlSelectSlide = Slides.ViewSlide(slideId + 1, true, slidesList) as LevelSelectSlide;
				Sequence sequence = Levels.GetSequence(mutate);
				// A missing next sequence ends the game only if the cloud flag GameFinished is 1;
				// otherwise nothing is built for it.
				if(sequence == null && PlatformManager.Cloud.GetInt("GameFinished") == 1) {
					Slides.simulationSlide.Clear();
					// The epilogue helix has its own ending slide. A demo build overrides either
					// choice with DemoOver; only the chosen slide is created.
					Slide slide = Slides.NewSlide((Platform.defaultBuildType == BuildType.Demo) ? "DemoOver"
									: (slidesList == Slides.epilogueSlides) ? "EpilogueOver"
									: "GameOver");
					Slides.InsertSlide(slide, slideId + 1, slidesList);
					Slides.PositionSlides();
					Slides.ViewSlide(slide, true);
				}
				else if(sequence != null) {
					// ViewSlide returned nothing castable at slideId + 1, so the level-select slide for
					// the next sequence is built on demand.
					if(!lvlSelectSlide) {
						lvlSelectSlide = Slides.NewLevelSelectSlide(sequence);
						Slides.InsertSlide(lvlSelectSlide, slideId + 1, slidesList);
						Slides.PositionSlides();
					}
					if(sequence.title != null && sequence.title != "") {
						titleSlide = Slides.NewSlide("Title") as TitleSlide;
						// The title slide sits half a slot past the current slide, between it and
						// the next level-select slide.
						titleSlide.helixPosition = slideId + 0.5f;
						titleSlide.SetText(sequence.title);
						Slides.SetSlidePosition(titleSlide, titleSlide.helixPosition);
						this.StartCoroutine(SlideThroughTitleSlide(titleSlide, lvlSelectSlide));
					}
					else Slides.ViewSlide(lvlSelectSlide, false, slidesList);
				}
				// The simulation slide is cleared on every Mutate, including the path where the
				// sequence is null and the game is not finished.
				Slides.simulationSlide.Clear();
				sound = "UIMutate";
				break;
			case "LoadSequence":
				SequenceSelector selector = button.GetComponent<SequenceSelector>();
				// The current ids are stored before either slide is built, so code that reads
				// Levels.currentSequenceId or currentLevelId sees the chosen level.
				Levels.currentSequenceId = selector.level.sequenceId;
				Levels.currentLevelId = selector.level.id;
				if(selector.level.tutorial) ShowTutorialSlide(selector.level);
				else LoadLevelSlide(selector.level);
				break;
			case "NextSlide":
				// The tutorial button carries the level it introduces, and continuing from it
				// loads that level directly.
				LoadLevelSlide((button as TutorialHudButton).level);
				break;
			case "Credits":
				if(Platform.defaultBuildType == BuildType.Demo) BackToLogo();
				else this.StartCoroutine(RollCredits());
				break;
			case "QuitGame":
				BackToLogo();
				break;
			case "Preorder":
				PreOrder();
				break;
		}
		// Each button plays a sound; the cases that do not set one keep the default UISelect.
		Sfx.PlaySound(sound);
	}
	public override void BackToLogo () {
		Slides.ViewSlide(0, true, slidesList);
		Slides.simulationSlide.Clear();
		Slides.simulationSlide.EnableHud(false);
		Slides.PositionSlides();
	}
	/// <summary>
	/// Fades out, duplicates a slide for each of the first 49 levels with sounds muted, then sweeps
	/// the camera back down the helix in steps of 7 slides, once per palette, while the credits
	/// scroll. At the end it switches helix and restores music and the cursor.
	/// </summary>
	public override IEnumerator RollCredits () {
		Level level = null;
		// fadeout
		CreditRoll creditRoll = GameObject.Find("Hud Camera/CreditRoll").GetComponent(typeof(CreditRoll)) as CreditRoll;
		GameObject cursor = GameObject.Find("Hud Camera/Cursor");
		// The cursor is hidden for the whole sequence and is only re-enabled on the last step.
		cursor.SetActiveRecursively(false);
		Colors.FadeToPalette(Colors.levels.Count-1);
		Display.StartCoroutine(Display.GlitchScreen(5));
		creditRoll.FadeOut();
		// Fades the cover to opaque over 5 seconds, and the 4-second wait lets it mostly cover the
		// screen before the slides are rebuilt.
		Splice.FadePrimitives(creditRoll.fadeOutScreen.gameObject, 1, 5);
		yield return new WaitForSeconds(4);

		// start credits
		Splice.FadePrimitives(creditRoll.alphaScreen.gameObject, 0.337f, 5);
		Slides.ClearSlidesAbove(0);
		Sfx.IgnoreSounds();
		// One frame is yielded per level, so each finished level is loaded into the simulation
		// slide before it is duplicated.
		for(int i = 0; i < 49; i++) {
			level = Levels.GetLevel(i);
			Slides.simulationSlide.LoadFinishedLevel(level);
			Slides.StartCoroutine(Slides.DupeSlide());
			yield return null;
		}
		Slides.mainCamera.MoveToSlide(slidesList[slidesList.Count-2]);
		Display.StartCoroutine(Display.SetCameraSpeed(10, 0.1f));
		yield return new WaitForSeconds(0.2f);
		Splice.FadePrimitives(creditRoll.fadeOutScreen.gameObject, 0, 5);
		Sfx.AcceptSounds();
		Display.StartCoroutine(Display.SetCameraSpeed(0.01f, 7f*8));
		int n = 7;
		int swoopLength = 8;
		Display.StartCoroutine(Display.Aberrate((swoopLength)*7));
		creditRoll.SetScrollSpeed(swoopLength*6);
		creditRoll.ScrollCredits();
		creditRoll.alphaScreen.renderer.enabled = true;
		// For example, with 58 slides i takes the values 49, 42, …, 0: eight stops with palettes 7
		// down to 0, each held for swoopLength seconds.
		for(int i = slidesList.Count - 9; i >= 0; i -= 7) {
			Colors.FadeToPalette(n--);
			Slides.mainCamera.MoveToSlide(slidesList[i]);
			yield return new WaitForSeconds(swoopLength);
		}
		Slides.ViewSlide(0, true);
		StopCoroutine("UpdateCreditsPositions");
		Splice.FadePrimitives(creditRoll.alphaScreen.gameObject, 0, 5);
		yield return new WaitForSeconds(2);
		// Switching helix after the credits sends the player to the other helix's logo slide.
		SwitchHelix();
		Music.SelectTrack(sequenceList[0].trackId);
		yield return new WaitForSeconds(1);
		cursor.SetActiveRecursively(true);
	}
	public override void SwitchHelix () {
		// The slides above the logo are cleared before the lists switch, so no slides from the old
		// helix stay visible.
		Slides.ClearSlidesAbove(0);
		ToggleSlides();
		Slides.ViewSlide(0, true);
		Slides.PositionSlides();
		Display.StartCoroutine(Display.GlitchScreen(0.5f));
		Sfx.PlaySound("Static");
	}
	public override void ToggleSlides () {
		// The logo is hidden before the lists are swapped and shown after, so each helix shows its
		// own logo slide.
		isNormal = !isNormal;
		Slides.ShowLogoSlide(false);
		if(isNormal) {
			slidesList = Slides.slides;
			sequenceList = Levels.sequences;
		}
		else {
			slidesList = Slides.epilogueSlides;
			sequenceList = Levels.epilogueSequences;
		}
		Slides.ShowLogoSlide(true);
	}
	public override void PreOrder () {
		// A Steam distribution opens its store page, and every other distribution opens a fallback
		// page.
		if(Platform.distribution == Distribution.Steam) Platform.OpenURL("http://store.steampowered.com/app/209790");
		else Platform.OpenURL("http://www.game.example");
	}
	public static void ShowTutorialSlide (Level level) {
		// Anything above the current slide is discarded first, so the tutorial slide is inserted
		// directly after it and becomes the top slide.
		Slides.ClearSlidesAbove(Slides.currentSlide.id);
		TutorialSlide tutorialSlide = Slides.NewTutorialSlide(level);
		Slides.InsertSlide(tutorialSlide, Slides.currentSlide.id + 1);
		Slides.PositionSlides();
		Slides.ViewSlide(tutorialSlide, true);
	}
	public override void LoadLevelSlide (Level level) {
		// The level is loaded after the view moves to the simulation slide, then the HUD and
		// player are enabled and the pause state is reset.
		Slides.ClearSlidesAbove(Slides.currentSlide.id, slidesList);
		Slides.ViewSlide(Slides.simulationSlide.id, true, slidesList);
		Slides.simulationSlide.LoadLevel(level);
		Slides.simulationSlide.EnableHud(true);
		Mode.player.Activate();
		isPaused = false;
	}
	public override IEnumerator SlideThroughTitleSlide (TitleSlide titleSlide, object lvlSelectSlide) {
		// The target slide is viewed before the camera is slowed, so the camera travels past the
		// title slide while it animates in and out.
		Slides.ViewSlide(lvlSelectSlide as Slide, true);
		titleSlide.SetActive(true);
		yield return new WaitForSeconds(0.3f);
		yield return Display.StartCoroutine(Display.SetCameraSpeed(0.01f, 0.3f));
		titleSlide.StartCoroutine(titleSlide.Animate());
		yield return Display.StartCoroutine(Display.SetCameraSpeed(0.009f, 1));
		yield return new WaitForSeconds(0.1f);
		titleSlide.StartCoroutine(titleSlide.Deanimate());
	}
	/// <summary>
	/// The static entry point starts the coroutine on the instance and finishes after one frame,
	/// without waiting for the slide-through to end.
	/// </summary>
	public static IEnumerator GetSlideThroughTitleSlide (TitleSlide titleSlide, object lvlSelectSlide) {
		GetInstance().StartCoroutine(GetInstance().SlideThroughTitleSlide(titleSlide, lvlSelectSlide));
		yield return null;
	}

	public override void PauseGame (bool value) {
		if(value) {
			// Pausing creates and shows a fresh pause slide, and unpausing returns to the
			// simulation slide before the pause slide is destroyed.
			Slide pauseSlide = Slides.CreatePauseSlide();
			Slides.ViewSlide(pauseSlide, true);
			Slides.simulationSlide.ShowHud(false);
		}
		else {
			Slides.ViewSlide(Slides.simulationSlide, true);
			Slides.DestroyPauseSlide();
			Slides.simulationSlide.ShowHud(true);
		}
		isPaused = value;
	}

	public override void FileBrowser (GameObject listener) {
		FileBrowserSlide fileBrowserSlide = Slides.NewSlide("FileBrowser") as FileBrowserSlide;
		fileBrowserSlide.AddListener(listener);
		fileBrowserSlide.LoadFiles();
		// Moves the browser half a slot back from the position NewSlide gave it.
		fileBrowserSlide.helixPosition = fileBrowserSlide.helixPosition - 0.5f;
		Slides.SetSlidePosition(fileBrowserSlide, fileBrowserSlide.helixPosition);
		Slides.ViewSlide(fileBrowserSlide, true);
		Slides.simulationSlide.ShowHud(false);
	}
	/// <summary>
	/// Each frame blends every primitive's current alpha toward the target by t/time. Because the
	/// blend starts from the already updated alpha, the fade is not linear. With time 0 the loop
	/// runs once and sets the alpha directly. Primitives destroyed during the fade are skipped.
	/// </summary>
	public override IEnumerator DoFadePrimitives (GameObject go, float alpha, float time) {
		GeometricPrimitive[] primitives = go.GetComponentsInChildren<GeometricPrimitive>();
		float t = 0;
		while(t <= time) {
			foreach(GeometricPrimitive primitive in primitives) if(primitive) {
				primitive.color = new Color(
					primitive.color.r,
					primitive.color.g,
					primitive.color.b,
					(time == 0) ? alpha : Mathf.Lerp(primitive.color.a, alpha, t/time)
				);
			}
			t += Time.deltaTime;
			yield return null;
		}
	}

	public static void FadePrimitives (GameObject go, float alpha, float time) {
		GetInstance().StartCoroutine(GetInstance().DoFadePrimitives(go, alpha, time));
	}

	public static void ShowOrientations (Component component) {
		ShowOrientations(component.gameObject);
	}
	/// <summary>
	/// Draws the object's right, up and forward axes in red, green and blue; Unity's Gizmos calls
	/// draw only when made from a gizmo-drawing callback.
	/// </summary>
	public static void ShowOrientations (GameObject go) {
		Gizmos.color = Color.red;
		Gizmos.DrawRay(go.transform.position, go.transform.right);
		Gizmos.color = Color.green;
		Gizmos.DrawRay(go.transform.position, go.transform.up);
		Gizmos.color = Color.blue;
		Gizmos.DrawRay(go.transform.position, go.transform.forward);
	}
	public static void TogglePause () {
		if(GetInstance()) GetInstance().PauseGame(!isPaused);
	}
	/// <summary>
	/// Returns to the level-select slide of the current level's sequence; if none exists, it logs
	/// the one-based sequence number and falls back to slide 1.
	/// </summary>
	public static void BackToSequenceSlide () {
		LevelSelectSlide levelSlide = Slides.GetLevelSlideBySequenceId(Levels.currentLevel.sequenceId, slidesList);
		if(levelSlide) Slides.ViewSlide(levelSlide, true, slidesList);
		else {
			Debug.LogWarning("No slide found for sequence " + (Levels.currentLevel.sequenceId + 1) + "; going home");
			Slides.ViewSlide(1, true, slidesList);
		}
		Slides.simulationSlide.ShowHud(false);
		Slides.simulationSlide.EnableHud(false);
	}

	public static void ShowFileBrowser (GameObject listener) {
		if(GetInstance()) GetInstance().FileBrowser(listener);
	}

	public override IEnumerator DevShortcuts () {
		// Each press of Ctrl+4 adds 2 and the time scale is taken mod 6, so it cycles 2, 4, 0, 2,
		// …, where 0 freezes game time.
		int timeMod = 0;

		while(true) {
			// The yield comes first, so each check runs at most once per frame and the infinite
			// loop does not block.
			yield return null;
			// Ctrl+Shift+Backspace deletes all cloud data and unlocks only the first sequence and
			// first level. It works in every build type. The slide is viewed last, so it shows
			// the wiped progress.
			if(Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.Backspace)) {
				Slides.simulationSlide.Clear();
				Slides.simulationSlide.EnableHud(false);
				Slides.PositionSlides();
				PlatformManager.Cloud.DeleteAll();
				Levels.GetSequence(0).SetAvailable(true);
				Levels.GetLevel(0).SetAvailable(true);
				Slides.ViewSlide(1, true, slidesList);
			}
			// Ctrl+1 works in the editor, in internal builds, and in beta builds with
			// devShortCutsOn. Because Alpha1 uses GetKey, it repeats on every frame while held. It
			// unlocks every normal-helix sequence and level, but not the epilogue ones.
			if(Application.isEditor || Platform.buildType == BuildType.Internal || (Platform.buildType == BuildType.Beta && devShortCutsOn)) {
				if(Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.Alpha1)) {
					for(int j = 0; j < Levels.sequences.Count; j++) {
						Sequence sequence = Levels.sequences[j];
						sequence.SetAvailable(true);
						for(int i = 0; i < sequence.levels.Count; i++) {
							Level level = sequence.levels[i];
							level.SetAvailable(true);
						}
					}
					Slides.ViewSlide(0, true, slidesList);
					Slides.simulationSlide.Clear();
					Slides.simulationSlide.EnableHud(false);
				}
			}
			if(Application.isEditor || Platform.buildType == BuildType.Internal) {
				if(Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Alpha2)) {
					GameObject cursor = GameObject.Find("Hud Camera/Cursor");
					print(cursor);
					// Ctrl+2 flips the enabled flag of every renderer under the cursor object, so
					// it hides or shows the cursor without deactivating it.
					foreach(Renderer arr in cursor.GetComponentsInChildren(typeof(Renderer))) {
						arr.enabled = !arr.enabled;
					}
				}

				if(Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Alpha3)) {
					Slides.HideSlide(Slides.currentSlide);
				}

				if(Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Alpha4)) {
					timeMod += 2;
					Time.timeScale = timeMod%6;
					print(Time.timeScale);
				}
			}
		}
	}
}
