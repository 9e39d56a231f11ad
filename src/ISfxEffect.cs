/// <summary>
/// An effect applied to a sound, returning the Sfx to play afterwards.
/// </summary>
public interface ISfxEffect
{
	Sfx ApplyEffect(Sfx sfx);
}
