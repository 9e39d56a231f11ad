/// <summary>
/// A serializable Manager subclass that adds no members or behaviour of its own.
/// </summary>
[System.Serializable]
public class TextureManager : Manager
{
}
