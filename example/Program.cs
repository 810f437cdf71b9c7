using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Starts a level (the first argument, default "Level 1") and reads the player's input, one command a
/// line; after each it prints what the screen shows. It ends when a scene other than a level loads.
/// </summary>
class Program {

	static readonly string[] buttons = { "pause", "Resume", "nextlevel", "Restart", "mainmenu", "rateus", "SwitcVehCam" };

	static void Main(string[] args) {
		Host.Start(args.Length > 0 ? args[0] : "Level 1");
		Console.WriteLine(Host.Status());
		string line;
		while (Host.other == null && (line = Console.ReadLine()) != null) {
			var word = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			float seconds;
			if (word.Length == 1 && word[0] == "drive")
				Console.WriteLine(Host.Drive());
			else if (word.Length == 2 && word[0] == "wait" && float.TryParse(word[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
				Host.Wait(seconds);
			else if (word.Length == 2 && word[0] == "key" && word[1] == "Escape") {
				Input.Press(KeyCode.Escape);
				Host.Wait(0.1f);
			}
			else if (word.Length == 2 && word[0] == "click" && buttons.Contains(word[1]))
				typeof(gameplay).GetMethod(word[1]).Invoke(Host.play, null);
			else {
				Console.WriteLine("commands: drive | wait S | key Escape | click " + string.Join("|", buttons));
				continue;
			}
			Console.WriteLine(Host.Status());
		}
	}
}
