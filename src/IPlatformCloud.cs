/// <summary>
/// A platform's save store, added by script name as a component (CloudManager).
/// </summary>
public interface IPlatformCloud
{
	bool LoadFile();
	bool LoadFile(string fileName);
	bool SaveFile();
	bool SaveFile(string fileName);
	void SetInt(string key, int val);
	int GetInt(string key);
	void SetString(string key, string val);
	string GetString(string key);
	bool HasKey(string key);
	void DeleteAll();
}
