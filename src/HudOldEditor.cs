/*
 * Older GUILayout-based editor that builds sequences in one simulation and shows a goal state in a
 * second target simulation. Keys spawn normal, split or grow nodes at a gizmo-marked position or
 * clear commands, and buttons create, save, load, reset, cull and clear sequences and switch both
 * simulations' layouts. Sequences are saved as XML with a start and a solution snapshot under
 * Resources/Sequences, named from a prefix kept in PlatformManager.Cloud; loading puts the start
 * into the editable simulation and the solution into the target. While a save runs the whole panel
 * is disabled.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Xml;
using System.Text.RegularExpressions;
using System.Xml.XPath;


[System.Serializable]
public class HudOldEditor : MonoBehaviour {
	
	public Simulation simulation;
	public Simulation targetSimulation;
	
	private bool _displayCommands;
	private bool _showSequences;
	private int _currentlySelectedSequence = -1;
	
	/// <summary>
	/// Cleared during SaveSequence; OnGUI applies it to GUI.enabled so no control responds
	/// mid-save.
	/// </summary>
	private bool _enabled = true;
	/// <summary>
	/// Name of the last loaded file; the Reset button works only while it is set.
	/// </summary>
	private string _lastFile = null;
	private string _levelFilePrefixTextField = string.Empty;
	private string _levelFilePrefix = string.Empty;
	
	/// <summary>
	/// Splice count read from a loaded file; 0 hides the Par label.
	/// </summary>
	public int currentPar = 0;
	
	public Vector3 spawnPosition;
		
	public virtual void  Start ()
	{
		// Without a stored prefix, NoPrefixSet is used.
		if(PlatformManager.Cloud.HasKey("LevelFilePrefix"))
			_levelFilePrefix = PlatformManager.Cloud.GetString("LevelFilePrefix");
		else
		{
			print("default prefix");
			_levelFilePrefix = "NoPrefixSet";
		}
		
		_levelFilePrefixTextField = _levelFilePrefix;
	}
		
	public virtual void Update()
	{
		Node spawnedNode = null;
		if(Input.GetKeyDown("n"))
			spawnedNode = simulation.SpawnAddNode(NodeType.NORMAL);
		
		if(Input.GetKeyDown("s"))
			spawnedNode = simulation.SpawnAddNode(NodeType.SPLIT);
		
		if(Input.GetKeyDown("g"))
			spawnedNode = simulation.SpawnAddNode(NodeType.GROW);
		
		if(Input.GetKeyDown("c"))
			simulation.ClearCommands();
		
		// A spawned node is moved to the spawn position and turned 180 degrees about the up axis.
		if(spawnedNode)
		{
			spawnedNode.transform.position = spawnPosition;
			spawnedNode.transform.Rotate(Vector3.up, 180f);
		}
		
			
		
	}
	
	public virtual void OnDrawGizmos()
	{
		Gizmos.color = Color.magenta;
		// Marks the spawn position in the scene view with a sphere of radius 2.
		Gizmos.DrawWireSphere(spawnPosition, 2);
	}
	
	public virtual void OnGUI()
	{
		if( !simulation )
			return;
		GUI.enabled = _enabled;
		GUILayout.BeginHorizontal();
		
		GUILayout.BeginVertical();
		GUILayout.BeginHorizontal();
		// The id is zero-padded to two digits, e.g. 7 shows as 07.
		GUILayout.Label("Sequence " + string.Format("{0:00}", simulation.currentSequenceId));
		GUILayout.Label("Splices: " + simulation.spliceCount);
		if(currentPar != 0)
			GUILayout.Label("Par: " + currentPar);
		GUILayout.EndHorizontal();
		
	
		GUILayout.BeginHorizontal();
		
		if(GUILayout.Button("New Sequence"))
		{
			simulation.NewSequence();
			targetSimulation.Reset();
			_lastFile = null;
			currentPar = 0;
		}
		
		
		if(GUILayout.Button("Save Sequence"))
			StartCoroutine(SaveSequence());
		
		if(_showSequences)
		{
			// Lists the XML files again on every GUI pass while the list is open.
			string[] sequenceFiles = Directory.GetFiles(Application.dataPath+"/Resources/Sequences/","*.xml");
			for(int i = 0; i < sequenceFiles.Length; i++)
				sequenceFiles[i] = Regex.Replace(sequenceFiles[i], @"^.*/(.*).xml$", "$1");
				
			GUILayout.BeginVertical();
			_currentlySelectedSequence = GUILayout.SelectionGrid(_currentlySelectedSequence, sequenceFiles, 3);
		
			// SelectionGrid returns -1 until a cell is clicked; the extension is added back before
			// loading, and the selection is reset so the grid opens empty next time.
			if(_currentlySelectedSequence >= 0)
			{
				_lastFile = sequenceFiles[_currentlySelectedSequence]+".xml";
				LoadSequence(_lastFile);
				_showSequences = false;
				_currentlySelectedSequence = -1;
			}
			
			if(GUILayout.Button("Cancel"))
			{
				_showSequences = false;
				_currentlySelectedSequence = -1;
			}		
			GUILayout.EndVertical();
		
		}
		else if(GUILayout.Button("Load Sequence"))
			_showSequences = true;
		
		// Reset reloads the last loaded file and is disabled until one exists.
		GUI.enabled = (_enabled && _lastFile != null);
		if(GUILayout.Button("Reset"))
			LoadSequence(_lastFile);
		GUI.enabled = _enabled;
		
		if(GUILayout.Button("Cull"))
			simulation.ClearCommandsAbove(simulation.currentStep);	
		
		if(GUILayout.Button("Clear"))
			simulation.ClearCommands();
		
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		_levelFilePrefixTextField = GUILayout.TextField(_levelFilePrefixTextField);
		if(GUILayout.Button("Set File Prefix"))
		{
			// The typed prefix takes effect, and is stored, only when this button is pressed.
			_levelFilePrefix = _levelFilePrefixTextField;
			PlatformManager.Cloud.SetString("LevelFilePrefix",_levelFilePrefix);
		}		
		GUILayout.Space(100);
		if(GUILayout.Button("Radial"))
		{
			// BroadcastMessage sends SetLayout to components throughout each simulation's
			// hierarchy.
			simulation.BroadcastMessage("SetLayout",NodeLayout.RADIAL);
			targetSimulation.BroadcastMessage("SetLayout",NodeLayout.RADIAL);
		}
		if(GUILayout.Button("Linear"))
		{
			simulation.BroadcastMessage("SetLayout",NodeLayout.LINEAR);
			targetSimulation.BroadcastMessage("SetLayout",NodeLayout.LINEAR);
		}
		
		GUILayout.EndHorizontal();
		
		GUILayout.EndVertical();
		
		GUILayout.BeginVertical();
		
		_displayCommands = GUILayout.Toggle(_displayCommands, "Display Commands");
		
		if(_displayCommands)
		{
			GUILayout.BeginHorizontal();
			
			for(int i = 0; i < simulation.commandSets.Count; i++)
			{
				CommandSet cs = simulation.commandSets[i];
				
				// One column per command set; the set at the current step is drawn in cyan.
				if(i == simulation.currentStep)
					GUI.color = Color.cyan;
				else
					GUI.color = Color.white;
				
				GUILayout.BeginVertical();
				
				
				foreach(Command cmd in cs.commands)
					GUILayout.Label(cmd.ToString());
				
				GUILayout.EndVertical();
			}			
			GUILayout.EndHorizontal();
			// Restores the tint so later controls are not drawn cyan.
			GUI.color = Color.white;
		}
		GUILayout.EndVertical();
		
		GUILayout.EndHorizontal();
	}
		
	public virtual IEnumerator SaveSequence()
	{
		_enabled = false;
		
		XmlDocument document = new XmlDocument();
		document.LoadXml("<simulation id=\""+simulation.currentSequenceId+"\" splices=\""+simulation.spliceCount+"\"/>");		
		XmlElement start = document.CreateElement("start");
		XmlElement solution = document.CreateElement("solution");
		
		simulation.StepToStart();
		// Waits a second after each step change before reading the state.
		yield return new WaitForSeconds(1);
		
		simulation.GetXml(start, document);
		
		simulation.StepToEnd();
		yield return new WaitForSeconds(1);
		
		simulation.GetXml(solution, document);
		
		document.DocumentElement.AppendChild(start);
		document.DocumentElement.AppendChild(solution);
		
		// Saves as prefix_sequence_NN.xml, e.g. prefix NoPrefixSet and id 7 give
		// NoPrefixSet_sequence_07.xml; the save target comes from prefix and id, not from
		// _lastFile.
		document.Save(Application.dataPath+"/Resources/Sequences/"+_levelFilePrefix+"_sequence_"+string.Format("{0:00}",simulation.currentSequenceId)+".xml");
		_enabled = true;
		
	}
	
	public virtual void LoadSequence(string file)
	{
		XmlDocument document = new XmlDocument();
		document.Load(Application.dataPath+"/Resources/Sequences/"+file);
		
		int sequenceId = int.Parse(document.DocumentElement.GetAttribute("id"));
		// The splices attribute written at save becomes the par for the loaded sequence.
		currentPar = int.Parse(document.DocumentElement.GetAttribute("splices"));
		
		// The start snapshot goes to the editable simulation and the solution to the target.
		simulation.LoadSequence(sequenceId, document.DocumentElement.SelectSingleNode("start"));
		targetSimulation.LoadSequence(sequenceId, document.DocumentElement.SelectSingleNode("solution"));
	}
}
