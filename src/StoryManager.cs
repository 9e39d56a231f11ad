/*
 * Prints status lines to the terminal display for the intro and for level start and completion.
 */
using UnityEngine;

[System.Serializable]
public class StoryManager : MonoBehaviour {
    public TerminalDisplayController terminal;

    public virtual void DisplayIntro() {
        Say("Waiting for cmd...");
        Say("CLICK LOGO to begin creating life.");
    }

    /// <summary>
    /// Ids are zero-based but shown one-based and padded to 2 and 3 digits: sequenceId 0 with id 4
    /// gives "Sequence.01.005".
    /// </summary>
    public virtual void InitializingLevel(Level level) {
        // Sequence.i.j
        Say(string.Format("Initializing Sequence.{0:00}.{1:000}", level.sequenceId + 1, level.id + 1));
    }

    public virtual void LevelComplete(Level level) {
        Say(string.Format("Sequence.{0:00}.{1:000} Complete", level.sequenceId + 1, level.id + 1));
    }

    public virtual void Say(string text) {
        // Text is dropped, not queued, while the terminal object is inactive.
        if (terminal.gameObject.active) {
            terminal.AddLineOfText(text);
        }
    }
}
