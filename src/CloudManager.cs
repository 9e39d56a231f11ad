/*
 * Forwards file loading, file saving and key-value storage to a platform cloud component whenever
 * the initialized flag is set. While the flag is clear, file calls log a warning and return false,
 * and key-value calls go to PlayerPrefs. Initialize must run first, because only it assigns the
 * backend that the forwarding calls use.
 */
using System;
using UnityEngine;

[Serializable]
public class CloudManager : MonoBehaviour
{
	IPlatformCloud _cloud;
	/// <summary>
	/// Every member below branches on this flag, and Initialize reads it but never assigns it.
	/// </summary>
	bool _isInitialized;
	/// <summary>
	/// Ends in a space so that the specific reason reads as a second sentence after it.
	/// </summary>
	string _stdError = "Cloud support is not initialized. ";
    bool _allowQuitting;
   	float saveOnQuitTimeDelay = 2f;
	
	public virtual bool isInitialized
	{
		get
		{
			return _isInitialized;
		}
	}

	public virtual void Initialize(string scriptName)
	{
		//non-static initializers do not always appreciate
		//when MonoBehaviour components are added, so we wrap
		//add component away from our constructor.
		Debug.Log("Attempting to initialize Cloud support");
		// AddComponent(string) adds a component by type name, and "as" gives null when that
		// component does not implement IPlatformCloud. This needs a scene object named
		// "PlatformManager".
		_cloud = GameObject.Find("PlatformManager").AddComponent(scriptName) as IPlatformCloud;
		// The two warnings tell apart a component that could not be added from a backend that was
		// added but is not flagged as initialized.
		if (_cloud != null)
			if (_isInitialized) Debug.Log(scriptName + " is initialized and ready for use.");
			else Debug.LogWarning("Failed to initialize " + scriptName + ". Stats will remain disabled.");
		else Debug.LogWarning("Failed to add componenet " + scriptName + ". Stats will remain disabled.");
	}

	//LoadFile and SaveFile have overloads so that callers
	//need not supply a file name
	public virtual bool LoadFile()
	{
		// File operations have no local fallback, so callers get false rather than an exception.
		if (_isInitialized)
            return _cloud.LoadFile();
        else
        {
			Debug.LogWarning(_stdError + "Unable to read file.");
            return false;
        }
	}

	public virtual bool LoadFile(string fileName)
	{
		 if (_isInitialized)
            return _cloud.LoadFile(fileName);
        else
        {
			Debug.LogWarning(_stdError + "Unable to read file.");
            return false;
        }	
	}

	public virtual bool SaveFile()
	{
		if (_isInitialized)
			return _cloud.SaveFile();
		else
		{
			Debug.LogWarning(_stdError + "Unable to write file.");
			return false;
		}
	}

	public virtual bool SaveFile(string fileName)
	{		
		if (_isInitialized)
			return _cloud.SaveFile(fileName);
		else
		{
			Debug.LogWarning(_stdError + "Unable to write file.");
			return false;
		}
	}

	public virtual void SetInt(string key, int val)
	{
		// Each read and write picks its store from the flag at call time, so a value written under
		// one setting is looked up in the other store once the flag changes.
		if (_isInitialized)
			_cloud.SetInt(key, val);
		else PlayerPrefs.SetInt(key, val);
	}

	public virtual int GetInt(string key)
	{
		// PlayerPrefs.GetInt returns 0 for a key that does not exist.
		return (_isInitialized) ? _cloud.GetInt(key) : PlayerPrefs.GetInt(key);
	}

	public virtual void SetString(string key, string val)
	{
		if (_isInitialized)
			_cloud.SetString(key, val);
		else PlayerPrefs.SetString(key, val);
	}

	public virtual string GetString(string key)
	{
		return (_isInitialized) ? _cloud.GetString(key) : PlayerPrefs.GetString(key);
	}

	public virtual bool HasKey(string key)
	{
		return (_isInitialized) ? _cloud.HasKey(key) : PlayerPrefs.HasKey(key);
	}

	public virtual void DeleteAll()
	{
		// Clears only the store that the flag currently selects.
		if (_isInitialized)
			_cloud.DeleteAll();
		else PlayerPrefs.DeleteAll();  
	}
}
