/*
 * Builds scene 0 in code. One "Game" object carries the managers. The ship carries its collider,
 * cargo hold, movement and fuel scripts. Separate objects hold the camera, audio, background, HUD
 * texts and end screens. Dock and cargo pickup objects are made as templates, which the engine
 * keeps out of the scene and only copies. Set then fills every serialized reference and setting by
 * reflection, wiring the scripts to each other and to the HUD. The static fields keep the parts
 * that Program's printout and the tests read after the build.
 */
using System.Collections.Generic;
using System.Reflection;
using Assets;
using Assets.Managers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene 0 built in code: its objects, their scripts, and every field that the engine's loader
/// would set from the scene. Art and sounds are blank placeholders with names.
/// </summary>
public static class GameScene
{
	/// <summary>
	/// Reassigned on every Build, so after a scene reload these point at the new scene's objects.
	/// </summary>
	public static GameObject Ship;
	public static GameObject Camera;
	public static GameObject LoadingScreen;
	public static GameObject HelpScreen;
	public static GameObject WonScreen;
	public static GameObject LostScreen;
	public static SpriteRenderer Background;
	public static Slider Fuel;
	public static TextMeshProUGUI Coins;
	public static TextMeshProUGUI Target;
	public static TextMeshProUGUI Log;
	public static TextMeshProUGUI Distance;
	public static TextMeshProUGUI Requirements;
	public static AudioSource Thruster;

	/// <summary>
	/// Engine.Build calls this while Awake is held back, so every Set below lands before any
	/// script's Awake or Start. The order of the Set calls therefore does not matter to those
	/// messages.
	/// </summary>
	public static void Build()
	{
		var game = new GameObject("Game");
		var gameplay = game.AddComponent<GameplayManager>();
		var ui = game.AddComponent<UiManager>();
		var input = game.AddComponent<InputManager>();
		var world = game.AddComponent<WorldGenerator>();
		var log = game.AddComponent<CaptainLog>();
		var limiter = game.AddComponent<SpaceLimiter>();
		var dropper = game.AddComponent<CargoDropper>();
		var detector = game.AddComponent<CargoDetector>();
		var help = game.AddComponent<HelpScreenController>();

		Ship = new GameObject("Ship");
		var shipCollider = Ship.AddComponent<CircleCollider2D>();
		shipCollider.radius = 1f;
		var cargoHold = Ship.AddComponent<PlayerCargoHold>();
		var movement = Ship.AddComponent<PlayerMovement>();
		var fuel = Ship.AddComponent<PlayerFuel>();

		Camera = new GameObject("Camera");
		// z of -10 places the camera in front of the z 0 plane that the ship, docks and pickups
		// lie on.
		Camera.transform.position = new Vector3(0f, 0f, -10f);
		var follow = Camera.AddComponent<FollowGameObject>();

		var sound = new GameObject("Audio");
		var audio = sound.AddComponent<AudioController>();
		// This source has no clip and goes to the AudioController as its one-shot source.
		// Thruster, the second source, holds the thruster clip that its Play reports.
		var source = sound.AddComponent<AudioSource>();
		Thruster = sound.AddComponent<AudioSource>();
		Thruster.clip = new AudioClip() { name = "thruster" };

		Background = new GameObject("Background").AddComponent<SpriteRenderer>();
		Fuel = new GameObject("Fuel").AddComponent<Slider>();
		// Starts full. The tests read the slider as fuel divided by 100: 80 fuel plus a 10-fuel
		// purchase shows 0.9.
		Fuel.value = 1f;
		Coins = Text("Coins");
		Target = Text("Target");
		Log = Text("Log");
		Distance = Text("Distance");
		Requirements = Text("Requirements");
		// All four screens start hidden. Program.Screen lists only the active ones.
		WonScreen = Screen("Won");
		LostScreen = Screen("Lost");
		LoadingScreen = Screen("Loading");
		HelpScreen = Screen("Help");

		// The true argument makes a template. It gets no messages and FindAll skips it, so the
		// docks found later are only copies made from it.
		var dockTemplate = new GameObject("Dock", true);
		var dock = dockTemplate.AddComponent<Dock>();
		// Radius 2 plus the ship's 1 means the ship touches a dock once their centres are 3 units
		// apart or closer.
		dockTemplate.AddComponent<CircleCollider2D>().radius = 2f;
		// The template's own renderer and label are passed, so each copy, whose references
		// Instantiate remaps, points at its own renderer and label rather than the template's.
		Set(dock, "DockSpriteRenderer", dockTemplate.AddComponent<SpriteRenderer>(), "NameValue", dockTemplate.AddComponent<TextMeshPro>(),
			"logsOnMissingCargo", Lines("Cargo is missing from the hold."));

		var pickupTemplate = new GameObject("Cargo pickup", true);
		var pickup = pickupTemplate.AddComponent<CargoPickup>();
		var pickupCollider = pickupTemplate.AddComponent<CircleCollider2D>();
		// Radius 1 plus the ship's 1: the ship overlaps a pickup within 2 units.
		pickupCollider.radius = 1f;
		Set(pickup, "cargoCollider", pickupCollider);

		// The tests expect #NAME to read as the cargo's label, e.g. "Ore is back in the hold."
		Set(cargoHold, "log", log, "cargoDropper", dropper, "logsOnLoad", Lines("Loaded #NAME."),
			"logsOnFind", Lines("Lost cargo found. Holding position to bring it in."), "logsOnPickup", Lines("#NAME is back in the hold."));
		// At turningSpeed 90, one second of full steering turns the ship a quarter turn, which the
		// tests check.
		Set(movement, "inputManager", input, "playerTransform", Ship.transform, "turningSpeed", 90f, "acceleration", 60f, "playerFuel", fuel,
			"log", log, "logOnBraking", Lines("Full stop."), "audioController", audio);
		Set(fuel, "playerCollider", shipCollider, "uiManager", ui, "inputManager", input, "gameplayManager", gameplay, "log", log,
			"logOnNoDock", Lines("No dock here to buy fuel from."), "logOnNoMoney", Lines("Not enough coins for fuel."), "audioController", audio);
		Set(follow, "objectToFollow", Ship.transform);
		// Ids start at 0, and the tests read id -1 as a dock needing nothing, so -1 stays unused
		// here. A delivery adds the reward to the coins, e.g. 50 starting coins plus Food's 150
		// gives 200.
		Set(gameplay, "player", Ship, "uiManager", ui, "inputManager", input, "worldGen", world, "log", log,
			"logsOnDelivery", Lines("Delivered #NAME."), "possibleCargo", new List<Cargo>()
			{
				new Cargo() { id = 0, label = "Ore", reward = 100 },
				new Cargo() { id = 1, label = "Food", reward = 150 },
				new Cargo() { id = 2, label = "Medicine", reward = 200 },
			});
		Set(ui, "fuelSlider", Fuel, "moneyValue", Coins, "moneyTarget", Target, "log", Log, "distanceValue", Distance,
			"requirementsValue", Requirements, "gameplayManager", gameplay, "gameWonScreen", WonScreen, "gameLostScreen", LostScreen,
			"loadingScreen", LoadingScreen);
		// Five names make five docks. Each sprite carries its dock's name, which the tests compare
		// with the dock's label.
		Set(world, "dockData", DockData("Ceres", "Vesta", "Pallas", "Hygiea", "Juno"), "dockPrefab", dock,
			"backgrounds", Sprites("Nebula", "Starfield", "Dust"), "backgroundRenderer", Background);
		Set(log, "uiManager", ui, "randomEntries", Lines("All quiet out here.", "The coffee is cold again.", "Counting stars to pass the time."));
		Set(audio, "pingClip", new AudioClip() { name = "ping" }, "refuelClip", new AudioClip() { name = "refuel" },
			"breakingClip", new AudioClip() { name = "braking" }, "source", source, "thrusterSource", Thruster);
		Set(limiter, "playerTransform", Ship.transform, "gameplayManager", gameplay, "worldGen", world);
		Set(dropper, "cargoHold", cargoHold, "playerCollider", shipCollider, "pickupPrefab", pickup);
		Set(detector, "playerCollider", shipCollider, "uiManager", ui, "audioController", audio);
		Set(help, "helpScreen", HelpScreen);
	}

