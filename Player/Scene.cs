/*
 * Builds the whole game scene in code when Build is called, between Engine.BeginLoad and
 * Engine.EndLoad: the node prefab, the platform manager, the two cameras with cursor and credit
 * roll, the managers with sounds, palettes, levels and music, then the player and editor HUDs, the
 * slides and the slide prefabs. The hud, dof and nodePrefab fields are shared state that Build
 * sets first and the helpers read, so those helpers see 0 and null if called before Build. Small
 * helpers do the repeated wiring, and because Child copies its parent's layer, most objects get
 * their layer from where they hang.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Player
{
	/// <summary>
	/// The scene, built in code: the objects, components and prefabs the scripts look up, wired as
	/// a scene file would wire them. Art and sounds are blank placeholders: materials and clips
	/// named after what they show or play.
	/// Slides face -z toward the camera (x right, y up); the HUD lies in front of its own
	/// orthographic camera, far below the helix.
	/// </summary>
	public static class Scene
	{
		/// <summary>
		/// One title per sequence, in id order, with index 7 the epilogue. Its length of eight sets
		/// how many palettes and music tracks are made and, outside a demo, how many sequences are
		/// loaded, and the hues array in Build is indexed by the same counter, so the two must stay
		/// the same length.
		/// </summary>
		public static readonly string[] Titles = {"ORIGIN", "DIVISION", "GROWTH", "DECAY", "SYMMETRY", "DRIFT", "BLOOM", "EPILOGUE"};

		/// <summary>
		/// Layer numbers looked up by name when Build starts; Child, HudRoot, NewFrame, NewArrow,
		/// BuildCreditRoll, SlidePrefab and NewSequenceSelector all read them, so no object may be
		/// built before these two lines run.
		/// </summary>
		static int hud, dof;

		public static void Build(bool editor, BuildType buildType)
		{
			hud = LayerMask.NameToLayer("Hud");
			dof = LayerMask.NameToLayer("DepthOfField");
			// Everything from here to EndLoad is built inside this pair. The node prefab comes
			// first because NewSimulation, called later for the working, target and preview
			// simulations, copies nodePrefab into each one.
			Engine.BeginLoad();
			nodePrefab = NewNodePrefab();

			GameObject platformObject = new GameObject("PlatformManager");
			PlatformManager platform = Add<PlatformManager>(platformObject);
			platform.defaultBuildType = buildType;

			// Cameras.
			GameObject mainCameraObject = new GameObject("Main Camera");
			mainCameraObject.tag = "MainCamera";
			Camera mainCamera = Add<Camera>(mainCameraObject);
			mainCamera.fieldOfView = 60;
			mainCamera.farClipPlane = 1000;
			// Every layer but Hud and DepthOfField: if hud were 8 and dof 9, the mask would be
			// ~(256 | 512), which clears just bits 8 and 9.
			mainCamera.cullingMask = ~((1 << hud) | (1 << dof));
			FitTreeOnScreenCamera fit = Add<FitTreeOnScreenCamera>(mainCameraObject);
			fit.movementSmoothing = 0.2f;
			fit.cameraOffsetSmoothing = 0.2f;
			Add<NoiseEffect>(mainCameraObject);
			Add<Vignetting>(mainCameraObject);
			Add<AudioListener>(mainCameraObject);

			GameObject hudCameraObject = new GameObject("Hud Camera");
			// The HUD camera stands at y -1000, ten units in front of the HUD roots that HudRoot
			// places at z 0, and looks along +z with its identity rotation, so they fall well
			// inside its 100-unit far plane. Depth 1 orders it after any camera of lower depth.
			hudCameraObject.transform.position = new Vector3(0, -1000, -10);
			Camera hudCamera = Add<Camera>(hudCameraObject);
			hudCamera.orthographic = true;
			hudCamera.orthographicSize = 5;
			hudCamera.depth = 1;
			hudCamera.farClipPlane = 100;
			// Only the Hud layer: HudRoot puts the HUD roots on it, and Child passes it on to
			// their children.
			hudCamera.cullingMask = 1 << hud;
			Add<Vignetting>(hudCameraObject);
			// The layer is set before the cursor and credit roll are built under this camera, so
			// Child gives those subtrees the Hud layer too; moving this line below them would
			// leave them on layer 0, seen by the main camera and not by this one.
			hudCameraObject.layer = hud;
			BuildCursor(hudCameraObject.transform, hudCamera, mainCamera);
			BuildCreditRoll(hudCameraObject.transform, hudCamera);

			// The managers, with the slides under them.
			GameObject managers = new GameObject("Managers");
			Splice splice = Add<Splice>(managers);
			SfxManager sfx = Add<SfxManager>(managers);
			// Ten placeholder effects, each a 0.2-second clip carrying the same name as its
			// SfxData entry.
			foreach(string name in new string[] {"UISelect", "UISpliceLogo", "UIDevolve", "UIMutate", "Static", "UIHover", "NodeHover", "TextClose", "Heartbeat", "SequenceComplete"})
			{
				SfxData data = new SfxData();
				data.name = name;
				data.audio = new AudioClip(name, 0.2f);
				sfx.sounds.Add(data);
			}
			ColorManager colors = Add<ColorManager>(managers);
			// hues[i] goes with Titles[i], and LoadLevels gives sequence s paletteId s, so palette
			// i belongs to sequence i. The extra BLACK palette lands at index 8, after all eight
			// sequence palettes.
			Color[] hues = {Color.cyan, Color.green, Color.yellow, Color.red, Color.magenta, Color.blue, Color.white, new Color(1, 0.5f, 0, 1)};
			for(int i = 0; i < Titles.Length; i++)
				colors.levels.Add(NewPalette(Titles[i], hues[i]));
			colors.levels.Add(NewPalette("BLACK", Color.black));
			LevelManager levels = Add<LevelManager>(managers);
			// Reads the level files through Engine.dataPath, which Program.Start sets before it
			// calls Scene.Build.
			LoadLevels(levels, buildType);
			SlideManager slides = Add<SlideManager>(managers);
			slides.mainCamera = fit;
			slides.showEditor = editor;
			DisplayManager display = Add<DisplayManager>(managers);
			display.mainCamera = mainCamera;
			display.hudCamera = hudCamera;
			ModeManager mode = Add<ModeManager>(managers);
			mode.editorEnabled = editor;
			TrackingManager tracking = Add<TrackingManager>(managers);
			tracking.trackingTag = "game";
			Add<TextureManager>(managers);
			MusicManager music = Add<MusicManager>(managers);
			// Music plays through an AudioSource on the managers object. Track i is a 120-second
			// placeholder named "Track i+1", the same index as trackId i of sequence i, and eight
			// are made even in a demo.
			music.bgm.source = Add<AudioSource>(managers);
			for(int i = 0; i < Titles.Length; i++)
				music.tracks.Add(new AudioClip("Track " + (i + 1), 120));

			// The HUDs.
			HudPlayer player = BuildHudPlayer();
			mode.player = player;
			HudEditor hudEditor = BuildHudEditor(hudCamera);
			mode.editor = hudEditor;

			// The scene's slides: the two logos and the simulation slide.
			SimulationSlide simulationSlide = BuildSimulationSlide(managers.transform, player);
			slides.simulationSlide = simulationSlide;
			// The one simulation slide follows the logo in both the main and the epilogue lists,
			// so both modes share its working and target simulations; only the logo differs.
			slides.slides.Add(BuildLogo(managers.transform, "Logo", player));
			slides.slides.Add(simulationSlide);
			slides.epilogueSlides.Add(BuildLogo(managers.transform, "EpilogueLogo", player));
			slides.epilogueSlides.Add(simulationSlide);
			BuildSlidePrefabs(slides.slidePrefabs);

			// With --editor only, the old editor is pointed at the same two simulations the
			// simulation slide holds, so both work on one pair.
			if(editor)
			{
				HudOldEditor old = Add<HudOldEditor>(new GameObject("Old Editor"));
				old.simulation = simulationSlide.workingSimulation;
				old.targetSimulation = simulationSlide.targetSimulation;
			}
			// Switched off together with all its children only after it is fully wired, so nothing
			// built under it stays active. The player HUD is left on.
			hudEditor.gameObject.SetActiveRecursively(false);
			Engine.EndLoad();
		}

		// ---- Level data ----

		/// <summary>
		/// Seven main sequences (ids 0-6, levels 0-48) and, except in a demo build, the epilogue (id 7,
		/// levels 49-55), each level a file of Resources/Sequences, parsed here. Level 0 shows a
		/// tutorial first.
		/// </summary>
		static void LoadLevels(LevelManager levels, BuildType buildType)
		{
			// One tutorial prefab, built once and hung only on level 0.
			GameObject tutorial = Prefab("Tutorial0");
			Tutorial content = Add<Tutorial>(tutorial);
			content.header = "FIRST SPLICE";
			content.text = "Drag a cell onto a free place to splice it there. Match the outline within the splices shown.";
			int levelId = 0;
			// A demo loads seven sequences (0-6), any other build Titles.Length, which is eight.
			// levelId keeps counting across sequences, so sequence s holds levels 7s to 7s+6:
			// sequence 7 gets levels 49 to 55.
			for(int s = 0; s < (buildType == BuildType.Demo ? 7 : Titles.Length); s++)
			{
				Sequence sequence = new Sequence();
				sequence.id = s;
				sequence.title = Titles[s];
				sequence.paletteId = s;
				sequence.trackId = s;
				for(int l = 0; l < 7; l++, levelId++)
				{
					Level level = new Level();
					level.id = levelId;
					level.sequenceId = s;
					// Zero-padded to two digits, so level 5 reads level05.xml and level 49 reads
					// level49.xml. A missing file makes ReadAllText throw, which ends the build.
					string name = string.Format("level{0:00}", levelId);
					level.file = new TextAsset(name, File.ReadAllText(Path.Combine(Engine.dataPath, "Resources", "Sequences", name + ".xml")));
					level.Load();
					if(levelId == 0)
						level.tutorial = tutorial;
					sequence.levels.Add(level);
				}
				(s < 7 ? levels.sequences : levels.epilogueSequences).Add(sequence);
			}
			// Seven sequences of seven levels each put the epilogue at level 49 and sequence 7.
			// These two values are set the same way in every build type.
			levels.epilogueStart = 49;
			levels.epilogueStartSequence = 7;
		}

		static Palette NewPalette(string name, Color color)
		{
			Palette palette = new Palette();
			palette.name = name;
			// Background and primary UI take the hue itself. Secondary UI and game colours are
			// halfway to white: red (1,0,0) gives (1,0.5,0.5), and BLACK gives mid-grey
			// (0.5,0.5,0.5). Alpha stays 1.
			palette.bgPrimary = palette.uiPrimary = color;
			palette.uiSecondary = palette.gamePrimary = Color.Lerp(color, Color.white, 0.5f);
			return palette;
		}

		// ---- The HUDs ----

		static HudPlayer BuildHudPlayer()
		{
			// HudRoot has already put the root on the Hud layer, so every Child below inherits it.
			GameObject root = HudRoot("Hud Player");
			HudPlayer player = Add<HudPlayer>(root);
			WireHud(player, root.transform);
			player.oldSimulationPrefab = Prefab("OldSimulation");
			GameObject ripple = Prefab("Ripple");
			// The ripple prefab carries a one-second clip stored under its own name "Ripple", and
			// a DestroyAfterAnimation beside it.
			Add<Animation>(ripple).AddClip(new AnimationClip("Ripple", 1), "Ripple");
			Add<DestroyAfterAnimation>(ripple);
			player.rippleEffectPrefab = ripple;

			// The tooltip sits at the top left of the HUD view (x -6, y 4). Its title and splice
			// count are stacked 0.6 apart, with a baseline line one unit below.
			GameObject tooltipObject = Child(root.transform, "Tooltip", -6, 4);
			Tooltip tooltip = Add<Tooltip>(tooltipObject);
			tooltip.title = Text(tooltipObject.transform, "Title", "", 0, 0);
			tooltip.splices = Text(tooltipObject.transform, "Splices", "", 0, -0.6f);
			tooltip.ascend = Add<Line>(Child(tooltipObject.transform, "Ascend", 0, 0));
			tooltip.baseline = Add<Line>(Child(tooltipObject.transform, "Baseline", 0, -1));
			player.tooltip = tooltip;

			GameObject exhaustedObject = Child(root.transform, "SplicesExhausted", 0, 2);
			SplicesExhausted exhausted = Add<SplicesExhausted>(exhaustedObject);
			exhausted.text = "SPLICES EXHAUSTED";
			exhausted.textMesh = Text(exhaustedObject.transform, "Text", "", 0, 0);
			exhausted.border = NewBorder(exhaustedObject.transform);
			Animation animation = Add<Animation>(exhaustedObject);
			// Both clips last half a second. The in clip fires HitHud at its end. The out clip
			// fires Close at time 0 (an AnimationEvent's time when none is given) and
			// AnimationOver at its end.
			AnimationClip clipIn = new AnimationClip("SplicesExhaustedIn", 0.5f), clipOut = new AnimationClip("SplicesExhaustedOut", 0.5f);
			clipIn.AddEvent(new AnimationEvent {functionName = "HitHud", time = 0.5f});
			clipOut.AddEvent(new AnimationEvent {functionName = "Close"});
			clipOut.AddEvent(new AnimationEvent {functionName = "AnimationOver", time = 0.5f});
			animation.AddClip(clipIn, clipIn.name);
			animation.AddClip(clipOut, clipOut.name);
			player.splicesExhausted = exhausted;

			string[] types = {"Reset", "Help", "Pause"};
			for(int i = 0; i < types.Length; i++)
			{
				// Reset, Help and Pause stack down the right edge at x 7, at y 4, 3.2 and 2.4.
				// Each button's type is its name and its label is the name in upper case. Each one
				// bounces 0.2 up over 0.3 seconds.
				HudButtonHover button = Button<HudButtonHover>(root.transform, types[i], types[i], types[i].ToUpper(), 7, 4 - 0.8f * i);
				ButtonHoverController bounce = Add<ButtonHoverController>(button.gameObject);
				bounce.bounceOffset = new Vector3(0, 0.2f, 0);
				bounce.bounceTime = 0.3f;
			}
			return player;
		}

		static HudEditor BuildHudEditor(Camera hudCamera)
		{
			GameObject root = HudRoot("Hud Editor");
			HudEditor editor = Add<HudEditor>(root);
			WireHud(editor, root.transform);
			editor.hudCamera = hudCamera;
			// The editor's texts sit at the top left, where the player HUD keeps its tooltip:
			// splice count at y 4, file name at y 3.4.
			editor.spliceCountText = Text(root.transform, "SpliceCount", "{0} splices", -6, 4);
			editor.filenameText = Text(root.transform, "Filename", "", -6, 3.4f);
			editor.trashBin = Child(root.transform, "TrashBin", 7, -2.5f);
			Box(editor.trashBin, 1.5f, 1.5f);
			Text(editor.trashBin.transform, "Label", "TRASH", 0, 0);
			editor.buttonsParent = Child(root.transform, "Make", 0, 0);
			// The six maker buttons go under the Make object kept as buttonsParent, stacked 0.7
			// apart down the left edge from y 2.5 to -1. The eight others stack down the right
			// edge from y 4 to -0.9.
			string[] makers = {"MakeNormal", "MakeGrow", "MakeSplit", "MakeKill", "MakeFirst", "Generate"};
			for(int i = 0; i < makers.Length; i++)
				Button<HudButton>(editor.buttonsParent.transform, makers[i], makers[i], makers[i].ToUpper(), -7, 2.5f - 0.7f * i);
			string[] others = {"Cull", "Notes", "OverridePerfect", "NewLevel", "SaveLevel", "SaveLevelCopy", "LoadLevel", "Done"};
			for(int i = 0; i < others.Length; i++)
				Button<HudButton>(root.transform, others[i], others[i], others[i].ToUpper(), 7, 4 - 0.7f * i);
			return editor;
		}

		static GameObject HudRoot(string name)
		{
			GameObject root = new GameObject(name);
			root.layer = hud;
			// Every HUD root sits at y -1000, z 0, ten units in front of the HUD camera. A child's
			// local x and y are therefore its place in that camera's view, whose orthographicSize
			// of 5 spans y -5 to 5.
			root.transform.position = new Vector3(0, -1000, 0);
			return root;
		}

		/// <summary>
		/// What every HUD needs: scrubber, copyright button and text (each with a parent), and
		/// the depth ring, which stands in the world at the tree's root.
		/// </summary>
		static void WireHud(Hud hud, Transform root)
		{
			hud.scrubber = BuildScrubber(root);
			// The button and the text each get their own holder along the bottom edge (x 6 and x 3
			// at y -4.5), and the button sits at the holder's origin.
			hud.copyright = Button<HudButton>(Child(root, "CopyrightHolder", 6, -4.5f).transform, "Copyright", "Copyright", "(C)", 0, 0);
			hud.copyrightText = Text(Child(root, "CopyrightTextHolder", 3, -4.5f).transform, "CopyrightText", "COPYRIGHT THE AUTHORS", 0, 0).gameObject;
			// Made with new GameObject rather than Child so it does not inherit the Hud layer. On
			// layer 0 it stays out of the HUD camera's mask and inside the main camera's, although
			// it is still parented under the HUD root.
			GameObject ring = new GameObject("DepthIndicator");
			ring.transform.parent = root;
			ring.layer = 0;
			Renderer(ring, "DepthRing");
			hud.depthIndicator = Add<Ring>(ring);
		}

		static ScrubberController BuildScrubber(Transform parent)
		{
			GameObject scrubberObject = Child(parent, "Scrubber", 0, -4);
			ScrubberController scrubber = Add<ScrubberController>(scrubberObject);
			scrubber.selectedLine = Add<Line>(Child(scrubberObject.transform, "SelectedLine", 0, 0));
			// The selected line runs ten units across the scrubber, from local x -5 to 5, between
			// the arrows at -6 and 6.
			scrubber.selectedLine.start = new Vector2(-5, 0);
			scrubber.selectedLine.end = new Vector2(5, 0);
			// Four frame prefabs, one for each kind of frame, named "Frame" plus the type and
			// drawn with a material of the same type name.
			scrubber.initialPrefab = NewFrame("INITIAL");
			scrubber.splicePrefab = NewFrame("SPLICE");
			scrubber.oversplicePrefab = NewFrame("OVERSPLICE");
			scrubber.mutatePrefab = NewFrame("MUTATE");
			// Direction -1 goes to the left arrow and +1 to the right. NewArrow uses the same sign
			// to put the flash's end position one unit outward.
			scrubber.prevArrow = NewArrow(scrubberObject.transform, "Prev", -1, -6);
			scrubber.nextArrow = NewArrow(scrubberObject.transform, "Next", 1, 6);
			return scrubber;
		}

		static ScrubberFrame NewFrame(string type)
		{
			GameObject frameObject = Prefab("Frame" + type);
			// A prefab has no parent for Child to copy a layer from, so the HUD layer is set by
			// hand here. The Line child added below then inherits it.
			frameObject.layer = hud;
			Add<Quad>(frameObject);
			Renderer(frameObject, type);
			Box(frameObject, 0.6f, 0.6f);
			ScrubberFrame frame = Add<ScrubberFrame>(frameObject);
			GameObject line = Child(frameObject.transform, "Line", 0, 0);
			Renderer(line, "FrameLine");
			frame.line = Add<Line>(line);
			return frame;
		}

		static GameObject NewArrow(Transform parent, string name, int direction, float x)
		{
			GameObject arrow = Child(parent, name, x, 0);
			Add<Quad>(arrow);
			Renderer(arrow, name + "Arrow");
			Box(arrow, 0.6f, 0.6f);
			Add<ScrubberArrowController>(arrow).direction = direction;
			ScrubberArrowActivateAnimation animation = Add<ScrubberArrowActivateAnimation>(arrow);
			// Each arrow gets its own ArrowFlash prefab, put on the HUD layer by hand like the
			// frames. Its Quad child inherits that layer through Child.
			GameObject target = Prefab("ArrowFlash");
			target.layer = hud;
			GameObject targetQuad = Child(target.transform, "Quad", 0, 0);
			Add<Quad>(targetQuad);
			Renderer(targetQuad, "ArrowFlash");
			animation.animationTargetPrefab = target;
			animation.endPosition = new Vector3(direction, 0, 0);
			return arrow;
		}

		static void BuildCursor(Transform hudCamera, Camera refCamera, Camera gameCamera)
		{
			// Hung under the HUD camera's transform, so the cursor and its rings, centre and
			// markers all inherit the Hud layer and keep their place relative to that camera.
			GameObject cursorObject = Child(hudCamera, "Cursor", 0, 0);
			CursorController cursor = Add<CursorController>(cursorObject);
			cursor.refCamera = refCamera;
			cursor.gameCamera = gameCamera;
			cursor.ring = Add<Ring>(Child(cursorObject.transform, "Ring", 0, 0));
			cursor.highlightRing = Add<Ring>(Child(cursorObject.transform, "HighlightRing", 0, 0));
			cursor.center = Child(cursorObject.transform, "Center", 0, 0);
			Renderer(cursor.center, "Pointer");
			cursor.spliceMarkers = new List<Wedge>();
			// Seven splice markers, all at the cursor's centre. Each pairs a Wedge, which goes
			// into spliceMarkers, with a CursorSpliceMarker on the same object.
			for(int i = 0; i < 7; i++)
			{
				GameObject marker = Child(cursorObject.transform, "Marker" + i, 0, 0);
				cursor.spliceMarkers.Add(Add<Wedge>(marker));
				Add<CursorSpliceMarker>(marker);
			}
			cursor.noSpliceTime = 0.5f;
			cursor.colorFadeTime = 0.2f;
		}

		static void BuildCreditRoll(Transform hudCamera, Camera camera)
		{
			// At the world origin, in front of the HUD camera: CreditRoll sets its lines' local height
			// from a world point of that camera.
			GameObject rollObject = Child(hudCamera, "CreditRoll", 0, 0);
			// Assigns the world position after Child has set the local one. The HUD camera stands
			// at (0,-1000,-10), so the roll's local position becomes (0,1000,10).
			rollObject.transform.position = Vector3.zero;
			CreditRoll roll = Add<CreditRoll>(rollObject);
			roll.hudCamera = camera;
			// A heading line, then one comma-separated role and name pair per line.
			roll.creditText = new TextAsset("Credits", "THANK YOU FOR PLAYING\nDESIGN,The authors\nPROGRAMMING,The authors\nMUSIC,The authors");
			GameObject alpha = Child(rollObject.transform, "AlphaScreen", 0, 0);
			Add<Quad>(alpha);
			// The alpha screen starts with its renderer off. The fade screen below starts as fully
			// transparent black.
			Renderer(alpha, "AlphaScreen").enabled = false;
			roll.alphaScreen = alpha.transform;
			GameObject fade = Child(rollObject.transform, "FadeOutScreen", 0, 0);
			Add<Quad>(fade).color = new Color(0, 0, 0, 0);
			Renderer(fade, "FadeOutScreen");
			roll.fadeOutScreen = fade.transform;
			roll.textLines = Child(rollObject.transform, "Lines", 0, 0);
			GameObject line = Prefab("CreditLine");
			// Set by hand like the other prefabs, since Prefab gives no parent layer to inherit.
			line.layer = hud;
			roll.textPrefab = Add<TextMesh>(line);
			Renderer(line, "CreditText");
			// Body lines and headings get two separate materials, built apart from the prefab's
			// own renderer material.
			roll.primaryMat = Mat("CreditText");
			roll.secondaryMat = Mat("CreditHeading");
		}

		// ---- Slides ----

		static LogoSlide BuildLogo(Transform parent, string name, Hud hud)
		{
			GameObject slideObject = Child(parent, name, 0, 0);
			// A 16 by 9 collider, disabled from the start, the same one SlidePrefab gives every
			// slide prefab.
			Box(slideObject, 16, 9).enabled = false;
			LogoSlide logo = Add<LogoSlide>(slideObject);
			logo.hud = hud;
			// The same builder makes both logos. Only the name "Logo" gets the LOGO label; any
			// other name gets EPILOGUE LOGO.
			logo.button = Button<HudButton>(slideObject.transform, "Logo", "MainLogo", name == "Logo" ? "LOGO" : "EPILOGUE LOGO", 0, 1);
			Add<LogoRumble>(logo.button.gameObject);
			// The epilogue button (x -2) and editor button (x 2) flank the rumble buffer at x 0,
			// all on one row at y -3.5. The animation holds both buttons and the logo button as
			// its rumble object.
			logo.epilogueButton = Button<EpiloguEditorMenuButton>(slideObject.transform, "Epilogue", "MainLogoShadow", "EPILOGU", -2, -3.5f).gameObject;
			logo.editorButton = Button<EpiloguEditorMenuButton>(slideObject.transform, "Editor", "Editor", "EDITOR", 2, -3.5f).gameObject;
			logo.rumbleBufferButton = Child(slideObject.transform, "RumbleBuffer", 0, -3.5f);
			EpiloguEditorAnimation animation = Add<EpiloguEditorAnimation>(slideObject);
			animation.epilogueButton = logo.epilogueButton;
			animation.editorButton = logo.editorButton;
			animation.rumbleObject = logo.button.gameObject;
			return logo;
		}

		static SimulationSlide BuildSimulationSlide(Transform parent, Hud hud)
		{
			GameObject slideObject = Child(parent, "SimulationSlide", 0, 0);
			SimulationSlide slide = Add<SimulationSlide>(slideObject);
			Add<PlayInputHandler>(slideObject);
			slide.hud = hud;
			// Slides face -z toward the camera, so the target simulation at z 0.5 lies half a unit
			// behind the working one. Only the working one takes part in selection.
			slide.workingSimulation = NewSimulation(slideObject.transform, "WorkingSimulation", 0, true);
			slide.targetSimulation = NewSimulation(slideObject.transform, "TargetSimulation", 0.5f, false);
			return slide;
		}

		static void BuildSlidePrefabs(List<GameObject> prefabs)
		{
			// Prefabs go into the list in this order: LevelSelect, Title, Tutorial, Slide,
			// SeqCompleteAni, Win, GameOver, DemoOver, EpilogueOver, FileBrowser, Pause, Help,
			// Exit.
			GameObject levelSelect = SlidePrefab(prefabs, "LevelSelect");
			LevelSelectSlide select = Add<LevelSelectSlide>(levelSelect);
			select.title = Text(levelSelect.transform, "Title", "", 0, 3.5f);
			select.sequenceString = "SEQUENCE ";
			select.completeString = "COMPLETE ";
			select.epilogueString = "EPILOGUE ";
			select.numberFormat = "{0:00}";
			select.glitchWords = new List<string> {"GENOME", "STRAND", "HELIX", "MUTANT"};
			select.glitchFrequency = 0.05f;
			select.glitchDuration = 0.5f;
			select.selector = Add<SequenceSelectorController>(Child(levelSelect.transform, "Selector", 0, 0));
			select.selector.spacing = 2;
			select.selector.sequenceSelectorPrefab = NewSequenceSelector();
			select.devolveButton = NewLevelSelectButton(levelSelect.transform, "Devolve", "Devolve", "DEVOLVE", -7, -3);
			// The Mutate holder puts the live button and its LOCKED blank in the same place, at
			// (7,-3).
			GameObject mutate = Child(levelSelect.transform, "Mutate", 7, -3);
			select.mutateButton = NewLevelSelectButton(mutate.transform, "MutateButton", "Mutate", "MUTATE", 0, 0);
			select.mutateButtonBlank = NewLevelSelectButton(mutate.transform, "MutateBlank", "MutateBlank", "LOCKED", 0, 0);

			GameObject title = SlidePrefab(prefabs, "Title");
			TitleSlide titleSlide = Add<TitleSlide>(title);
			titleSlide.text = Text(title.transform, "Text", "", 0, 0);
			Add<Quad>(title);

			GameObject tutorial = SlidePrefab(prefabs, "Tutorial");
			TutorialSlide tutorialSlide = Add<TutorialSlide>(tutorial);
			tutorialSlide.header = Text(tutorial.transform, "Header", "", 0, 3);
			tutorialSlide.text = Text(tutorial.transform, "Text", "", 0, 1);
			tutorialSlide.nextButton = Button<TutorialHudButton>(tutorial.transform, "Next", "NextSlide", "NEXT", 0, -3);

			Add<Slide>(SlidePrefab(prefabs, "Slide"));

			GameObject ani = SlidePrefab(prefabs, "SeqCompleteAni");
			SeqCompleteAniSlide aniSlide = Add<SeqCompleteAniSlide>(ani);
			GameObject success = Child(ani.transform, "Success", 0, 0);
			aniSlide.successImage = Add<Quad>(success);
			Renderer(success, "SequenceComplete");
			aniSlide.bracketsLeft = Text(ani.transform, "BracketsLeft", "[", -4, 0);
			aniSlide.bracketsRight = Text(ani.transform, "BracketsRight", "]", 4, 0);
			aniSlide.endPointLeft = Child(ani.transform, "EndLeft", -5, 0).transform;
			aniSlide.endPointRight = Child(ani.transform, "EndRight", 5, 0).transform;

			// Built with Prefab instead of SlidePrefab, so unlike the others Win keeps layer 0 and
			// gets no slide-sized collider.
			GameObject win = Prefab("Win");
			prefabs.Add(win);
			WinSlide winSlide = Add<WinSlide>(win);
			winSlide.title = Text(win.transform, "Title", "", 0, 1);
			winSlide.splices = Text(win.transform, "Splices", "", 0, 0);
			winSlide.angelic = Text(win.transform, "Angelic", "ANGELIC", 0, -0.7f).gameObject;
			Button<HudButton>(win.transform, "Next", "Next", "NEXT", 3, -1.5f);
			Button<HudButton>(win.transform, "Restart", "Restart", "RESTART", 0, -1.5f);
			Button<HudButton>(win.transform, "Exit", "Exit", "EXIT", -3, -1.5f);

			// Game over and demo over both put their CREDITS button at x 2 and a second button at
			// x -2. Epilogue complete instead centres a MENU button of type QuitGame.
			GameOverSlide gameOverSlide = EndingSlide<GameOverSlide>(prefabs, "GameOver", "GAME OVER", "Credits", "CREDITS", 2);
			Transform gameOver = gameOverSlide.transform;
			gameOverSlide.stripes = Shape<Wedge>(gameOver, "Stripes");
			gameOverSlide.solid = Shape<Wedge>(gameOver, "Solid");
			gameOverSlide.stripesFat = Shape<Wedge>(gameOver, "StripesFat");
			gameOverSlide.solidFat = Shape<Wedge>(gameOver, "SolidFat");
			gameOverSlide.line = Shape<Quad>(gameOver, "Line");
			gameOverSlide.largeBox = Shape<BorderedQuad>(gameOver, "LargeBox");
			gameOverSlide.logo = NewAnimatedLogo(gameOver);
			Button<HudButton>(gameOver, "Quit", "QuitGame", "MENU", -2, -3);

			DemoOverSlide demoOverSlide = EndingSlide<DemoOverSlide>(prefabs, "DemoOver", "DEMO OVER", "Credits", "CREDITS", 2);
			Transform demoOver = demoOverSlide.transform;
			demoOverSlide.stripes = Shape<Wedge>(demoOver, "Stripes");
			demoOverSlide.solid = Shape<Wedge>(demoOver, "Solid");
			demoOverSlide.line = Shape<Quad>(demoOver, "Line");
			demoOverSlide.smallBox = Shape<BorderedQuad>(demoOver, "SmallBox");
			demoOverSlide.largeBox = Shape<BorderedQuad>(demoOver, "LargeBox");
			demoOverSlide.divider = Shape<Quad>(demoOver, "Divider");
			demoOverSlide.logo = NewAnimatedLogo(demoOver);
			Button<HudButton>(demoOver, "Preorder", "Preorder", "PREORDER", -2, -3);

			EpilogueOverSlide epilogueOverSlide = EndingSlide<EpilogueOverSlide>(prefabs, "EpilogueOver", "EPILOGUE COMPLETE", "QuitGame", "MENU", 0);
			Transform epilogueOver = epilogueOverSlide.transform;
			epilogueOverSlide.shadowLogo = Child(epilogueOver, "ShadowLogo", 0, 1);
			epilogueOverSlide.stripesFront = Shape<Wedge>(epilogueOver, "StripesFront");
			epilogueOverSlide.solidFront = Shape<Wedge>(epilogueOver, "SolidFront");
			epilogueOverSlide.stripesBack = Shape<Wedge>(epilogueOver, "StripesBack");
			epilogueOverSlide.solidBack = Shape<Wedge>(epilogueOver, "SolidBack");
			epilogueOverSlide.backIcon = Shape<Quad>(epilogueOver, "BackIcon");
			epilogueOverSlide.line = Shape<Quad>(epilogueOver, "Line");
			epilogueOverSlide.largeBox = Shape<BorderedQuad>(epilogueOver, "LargeBox");

			GameObject browser = SlidePrefab(prefabs, "FileBrowser");
			FileBrowserSlide browserSlide = Add<FileBrowserSlide>(browser);
			browserSlide.title = Text(browser.transform, "Title", "LOAD LEVEL", 0, 4);
			GameObject listObject = Child(browser.transform, "FileList", -7, 3);
			FileList list = Add<FileList>(listObject);
			browserSlide.fileList = list;
			list.items = Child(listObject.transform, "Items", 0, 0);
			// A negative height and spacing run the items downward from the list's corner at
			// (-7,3). The scrollbar, scaled to 0.5 by 7.2 over its unit box and centred 3.6 down
			// at x 8.5, spans that same 7.2 height beside the 8-wide items.
			list.size = new Vector3(8, -7.2f, 0);
			list.spacing = -0.6f;
			GameObject scrollbar = Child(listObject.transform, "Scrollbar", 8.5f, -3.6f);
			scrollbar.transform.localScale = new Vector3(0.5f, 7.2f, 1);
			Box(scrollbar, 1, 1);
			Renderer(scrollbar, "Scrollbar");
			list.scrollbar = Add<Scrollbar>(scrollbar);
			GameObject item = Prefab("FileListItem");
			Add<TextMesh>(item);
			Box(item, 8, 0.5f);
			GameObject highlight = Child(item.transform, "Highlight", 0, 0);
			Renderer(highlight, "Selected");
			Add<FileListItem>(item).highlight = Add<Quad>(highlight);
			list.listItemPrefab = item;
			GameObject preview = Child(browser.transform, "Preview", 5, 0);
			Box(preview, 6, 6);
			FileBrowserPreview browserPreview = Add<FileBrowserPreview>(preview);
			// The preview simulation is built without the working extras: no attractor, floater
			// tooltip or mutate control.
			browserPreview.simulation = NewSimulation(preview.transform, "PreviewSimulation", 0, false);
			browserSlide.preview = browserPreview;
			browserSlide.loadButton = Button<HudButton>(browser.transform, "Load", "Load", "LOAD", -3, -4.5f);
			browserSlide.cancelButton = Button<HudButton>(browser.transform, "Cancel", "Cancel", "CANCEL", 0, -4.5f);

			GameObject pause = SlidePrefab(prefabs, "Pause");
			Add<PauseSlide>(pause);
			Text(pause.transform, "Title", "PAUSED", 0, 0);

			GameObject help = SlidePrefab(prefabs, "Help");
			HelpSlide helpSlide = Add<HelpSlide>(help);
			helpSlide.header = Text(help.transform, "Header", "", 0, 3);
			helpSlide.helpText = Text(help.transform, "HelpText", "", 0, 1);
			helpSlide.topStripes = Shape<Quad>(help.transform, "TopStripes");
			helpSlide.bottomStripes = Shape<Quad>(help.transform, "BottomStripes");
			helpSlide.center = Child(help.transform, "Center", 0, 0).transform;
			// One help tip per row: header, then text. The row count, three here, sets the length
			// of helpPrefabs.
			string[,] tips = {
				{"SPLICING", "Drag a cell with its strand onto a free place of the tree."},
				{"MUTATING", "Mutate to make the special cells at the ringed depth act: GROW, SPLIT, KILL."},
				{"HISTORY", "Step back and forward through your splices; restart at any time."}};
			helpSlide.helpPrefabs = new Tutorial[tips.GetLength(0)];
			for(int i = 0; i < tips.GetLength(0); i++)
			{
				// The tips are all placed at the centre transform, each on its own child.
				Tutorial tip = Add<Tutorial>(Child(helpSlide.center, "Tip" + i, 0, 0));
				tip.header = tips[i, 0];
				tip.text = tips[i, 1];
				helpSlide.helpPrefabs[i] = tip;
			}
			Button<HudButton>(help.transform, "PrevTip", "PrevTip", "PREV", -3, -3.5f);
			Button<HudButton>(help.transform, "NextTip", "NextTip", "NEXT", 3, -3.5f);
			Button<HudButton>(help.transform, "Back", "Help", "BACK", 0, -3.5f);

			GameObject exit = SlidePrefab(prefabs, "Exit");
			ExitSlide exitSlide = Add<ExitSlide>(exit);
			Text(exit.transform, "Title", "QUIT THE GAME?", 0, 2);
			// NewBorder's eight edge and corner quads frame the exit slide, with a top line and a
			// button border as further shapes.
			exitSlide.winBorder = NewBorder(exit.transform);
			exitSlide.topLine = Shape<Quad>(exit.transform, "TopLine");
			exitSlide.buttonBorder = Shape<BorderedQuad>(exit.transform, "ButtonBorder");
			// CANCEL uses type "Exit" and QUIT uses type ConfirmExitGame.
			Button<HudButton>(exit.transform, "Cancel", "Exit", "CANCEL", -2, -2);
			Button<HudButton>(exit.transform, "Confirm", "ConfirmExitGame", "QUIT", 2, -2);
		}

		/// <summary>
		/// An ending slide with its title and its "Bottom/Button/Next", which the ToNextLevel key
		/// presses.
		/// </summary>
		static T EndingSlide<T>(List<GameObject> prefabs, string name, string title, string type, string label, float x) where T : Slide
		{
			GameObject slide = SlidePrefab(prefabs, name);
			T component = Add<T>(slide);
			Text(slide.transform, "Title", title, 0, 3);
			// Bottom sits at local (0,-3), Button at its origin, and Next at (x,0) inside it, so a
			// caller's x only shifts the button sideways.
			Button<HudButton>(Child(Child(slide.transform, "Bottom", 0, -3).transform, "Button", 0, 0).transform, "Next", type, label, x, 0);
			return component;
		}

		/// <summary>
		/// A slide starts on the inactive layer until it is viewed.
		/// </summary>
		static GameObject SlidePrefab(List<GameObject> prefabs, string name)
		{
			GameObject slide = Prefab(name);
			// The DepthOfField layer is excluded from the main camera's mask, so a slide prefab is
			// not drawn by it while on this layer.
			slide.layer = dof;
			Box(slide, 16, 9).enabled = false;
			prefabs.Add(slide);
			return slide;
		}

		static GameObject NewSequenceSelector()
		{
			GameObject selectorObject = Prefab("SequenceSelector");
			// Set by hand, since a prefab has no parent layer to copy.
			selectorObject.layer = dof;
			Renderer(selectorObject, "Available");
			Box(selectorObject, 1.8f, 1.5f);
			SequenceSelector selector = Add<SequenceSelector>(selectorObject);
			selector.display = Text(selectorObject.transform, "Display", "", 0, 0.2f);
			selector.divider = Child(selectorObject.transform, "Divider", 1, 0);
			Renderer(selector.divider, "Divider");
			selector.completedBar = Child(selectorObject.transform, "CompletedBar", 0, -0.6f);
			Add<Quad>(selector.completedBar);
			Renderer(selector.completedBar, "Incomplete");
			GameObject angelic = Child(selectorObject.transform, "Angelic", 0, 0);
			Renderer(angelic, "Angelic");
			selector.angelicCompletion = Add<Quad>(angelic);
			selector.completedMaterial = Mat("Available");
			selector.hoverMaterial = Mat("Hover");
			selector.notCompletedMaterial = Mat("Locked");
			selector.completedBarWhite = Mat("Complete");
			selector.completedBarLight = Mat("CompleteHover");
			selector.completedBarDark = Mat("Incomplete");
			selector.button = Add<HudButton>(selectorObject);
			// Its HudButton is of type LoadSequence, and its hover callback uses the HudButton
			// cursor type through Callback.
			selector.button.type = "LoadSequence";
			selector.cursorCallback = Callback(selectorObject);
			return selectorObject;
		}

		static LevelSelectButton NewLevelSelectButton(Transform parent, string name, string type, string label, float x, float y)
		{
			LevelSelectButton button = Button<LevelSelectButton>(parent, name, type, label, x, y);
			// Button has already added a CursorHoverCallback through Callback, so this lookup
			// finds that same component.
			button.cursorCallback = button.GetComponent<CursorHoverCallback>();
			return button;
		}

		static Transform NewAnimatedLogo(Transform parent)
		{
			GameObject logo = Child(parent, "Logo", 0, 1);
			GameObject piece = Child(logo.transform, "Piece", 0, 0);
			Renderer(piece, "LogoPiece");
			Add<Quad>(piece);
			BasicAnimation animation = Add<BasicAnimation>(piece);
			// A single 1 by 1 frame: the logo piece's animation has just one frame.
			animation.frameWidth = animation.frameHeight = 1;
			animation.numFrames = 1;
			return logo.transform;
		}

		static WinBorder NewBorder(Transform parent)
		{
			GameObject borderObject = Child(parent, "Border", 0, 0);
			WinBorder border = Add<WinBorder>(borderObject);
			// Edge0 to Edge3 become top, bottom, left and right; Edge4 to Edge7 become the
			// corners, top left to bottom right.
			Quad[] quads = new Quad[8];
			for(int i = 0; i < 8; i++)
				quads[i] = Shape<Quad>(borderObject.transform, "Edge" + i);
			border.top = quads[0]; border.bottom = quads[1]; border.left = quads[2]; border.right = quads[3];
			border.topLeft = quads[4]; border.topRight = quads[5]; border.bottomLeft = quads[6]; border.bottomRight = quads[7];
			return border;
		}

		// ---- Building blocks ----

		/// <summary>
		/// A prefab: outside the scene until instantiated; everything built under it is part of it.
		/// </summary>
		static GameObject Prefab(string name)
		{
			return Engine.NewPrefab(name);
		}

		static T Add<T>(GameObject go) where T : Component
		{
			// AddComponent returns a Component, so the result is cast back to the requested type.
			return (T)go.AddComponent(typeof(T));
		}

		/// <summary>
		/// A child at a local position, on its parent's layer.
		/// </summary>
		static GameObject Child(Transform parent, string name, float x, float y)
		{
			GameObject go = new GameObject(name);
			// The layer comes from the parent at creation. An object moved under another parent
			// later keeps this layer; BuildCreditRoll only changes the roll's position.
			go.layer = parent.gameObject.layer;
			go.transform.parent = parent;
			go.transform.localPosition = new Vector3(x, y, 0);
			// The rotation is reset so every child faces the same way as its parent.
			go.transform.localRotation = Quaternion.identity;
			return go;
		}

		static Material Mat(string name)
		{
			// Each call builds a new Material object, so two calls with the same name give two
			// separate materials.
			Material material = new Material(name);
			material.name = name;
			return material;
		}

		static Renderer Renderer(GameObject go, string material)
		{
			Renderer renderer = Add<MeshRenderer>(go);
			renderer.sharedMaterial = Mat(material);
			return renderer;
		}

		static BoxCollider Box(GameObject go, float width, float height)
		{
			BoxCollider box = Add<BoxCollider>(go);
			// The collider is 0.2 deep, a thin slab in the slide's plane.
			box.size = new Vector3(width, height, 0.2f);
			return box;
		}

		static CursorHoverCallback Callback(GameObject go)
		{
			CursorHoverCallback callback = Add<CursorHoverCallback>(go);
			// Every collider built through Button and the sequence selector hovers as a HUD
			// button. Node prefabs add their callback directly, so they keep its default type.
			callback.CursorType = CursorHoverType.HudButton;
			return callback;
		}

		static TextMesh Text(Transform parent, string name, string text, float x, float y)
		{
			GameObject go = Child(parent, name, x, y);
			TextMesh mesh = Add<TextMesh>(go);
			mesh.text = text;
			return mesh;
		}

		static T Shape<T>(Transform parent, string name) where T : GeometricPrimitive
		{
			GameObject go = Child(parent, name, 0, 0);
			// Each shape's material is named after the shape's own name, such as "Stripes" or
			// "LargeBox".
			Renderer(go, name);
			return Add<T>(go);
		}

		/// <summary>
		/// A clickable labelled button of the given type.
		/// </summary>
		static T Button<T>(Transform parent, string name, string type, string label, float x, float y) where T : HudButton
		{
			TextMesh text = Text(parent, name, label, x, y);
			// The box is 0.4 wide per label character plus 0.4: "NEXT" gives 4 × 0.4 + 0.4 = 2.0
			// wide and 0.6 tall.
			Box(text.gameObject, 0.4f * label.Length + 0.4f, 0.6f);
			Callback(text.gameObject);
			T button = Add<T>(text.gameObject);
			button.type = type;
			return button;
		}

		// ---- The simulations ----

		static GameObject nodePrefab;

		/// <summary>
		/// A simulation lying in its slide's plane at depth z; the working one (selectable nodes)
		/// also has the floaters' attractor and tooltip and the mutate control.
		/// </summary>
		static Simulation NewSimulation(Transform parent, string name, float z, bool working)
		{
			GameObject go = Child(parent, name, 0, 0);
			// Replaces the whole local position Child set, keeping x and y at 0 and moving only z.
			go.transform.localPosition = new Vector3(0, 0, z);
			Simulation simulation = Add<Simulation>(go);
			simulation.nodePrefab = nodePrefab;
			simulation.nodesSelectable = working;
			// The target and preview simulations stop here, without the attractor, floater tooltip
			// or mutate control.
			if(!working)
				return simulation;
			simulation.attractor = Add<Attractor>(go);
			simulation.attractor.radius = 7;
			simulation.attractor.strength = 0.05f;
			simulation.attractor.repelRadius = 2;
			simulation.attractor.repelStrength = 0.5f;
			simulation.attractor.topRepelRadius = 1;
			// Each working simulation makes its own FloaterTooltip prefab, with a left and a right
			// tooltip placed 1.5 to either side and one unit up.
			GameObject tooltip = Prefab("FloaterTooltip");
			FloaterTooltip floaterTooltip = Add<FloaterTooltip>(tooltip);
			floaterTooltip.leftTooltip = NewTooltip(tooltip.transform, "Left", -1.5f);
			floaterTooltip.rightTooltip = NewTooltip(tooltip.transform, "Right", 1.5f);
			simulation.floaterTooltipPrefab = tooltip;
			GameObject control = Child(go.transform, "MutateControl", 0, 0);
			Renderer(control, "Mutate");
			// The mutate control sits at the simulation's centre with a 1.2-radius sphere
			// collider, larger than a node's 0.5.
			Add<SphereCollider>(control).radius = 1.2f;
			Add<MutateControl>(control);
			simulation.mutateControl = control;
			return simulation;
		}

		static Tooltip NewTooltip(Transform parent, string name, float x)
		{
			GameObject go = Child(parent, name, x, 1);
			Tooltip tooltip = Add<Tooltip>(go);
			tooltip.title = Text(go.transform, "Title", "", 0, 0);
			tooltip.splices = Text(go.transform, "Splices", "", 0, -0.5f);
			return tooltip;
		}

		/// <summary>
		/// A cell: its body, the icon showing its type (a material per type, named after it), and the
		/// connector drawn to its parent.
		/// </summary>
		static GameObject NewNodePrefab()
		{
			GameObject go = Prefab("Node");
			// Every node instance carries the "Node" tag, and its CursorHoverCallback keeps the
			// component's default cursor type.
			go.tag = "Node";
			Renderer(go, "Cell");
			Add<SphereCollider>(go).radius = 0.5f;
			Add<CursorHoverCallback>(go);
			Add<NodeMap>(go);
			Node node = Add<Node>(go);
			node.normalMaterial = Mat("Cell");
			node.highlightMaterial = Mat("CellHighlight");
			node.hoverMaterial = Mat("CellHover");
			GameObject icon = Child(go.transform, "Icon", 0, 0);
			Renderer(icon, "NORMAL");
			node.icon = Add<NodeIcon>(icon);
			// Five icon materials, in the order NORMAL, SPLIT, GROW, KILL, SPLICE. The icon
			// renderer starts with its own NORMAL material, a different object from materials[0]
			// because Mat makes a new one on each call.
			node.icon.materials = new Material[] {Mat("NORMAL"), Mat("SPLIT"), Mat("GROW"), Mat("KILL"), Mat("SPLICE")};
			// The pulse sits on the icon object, not on the cell body.
			node.pulse = Add<NodePulse>(icon);
			GameObject connector = Child(go.transform, "Connector", 0, 0);
			Renderer(connector, "Connector");
			Add<Quad>(connector);
			// Each node's connector is a quad child at the node's centre with its own Connector
			// material.
			node.connector = Add<NodeConnector>(connector);
			return go;
		}
	}
}
