using System;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// The start: `Player [--editor] [--build NAME]`. Builds the scene, then reads device commands
	/// from standard input, one a line, until the input ends or the game quits.
	/// </summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			bool editor = Array.IndexOf(args, "--editor") >= 0;
			int build = Array.IndexOf(args, "--build");
			BuildType buildType = build >= 0 ? (BuildType)Enum.Parse(typeof(BuildType), args[build + 1]) : BuildType.src;
			string prefs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "helix-puzzle");
			Directory.CreateDirectory(prefs);
			// A demo is a product of its own: its progress never holds the epilogue's.
			PlayerPrefs.path = Path.Combine(prefs, buildType == BuildType.Demo ? "demo-playerprefs.txt" : "playerprefs.txt");
			Start(DataPath, editor, buildType);
			string line;
			while(!Engine.quit && (line = Console.ReadLine()) != null)
				Engine.Execute(line);
		}

		/// <summary>
		/// The folder holding Resources/Sequences: the source folder of the game's scripts.
		/// </summary>
		public static string DataPath
		{
			get
			{
				foreach(AssemblyMetadataAttribute a in typeof(Program).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>())
					if(a.Key == "DataPath")
						return a.Value;
				return null;
			}
		}

		/// <summary>
		/// A fresh engine with the game's scene loaded; the first frame has not run yet.
		/// </summary>
		public static void Start(string dataPath, bool editor, BuildType buildType)
		{
			Engine.Reset();
			Engine.isEditor = editor;
			Engine.dataPath = dataPath;
			Engine.buttons = InputSettings.Buttons();
			Scene.Build(editor, buildType);
		}
	}
}
