using UnityEngine;
using System.Collections;

/// <summary>
/// The level-complete screen under the simulation slide. Its Next, Restart and Exit buttons are
/// handed to the HUD that showed it.
/// </summary>
[System.Serializable]
public class WinSlide : MonoBehaviour
{
	public TextMesh title;
	public TextMesh splices;
	public GameObject angelic;

	private Hud _hud;

	public virtual IEnumerator Init(Level level, Simulation simulation, Hud hud)
	{
		_hud = hud;
		title.text = string.Format("STRAND {0}0{1} COMPLETE", level.sequenceId % 7 + 1, simulation.currentSequenceId % 7 + 1);
		splices.text = string.Format("{0} of {1} splices used", simulation.spliceCount, level.par + level.perfectOverride);
		angelic.SetActiveRecursively(level.GetAngelicCompletion());
		yield break;
	}

	public virtual void ButtonClicked(HudButton button)
	{
		if(_hud)
			_hud.ButtonClicked(button);
	}
}
