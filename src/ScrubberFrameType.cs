/// <summary>
/// The kinds of history frame on the scrubber; mutation steps are drawn as MUTATE.
/// </summary>
public enum ScrubberFrameType
{
	INITIAL,
	SPLICE,
	OVERSPLICE,
	MUTATE
}
