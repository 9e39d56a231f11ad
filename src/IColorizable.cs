/// <summary>
/// Objects that react to a new Palette; Manager.Register and Unregister take them.
/// </summary>
public interface IColorizable
{
	void OnPaletteChanged(Palette palette);
}
