/*
 * Runs the game as a console loop. Start builds scene 0. Play turns each typed line into axis
 * values, key presses and a frame count. Screen prints the HUD, visible screens, positions and the
 * sounds started since the last printout. Main plays one empty line first, so every script's Start
 * has run before the first printout. It stops when input ends or a script asks to quit. The tests
 * drive the game through Start and Play as well.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Assets;
using TMPro;
using UnityEngine;

/// <summary>
/// The start: plays the loader's part. Each typed line holds axes (Name=value) for the line,
/// presses keys (F1, Escape) for its first frame, and runs the seconds of game time it names.
/// </summary>
public static class Program
{
	static readonly string[] axes = { "Horizontal", "Thrust", "Brake", "Buy" };

	public static void Main()
	{
		// Numbers in Screen print with a dot as decimal separator, whatever the machine's culture.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Start();
		Play("");
		Console.WriteLine(Screen());
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			Play(line);
			Console.WriteLine(Screen());
		}
	}

	/// <summary>
	/// Registers and builds scene 0; its scripts start with the first frame.
	/// </summary>
	public static void Start()
	{
		Engine.RegisterScene(0, GameScene.Build);
		Engine.LoadScene(0);
	}

	public static void Play(string line)
	{
		var keys = new List<KeyCode>();
		var frames = 0;
		// Only these four axes are reset on each line, so any of them not named on a line reads 0
		// during its frames.
		foreach (var axis in axes)
		{
			Input.SetAxis(axis, 0f);
		}

		foreach (var word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
		{
			var parts = word.Split('=');
			// Name=value sets an axis. A word with '=' whose value does not parse matches none of
			// the checks below and is reported.
			if (parts.Length == 2 && float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
			{
				Input.SetAxis(parts[0], value);
			}
			else if (double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
			{
				// At 60 frames per second of game time, 0.5 gives 30 frames and 0.45 gives 27. A
				// later number on the same line replaces an earlier one.
				frames = (int)Math.Round(seconds * 60);
			}
			else if (Enum.TryParse(word, out KeyCode key))
			{
				keys.Add(key);
			}
			else
			{
				Console.Error.WriteLine("not understood: " + word);
			}
		}

		// A line with keys runs at least two frames: the key is down on the first and released on
		// the second, so GetKeyDown fires and then GetKeyUp. With neither keys nor seconds, one
		// frame still runs.
		frames = Math.Max(frames, keys.Count > 0 ? 2 : 1);
		for (int i = 0; i < frames && !Engine.QuitRequested; i++)
		{
			// SetKey must come before RunFrame, because Input.NextFrame copies the held keys at
			// the start of each frame.
			keys.ForEach(key => Input.SetKey(key, i == 0));
			Engine.RunFrame();
		}
	}

	public static string Screen()
	{
		var screens = new List<GameObject>() { GameScene.LoadingScreen, GameScene.HelpScreen, GameScene.WonScreen, GameScene.LostScreen };
		var right = GameScene.Ship.transform.right;
		// Degrees counterclockwise from +x, shifted into 0 to 360: a right vector of (0, -1) gives
		// -90 + 360 = 270.
		var heading = (Math.Atan2(right.y, right.x) * 180 / Math.PI + 360) % 360;
		var screen = new StringBuilder();
		screen.AppendLine($"fuel {GameScene.Fuel.value:0.00}  coins {GameScene.Coins.text} of {GameScene.Target.text}  detector {GameScene.Distance.text}");
		screen.AppendLine("requirements: " + GameScene.Requirements.text.Replace("\n", "; "));
		screen.AppendLine("log:" + GameScene.Log.text.Replace("\n", "\n  "));
		screen.AppendLine("screens shown: " + string.Join(", ", screens.FindAll(s => s.activeSelf).ConvertAll(s => s.name)));
		screen.AppendLine($"ship {Position(GameScene.Ship.transform)} heading {heading:0}  camera {Position(GameScene.Camera.transform)}  background {GameScene.Background.sprite?.name}");
		screen.AppendLine("docks: " + string.Join(", ", Engine.FindAll<Dock>().ConvertAll(
			dock => $"{dock.GetComponent<TextMeshPro>().text} {Position(dock.transform)} sprite {dock.GetComponent<SpriteRenderer>().sprite.name}")));
		screen.AppendLine("cargo pickups: " + string.Join(", ", Engine.FindAll<CargoPickup>().ConvertAll(pickup => Position(pickup.transform))));
		screen.Append("sounds: " + string.Join(", ", AudioSource.played));
		// Emptied so that the next printout lists only sounds started after this one.
		AudioSource.played.Clear();
		return screen.ToString();
	}

	static string Position(Transform transform)
	{
		return string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0})", transform.position.x, transform.position.y);
	}
}
