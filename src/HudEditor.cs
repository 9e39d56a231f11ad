/*
 * Drives the level editor's HUD: buttons spawn nodes of a chosen type, cull or clear commands, and
 * save, copy, load or generate levels for the simulation on the current slide. Saving is a
 * coroutine that, when no filename is set, raises an on-screen prompt drawn by OnGUI and waits
 * frame by frame for it to close. It then steps the simulation to its start and end to capture
 * both states as XML, writes the file and reloads it. A null filename is the shared signal that
 * the next save must ask for a name, so NewLevel and DoneEditing clear it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

[System.Serializable]
public class HudEditor : Hud
{	
	public TextMesh spliceCountText;
	public TextMesh filenameText;
	
	public GameObject trashBin;
	public Camera hudCamera;
	
	public GameObject buttonsParent;
	
	string spliceCountFormat;
	
	string currentFilename;
	bool waitingForFilename;
	bool saveCanceled;
	
	/// <summary>
	/// Builds the save path from the level directory, e.g. filename level3 gives the directory
	/// followed by /level3.xml; Reload reads from the same path.
	/// </summary>
	string currentFileFullPath {
		get {
			return String.Format("{0}/{1}.xml", Splice.levelDirectory, currentFilename);
		}	
	}
	
	bool _showOverride;
	bool _showNotes;
	string _notes = string.Empty;
	int _perfectOverRide;
	/// <summary>
	/// Step seen by the last UpdateHud; Activate resets it to -1 so the comparison there starts
	/// fresh.
	/// </summary>
	int _lastStep = -1;
	bool _noCommandSetFlag;
	
	bool changeFlag;
	
	public override void Awake()
	{
		// Keeps the label's authored text as the format string before UpdateHud overwrites it.
		spliceCountFormat = spliceCountText.text;
		selectivelyActivateScrubberButtons = true;
		
		base.Awake();
	}
	
	public override void Update()
	{
		if( Input.GetButtonDown("ToNextLevel") )
		{
			StartCoroutine(GenerateSequence());
		}		
	}
	
	public override void OnGUI ()
	{
		
		if(waitingForFilename)
		{
			// The text field needs a non-null string, and SaveSequence only raises this prompt
			// when the name is null.
			if(currentFilename == null)
				currentFilename = string.Empty;
			
			currentFilename = GUI.TextField(new Rect(90, 77, 160, 25), currentFilename);
			if(GUI.Button(new Rect(260, 77, 50, 25), "Save"))
				waitingForFilename = false;
			if(GUI.Button(new Rect(320, 77, 50, 25), "Cancel"))
			{
				waitingForFilename = false;
				// Tells the waiting SaveSequence to abort instead of writing the file.
				saveCanceled = true;
			}
			
		}
		
		Level level = Splice.Slides.simulationSlide.GetCurrentLevel();
		// Writes straight onto the current level, so the choice is saved through the
		// allow_floaters attribute.
		level.allowFloaters = GUI.Toggle(new Rect(15, 150, 150,25), level.allowFloaters, "Allow Floaters");
		
		if(_showNotes)
			_notes = GUI.TextArea(new Rect(90,77, 300, 200),_notes, 200);

		if(_showOverride)
		{
			string tempTextbox = GUI.TextField(new Rect(100, 100, 200, 20),_perfectOverRide.ToString());
			// An emptied field becomes 0 rather than being parsed.
			_perfectOverRide = (tempTextbox != string.Empty) ? int.Parse(tempTextbox) : 0;
		}
	}
	
	public override IEnumerator UpdateHud()
	{
		if(simulation)
		{
			spliceCountText.text = string.Format(spliceCountFormat, simulation.totalSpliceCount);
			// The (!) prefix marks a level loaded without command sets; a trailing * marks edits
			// made since the last save.
			filenameText.text = (_noCommandSetFlag?"(!) ":string.Empty)+currentFilename+(changeFlag?"*":string.Empty); 
			
			// Editing buttons are shown only at step 0, and are toggled only when the step changes
			// rather than on every update.
			if(_lastStep != simulation.currentStep)
			{
				_lastStep = simulation.currentStep;
				if(_lastStep == 0)
					buttonsParent.SetActiveRecursively(true);
				else
					buttonsParent.SetActiveRecursively(false);			
			}
		
		}
				
		// This method has no yield, so its body runs when called; the base HUD update is started
		// as its own coroutine and the caller gets an empty enumerator.
		StartCoroutine(base.UpdateHud());
		return new ArrayList().GetEnumerator();
	}
	
	public override bool Validate (Node node)
	{
		Ray mouseRay = hudCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit hitInfo;
		// A node released while the pointer is over the trash bin within 100 units is rejected.
		if(trashBin.collider.Raycast(mouseRay, out hitInfo, 100f))
			return false;
		
		return true;
	}
	
	public override void Activate ()
	{
		Level level = Splice.Slides.simulationSlide.GetCurrentLevel();
		_notes = level.notes;
		_perfectOverRide = level.perfectOverride;
		if(currentFilename == null)
			currentFilename = level.name;
		_lastStep = -1;
		
		// Loads the level's command sets into the simulation, or flags the level when it has none.
		CheckCommandSets(level);
		
		base.Activate ();
	}
	
	private void CheckCommandSets(Level level)
	{
		// A null level leaves the flag unchanged.
		if(level != null)
			if(level.commands == null)
				_noCommandSetFlag = true;
			else
			{
				_noCommandSetFlag = false;
				simulation.LoadCommands(level.commands);
			}
	}
	
	public override IEnumerator SaveSequence()
	{
		if(!simulation)
			yield break;
		
		Level level = Splice.Slides.simulationSlide.GetCurrentLevel();
		
		if(currentFilename == null)
		{
			// OnGUI shows the name prompt while this is set; the loop waits one frame at a time
			// until Save or Cancel clears it.
			waitingForFilename = true;
			while(waitingForFilename)
				yield return null;
			
			if(currentFilename == null || saveCanceled)
			{
				// Reset here so the next save is not aborted too.
				saveCanceled = false;
				yield break;
			}
		}
			
		
		XmlDocument document = new XmlDocument();
		document.LoadXml("<simulation id=\""+simulation.currentSequenceId+"\" splices=\""+simulation.totalSpliceCount+
			"\" perfect_override=\""+_perfectOverRide+"\" allow_floaters=\""+level.allowFloaters+"\" />");		
		
		XmlElement start = document.CreateElement("start");
		XmlElement solution = document.CreateElement("solution");
		XmlElement commands = document.CreateElement("commandSets");
		XmlElement floaters = document.CreateElement("floaters");
		XmlElement notes = document.CreateElement("notes");
		notes.InnerText = _notes;
		
		// Each step change gets a frame before capture; start state and floaters are read at the
		// start, solution and command sets at the end.
		simulation.StepToStart();
		yield return null;
		
		simulation.GetXml(start, document);
		simulation.GetFloaterXml(floaters, document);
		
		simulation.StepToEnd();
		yield return null;
		
		simulation.GetXml(solution, document);
		simulation.GetCommandXml(commands, document);
		
		document.DocumentElement.AppendChild(start);
		document.DocumentElement.AppendChild(solution);
		document.DocumentElement.AppendChild(floaters);
		document.DocumentElement.AppendChild(commands);
		document.DocumentElement.AppendChild(notes);
		document.Save(currentFileFullPath);
		
		changeFlag = false;
		// Reading the written file back puts the editor in the saved state, including the
		// command-set flag and notes.
		Reload();
	}
	
	public override void Reload()
	{
		Level level = new Level();
		level.OverrideName(currentFilename);
		level.LoadFromFile(currentFileFullPath);
		CheckCommandSets(level);
		_notes = level.notes;
		Splice.Slides.simulationSlide.LoadLevel(level, true);
	}
	
	public override void SetFilename (string filename)
	{
		currentFilename = filename;
	}
	
	public override void DoneEditing()
	{
		currentFilename = null;
	}

	public override void NewLevel()
	{
		Splice.Slides.simulationSlide.NewSequence();
		currentFilename = null;
		_noCommandSetFlag = false;
	}
	
	public override void ButtonClicked (HudButton button)
	{
		if(!simulation)
			return;
		
		// SPLICE serves as the value meaning no node is to be created; only the four node-type
		// buttons change it.
		NodeType nodeType = NodeType.SPLICE;

		switch(button.type)
		{
		case "MakeNormal":
			// Changing a node type clears all commands and marks the level unsaved.
			changeFlag = true;
			simulation.ClearCommands();
			nodeType = NodeType.NORMAL;
			break;
		case "MakeGrow":
			changeFlag = true;
			simulation.ClearCommands();
			nodeType = NodeType.GROW;
			break;
		case "MakeSplit":
			changeFlag = true;
			simulation.ClearCommands();
			nodeType = NodeType.SPLIT;
			break;
		case "MakeKill":
			changeFlag = true;
			simulation.ClearCommands();
			nodeType = NodeType.KILL;
			break;
		case "Done":
			Splice.Mode.SetMode(GameMode.PLAYER );
			simulation.StepToStart();
			break;
		case "NewLevel":
			NewLevel();
			break;			
		case "SaveLevelCopy":
			// StartCoroutine runs SaveSequence up to its first yield at once, so it sees the null
			// name and opens the prompt; restoring the name afterwards pre-fills the prompt with
			// the current name.
			string filenameStore = currentFilename;
			currentFilename = null;
			StartCoroutine(SaveSequence());
			currentFilename = filenameStore;
			break;		
		case "LoadLevel":
			Splice.ShowFileBrowser(gameObject);
			break;			
		case "SaveLevel":
			StartCoroutine(SaveSequence());
			break;
		case "MakeFirst":
			changeFlag = true;
			simulation.ClearCommands();
			break;
		case "Cull":
			changeFlag = true;
			// Drops the commands beyond the step currently shown.
			simulation.ClearCommandsAbove(simulation.currentStep);
			break;
		case "Notes":
			_showNotes = !_showNotes;
			break;
		case "OverridePerfect":
			_showOverride = !_showOverride;
			break;
		case "Generate":
			StartCoroutine(GenerateSequence());
			break;
		}
		
		if(nodeType != NodeType.SPLICE)
		{
			// Creates a node of the chosen type and sends it a mouse press as if the user had
			// clicked it.
			Node spliceNode = simulation.GetNewNode( nodeType );
			spliceNode.OnMouseDown();
		}
		
		return;
	}
	
	public override IEnumerator GenerateSequence()
	{
		// Places a new normal node, then splices it into a randomly chosen existing splice node.
		Node normalNode = simulation.GetNewNode(NodeType.NORMAL);
		normalNode.OnMouseDown();
		
		List<Node> spliceNodeList = new List<Node>();
		foreach(Transform spliceNode in simulation.transform.Find("Nodes"))
		{
			Node nodeScript = (Node)spliceNode.GetComponent(typeof(Node));
			// Only children of the simulation's Nodes object whose Node component has type SPLICE
			// are candidates.
			if(nodeScript && nodeScript.nodeType == NodeType.SPLICE)
				spliceNodeList.Add(nodeScript);
		}
		
		yield return null;
		
		// The integer overload excludes the maximum, so with 4 candidates the index is 0 to 3.
		int theChosenOne = UnityEngine.Random.Range(0, spliceNodeList.Count);
		simulation.SpliceFastComplete (normalNode, spliceNodeList[theChosenOne]);
		print(theChosenOne);
		
		yield break;
	}
}
