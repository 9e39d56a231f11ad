/*
 * A Completable level that reads its puzzle data from XML, either a TextAsset or a file path, and
 * tracks its best splice count in the cloud store. LoadFromDocument caches the start, solution,
 * command and floater nodes plus par and an optional perfect override, and the getters hand them
 * out. GetAngelicCompletion combines the stored best splices with par and the override.
 */
using UnityEngine;
using System.Xml;
using PlatformServices;

[System.Serializable]
public class Level : Completable
{
	public TextAsset file;

	public int sequenceId;

	public GameObject tutorial;
	
	public bool allowFloaters;

	public bool empty;

	int _par;

	XmlNode _start;

	XmlNode _solution;

	XmlNode _commands;

	int _splices;

	int _perfectOverride;

	string _notes = string.Empty;

	XmlNode _floaters;
	
	string _spliceKeyFormat;

	string _name;
	
	public Level()
	{
		// Ids are zero-padded: id 12 gives "Level0012Complete".
		_completeKeyFormat = "Level{0:0000}Complete";
		_availableKeyFormat = "Level{0:0000}Available";
		_spliceKeyFormat = "Level{0:0000}BestSplices";
	}

	public virtual void OverrideName(string newName)
	{
		_name = newName;
	}

	public virtual void LoadFromFile(string filePath)
	{
		XmlDocument doc = new XmlDocument();
		// With no resolver, external references in the XML are not fetched.
		doc.XmlResolver = null;
		doc.Load(filePath);

		LoadFromDocument(doc);
	}

	public virtual void Load()
	{
		if(file)
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.LoadXml(file.text);

			LoadFromDocument(doc);
		}
		else
		{
			// Without a file the level is flagged empty, and CompleteLevel in LevelManager then
			// skips unlocking it.
			empty = true;
			Debug.LogWarning("File does not exist");
		}
	}

	void LoadFromDocument(XmlDocument document)
	{
		// A missing "splices" attribute yields an empty string, which int.Parse rejects with an
		// exception.
		_par = int.Parse(document.DocumentElement.GetAttribute("splices"));
		_perfectOverride = string.IsNullOrEmpty(document.DocumentElement.GetAttribute("perfect_override")) ? 0 : int.Parse(document.DocumentElement.GetAttribute("perfect_override"));
		_start = document.DocumentElement.SelectSingleNode("start");
		_solution = document.DocumentElement.SelectSingleNode("solution");
		_commands = document.DocumentElement.SelectSingleNode("commandSets");
		_floaters = document.DocumentElement.SelectSingleNode("floaters");
		// The match is exact and case-sensitive; any other value disables floaters.
		allowFloaters = document.DocumentElement.GetAttribute("allow_floaters") == "True";

		XmlNode notes = document.DocumentElement.SelectSingleNode("notes");
		if(notes != null && notes.InnerText != string.Empty)
			_notes = notes.InnerText;
	}
	
	public virtual void SetSplices(int value)
	{
		int currentSplices = GetSplices();

		// Saves the first result, when the stored count is 0, or an improvement: with 8 stored, a
		// new 6 is saved and a new 9 is dropped.
		if(currentSplices == 0 || value < currentSplices)
		{
			_splices = value;
			
			PlatformManager.Cloud.SetInt(spliceKey, value);
		}
	}
	
	public virtual int GetSplices()
	{
		_splices = PlatformManager.Cloud.GetInt(spliceKey);
		return _splices;
	}

	#region getters

	public virtual string spliceKey
	{
		get
		{
			return string.Format(_spliceKeyFormat, id);
		}
	}
	
	public virtual int par 
	{
		get 
		{
			return _par;
		}
	}
	
	public virtual int perfectOverride 
	{
		get 
		{
			return _perfectOverride;
		}
	}
	
	public virtual XmlNode start
	{
		get
		{
			return _start;
		}
	}
	
	public virtual XmlNode solution
	{
		get
		{
			return _solution;
		}
	}
	
	public virtual XmlNode commands
	{
		get
		{
			return _commands;
		}
	}

	public virtual XmlNode floaters
	{
		get
		{
			return _floaters;
		}
	}
	
	public virtual string notes
	{
		get
		{
			return _notes;
		}
	}

	public virtual bool hasFloaters
	{
		get
		{
			// False when the node is absent or has no children.
			return _floaters != null ? _floaters.HasChildNodes : false;
		}
	}

	public virtual bool isAngelic
	{
		get
		{
			return _perfectOverride > 0;
		}
	}

	public virtual bool GetAngelicCompletion()
	{
		// first, make sure we've complete the level, otherwise splice count is 0
		int spliceCount = GetSplices();
		bool isAngelic = spliceCount > 0;
		if(spliceCount > 0) {
			// Example: par 5 and override 2 need a best of 6 or fewer splices.
			isAngelic = spliceCount < _perfectOverride + _par;
		}
		return isAngelic;
	}

	public virtual string name
	{
		get
		{
			// An assigned file's asset name takes precedence over OverrideName.
			return file ? file.name : _name;
		}
	}
	#endregion
}
