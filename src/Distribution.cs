/// <summary>
/// The platform a build ships on; PlatformManager.Initialize starts stats only for Steam.
/// </summary>
[System.Serializable]
public enum Distribution
{
	Steam
}