	/// <summary>
	/// Sets fields by name, whatever their access, as the loader does: name, value, name, value...
	/// </summary>
	public static void Set(object target, params object[] fields)
	{
		// Reads pairs two at a time. An odd count makes fields[i + 1] throw
		// IndexOutOfRangeException.
		for (int i = 0; i < fields.Length; i += 2)
		{
			// Without DeclaredOnly, GetField still skips private fields of base classes. Only
			// fields on the runtime type and inherited public ones are found. A name matching none
			// gives null, and SetValue then throws NullReferenceException.
			var field = target.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			field.SetValue(target, fields[i + 1]);
		}
	}

	static TextMeshProUGUI Text(string name)
	{
		return new GameObject(name).AddComponent<TextMeshProUGUI>();
	}

	static GameObject Screen(string name)
	{
		// Switched off at once. Program and the tests use only its active flag.
		var screen = new GameObject(name);
		screen.SetActive(false);
		return screen;
	}

	static List<string> Lines(params string[] lines)
	{
		return new List<string>(lines);
	}

	static List<Sprite> Sprites(params string[] names)
	{
		// Each sprite is a blank object named after its entry, and only that name shows in
		// Program's printout.
		return new List<string>(names).ConvertAll(name => new Sprite() { name = name });
	}

	static List<DockData> DockData(params string[] names)
	{
		return new List<string>(names).ConvertAll(name => new DockData() { name = name, sprite = new Sprite() { name = name } });
	}
}
