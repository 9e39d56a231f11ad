/*
 * Builds the table from each button name to the keys that press it; Program.Start puts a fresh
 * copy into Engine.buttons on every start.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// The input settings: each button name the scripts ask for, and the keys that press it.
	/// </summary>
	public static class InputSettings
	{
		/// <summary>
		/// Each call builds a new dictionary, so a change to one copy never reaches the table of a
		/// later start.
		/// </summary>
		public static Dictionary<string, KeyCode[]> Buttons()
		{
			Dictionary<string, KeyCode[]> buttons = new Dictionary<string, KeyCode[]>();
			// The indexer replaces an entry whose name is already there instead of throwing, so a
			// repeated name keeps only its last keys.
			buttons["Quit"] = new KeyCode[] {KeyCode.Escape};
			buttons["ToNextLevel"] = new KeyCode[] {KeyCode.Return};
			buttons["Restart"] = new KeyCode[] {KeyCode.R};
			buttons["StepForward"] = new KeyCode[] {KeyCode.RightArrow};
			buttons["StepBackward"] = new KeyCode[] {KeyCode.LeftArrow};
			buttons["StepToStart"] = new KeyCode[] {KeyCode.Home};
			buttons["StepToEnd"] = new KeyCode[] {KeyCode.End};
			buttons["Mutate"] = new KeyCode[] {KeyCode.Space};
			buttons["VolumeUp"] = new KeyCode[] {KeyCode.Equals};
			buttons["VolumeDown"] = new KeyCode[] {KeyCode.Minus};
			buttons["Mute"] = new KeyCode[] {KeyCode.M};
			return buttons;
		}
	}
}
