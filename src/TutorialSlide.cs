using UnityEngine;

/// <summary>
/// Shows a level's tutorial before the level; its "NextSlide" button starts the level.
/// </summary>
[System.Serializable]
public class TutorialSlide : Slide
{
	public TextMesh header;
	public TextMesh text;
	public TutorialHudButton nextButton;

	public virtual void Init(Level level)
	{
		Tutorial tutorial = level.tutorial.GetComponent<Tutorial>();
		header.text = tutorial.header;
		text.text = tutorial.text;
		nextButton.level = level;
	}
}
