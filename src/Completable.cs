/*
 * Keeps a complete flag and an available flag in step with the cloud store, under keys formatted
 * from id. Getters reload from the store, where 1 means true and any other value false, and
 * setters write 1 or 0.
 */
using UnityEngine;
using PlatformServices;

[System.Serializable]
public class Completable
{
	public int id;
	
	public bool complete;
	
	public bool available;

	/// <summary>
	/// Subclasses replace these formats in their constructors; with the base format, id 5 gives
	/// "5Complete".
	/// </summary>
	protected string _completeKeyFormat;

	protected string _availableKeyFormat;

	public Completable()
	{
		_completeKeyFormat = "{0}Complete";
		_availableKeyFormat = "{0}Available";	
	}

	public virtual bool GetComplete()
	{
		complete = PlatformManager.Cloud.GetInt(completeKey) == 1;
		return complete;
	}

	public virtual bool GetAvailable()
	{
		available = PlatformManager.Cloud.GetInt(availableKey) == 1;
		return available;
	}
	
	public virtual void SetComplete(bool value)
	{
		complete = value; 
		PlatformManager.Cloud.SetInt(completeKey, value ? 1 : 0);
	}
	
	public virtual void SetAvailable(bool value)
	{
		available = value; 
		PlatformManager.Cloud.SetInt(availableKey, value ? 1 : 0);
	}

	#region properties

	public virtual string completeKey
	{
		get
		{
			return string.Format(_completeKeyFormat, id);
		}
	}

	public virtual string availableKey
	{
		get
		{
			return string.Format(_availableKeyFormat, id);
		}
	}

	#endregion
}
