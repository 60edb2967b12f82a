/*
 * Plays the scene that GameScene builds through Program.Start and Program.Play. Results are
 * checked on GameScene's static fields, on scripts found through Engine.FindAll and on private
 * fields read or written by reflection. NewGame loads a fresh scene, runs one frame so every
 * script's Start has run, and clears the sound list. Tests move the ship by setting its transform
 * between Play calls, so contact messages arrive on the next frame. Engine, Input and the sound
 * list are static and shared by every test, so the assembly attribute turns off parallel runs.
 */
using System.Collections.Generic;
using System.Reflection;
using Assets;
using TMPro;
using UnityEngine;
using Xunit;
using static GameScene;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the scene that the start builds, through the start's own input.
public class GameTests
{
	/// <summary>
	/// Gives the first live match. With none, indexing the empty list throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	static T Find<T>()
	{
		return Engine.FindAll<T>()[0];
	}

	/// <summary>
	/// Looks only for non-public instance fields. A public or unknown name gives null, and GetValue
	/// then throws NullReferenceException.
	/// </summary>
	static T Get<T>(object target, string field)
	{
		return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
	}

	static void NewGame()
	{
		Program.Start();
		Program.Play("");
		AudioSource.played.Clear();
	}

	static void MoveShip(Vector3 position)
	{
		Ship.transform.position = position;
	}

	static Dock DockNeedingCargo()
	{
		return Engine.FindAll<Dock>().Find(dock => dock.RequiredCargo.id != -1);
	}

	/// <summary>
	/// Scans x from 10 in steps of 5 with y from 10 to 55. It returns the first spot more than 8
	/// units from every dock, well past the 3-unit ship and dock contact distance. x has no upper
	/// bound, so the scan continues until a spot is found.
	/// </summary>
	static Vector3 FreeSpot()
	{
		for (float x = 10f; ; x += 5f)
		{
			for (float y = 10f; y < 60f; y += 5f)
			{
				var spot = new Vector3(x, y, 0f);
				if (Engine.FindAll<Dock>().TrueForAll(dock => Vector2.Distance(spot, dock.transform.position) > 8f))
				{
					return spot;
				}
			}
		}
	}

	/// <summary>
	/// Moves the ship to a spot with no dock near and makes the drop due. One frame then drops a
	/// single cargo under the ship, since CargoDrop_NeverOverADock shows nothing drops at a dock.
	/// </summary>
	static CargoPickup DropCargo()
	{
		NewGame();
		MoveShip(FreeSpot());
		var dropper = Find<CargoDropper>();
		Set(dropper, "timeUntilDrop", 0f);
		Program.Play("");
		dropper.AddTime(100f);
		return Find<CargoPickup>();
	}

	[Fact]
	public void NewGame_PlacesDocksShipAndCargo()
	{
		NewGame();
		var docks = Engine.FindAll<Dock>();
		var hold = Find<PlayerCargoHold>();
		// One dock per name given in GameScene.
		Assert.Equal(5, docks.Count);
		Assert.Equal(5, new HashSet<string>(docks.ConvertAll(dock => dock.Label)).Count);
		foreach (var dock in docks)
		{
			Assert.Equal(dock.Label, dock.GetComponent<TextMeshPro>().text);
			Assert.Equal(dock.Label, dock.GetComponent<SpriteRenderer>().sprite.name);
			Assert.InRange(dock.transform.position.x, 0f, 75f);
			Assert.InRange(dock.transform.position.y, 0f, 75f);
			// Every pair of docks stays at least 15 units apart inside the 0 to 75 square.
			Assert.True(docks.TrueForAll(other => other == dock || Vector2.Distance(dock.transform.position, other.transform.position) >= 15f));
		}
		// The ship starts exactly on one dock, and that dock needs nothing (id -1).
		var start = docks.Find(dock => Vector2.Distance(dock.transform.position, Ship.transform.position) == 0f);
		Assert.Equal(-1, start.RequiredCargo.id);
		// Three cargo in the hold match the three docks that need one, each by id.
		Assert.Equal(3, hold.Count());
		var needing = docks.FindAll(dock => dock.RequiredCargo.id != -1);
		Assert.Equal(3, needing.Count);
		foreach (var dock in needing)
		{
			Assert.NotNull(hold.FindCargo(dock.RequiredCargo.id));
			Assert.Contains(dock.Label + " needs " + dock.RequiredCargo.label, Requirements.text);
		}
		// One requirement line per dock that needs cargo.
		Assert.Equal(3, Requirements.text.Split('\n').Length);
		// The game starts with 50 coins, a target of 1000 and an empty log.
		Assert.Equal(("50", "1000", ""), (Coins.text, Target.text, Log.text));
		Assert.NotNull(Background.sprite);
		Assert.False(Cursor.visible);
		Assert.False(LoadingScreen.activeSelf);
		Assert.False(Find<InputManager>().InputBlocked);
	}

	[Fact]
	public void Fly_TurnsClockwiseThrustsAlongHeadingAndCoasts()
	{
		NewGame();
		MoveShip(new Vector3(37.5f, 37.5f, 0f));
		// Sixty frames at 90 degrees per second turn the ship 90 degrees clockwise, so right
		// becomes (0, -1).
		Program.Play("Horizontal=1 1");
		Assert.Equal(-1f, Ship.transform.right.y, 3);
		Program.Play("Thrust=1 0.5");
		Assert.True(Ship.transform.position.y < 35f);
		Assert.Equal(37.5f, Ship.transform.position.x, 2);
		Assert.True(Fuel.value < 1f);
		Assert.True(Thruster.isPlaying);
		Assert.Equal(new[] { "thruster" }, AudioSource.played);
		var start = Ship.transform.position.y;
		Program.Play("1");
		var middle = Ship.transform.position.y;
		Program.Play("1");
		Assert.False(Thruster.isPlaying);
		// The second coasting second covers at least 1 unit but at least 0.1 less than the first,
		// so the ship keeps moving while slowing down.
		Assert.InRange(middle - Ship.transform.position.y, 1f, start - middle - 0.1f);
		Assert.Equal(Ship.transform.position.x, Camera.transform.position.x);
		Assert.Equal(Ship.transform.position.y, Camera.transform.position.y);
	}

	[Fact]
	public void Brake_StopsDeadWithLogAndSound()
	{
		NewGame();
		MoveShip(new Vector3(37.5f, 37.5f, 0f));
		Program.Play("Thrust=1 0.5");
		var fuel = Fuel.value;
		Program.Play("Brake=1");
		var stopped = Ship.transform.position;
		Program.Play("1");
		Assert.Equal(stopped.x, Ship.transform.position.x);
		// A brake costs 10 fuel, shown as 0.1 of the slider.
		Assert.Equal(fuel - 0.1f, Fuel.value, 4);
		Assert.EndsWith("Full stop.", Log.text);
		Assert.Contains("braking", AudioSource.played);
	}

	[Fact]
	public void Brake_ChargesOnceUntilThrustIsUsedAgain()
	{
		NewGame();
		// Holding the brake for 2 s costs 10 fuel only once. Thrusting again lets the next brake
		// cost another 10.
		Program.Play("Brake=1 2");
		Assert.Equal(0.9f, Fuel.value, 4);
		Program.Play("Thrust=1");
		Program.Play("Brake=1");
		Assert.Equal(0.8f, Fuel.value, 3);
	}

	[Fact]
	public void BuyFuel_AtDockAddsTenFuelForTenCoins()
	{
		NewGame();
		// Braking at the start dock leaves 90 fuel, and one purchase brings it to 100 for 10
		// coins: 50 becomes 40.
		Program.Play("Brake=1 0.5");
		Program.Play("Buy=1");
		Assert.Equal(1f, Fuel.value, 4);
		Assert.Equal("40", Coins.text);
		Assert.Contains("refuel", AudioSource.played);
	}

	[Fact]
	public void BuyFuel_WaitsBetweenBuysChargesPartialTopUpAndRefusesPoorOrAway()
	{
		NewGame();
		var fuel = Find<PlayerFuel>();
		var game = Find<GameplayManager>();
		Program.Play("0.5");
		Set(fuel, "fuel", 80f);
		// Holding Buy for 0.45 s still buys only once: 80 fuel becomes 90, and coins fall from 50
		// to 40.
		Program.Play("Buy=1 0.45");
		Assert.Equal((40, 0.9f), (game.SpaceCoins, Fuel.value));
		Program.Play("0.1");
		Set(fuel, "fuel", 92.4f);
		// Topping 92.4 up to 100 adds 7.6 fuel and costs 7 coins: 40 becomes 33.
		Program.Play("Buy=1");
		Assert.Equal((33, 1f), (game.SpaceCoins, Fuel.value));
		Program.Play("0.5");
		// Fewer than the 10 coins a purchase costs is refused, and nothing is spent.
		game.SpaceCoins = 9;
		Program.Play("Buy=1");
		Assert.Equal(9, game.SpaceCoins);
		Assert.EndsWith("Not enough coins for fuel.", Log.text);
		game.SpaceCoins = 50;
		MoveShip(FreeSpot());
		Program.Play("Buy=1");
		Assert.Equal(50, game.SpaceCoins);
		Assert.EndsWith("No dock here to buy fuel from.", Log.text);
	}

	[Fact]
	public void Deliver_PaysFreesDockAndLoadsNewCargo()
	{
		NewGame();
		var hold = Find<PlayerCargoHold>();
		var dock = DockNeedingCargo();
		var cargo = dock.RequiredCargo;
		// Placing the ship on the dock's centre starts contact on the next frame, which delivers
		// the cargo.
		MoveShip(dock.transform.position);
		Program.Play("");
		Assert.Contains("Delivered " + cargo.label + ".", Log.text);
		Assert.Contains("\nLoaded ", Log.text);
		Assert.Equal((50 + cargo.reward).ToString(), Coins.text);
		Assert.Equal(-1, dock.RequiredCargo.id);
		// A new cargo is loaded on delivery, so the hold and the needing docks stay at three each.
		Assert.Equal(3, hold.Count());
		Assert.Equal(3, Engine.FindAll<Dock>().FindAll(other => other.RequiredCargo.id != -1).Count);
		Assert.DoesNotContain(dock.Label + " needs", Requirements.text);
		Assert.Equal(3, Requirements.text.Split('\n').Length);

		hold.RemoveRandomCargo();
		MoveShip(Engine.FindAll<Dock>().Find(other => other != dock && other.RequiredCargo.id == -1).transform.position);
		Program.Play("");
		Assert.EndsWith("Cargo is missing from the hold.", Log.text);
	}

	[Fact]
	public void Deliver_OneOfTwoCargoOfOneTypeKeepsTheOtherDeliverable()
	{
		// Start without a frame, so the replaced cargo list is set before any script's Start reads
		// it on the first frame.
		Program.Start();
		Set(Find<GameplayManager>(), "possibleCargo", new List<Cargo>() { new Cargo() { id = 0, label = "Ore" } });
		Program.Play("");
		var hold = Find<PlayerCargoHold>();
		// With a single cargo type, every needing dock wants id 0. This picks a dock whose
		// required cargo is not the first id 0 cargo in the hold.
		var dock = Engine.FindAll<Dock>().Find(other => other.RequiredCargo.id == 0 && other.RequiredCargo != hold.FindCargo(0));
		MoveShip(dock.transform.position);
		Program.Play("");
		Assert.Null(hold.FindCargo(-1));
		Assert.Equal(3, Engine.FindAll<Dock>().FindAll(other => other.RequiredCargo.id == 0).Count);
	}

	[Fact]
	public void Win_ReachingTargetEndsAndRestarts()
	{
		NewGame();
		Find<GameplayManager>().SpaceCoins = 999;
		// The ship is placed 4 units left of a needing dock and starts facing +x, so thrust brings
		// it within the 3-unit contact distance in half a second. The reward then lifts 999 coins
		// past the target of 1000.
		MoveShip(DockNeedingCargo().transform.position + new Vector3(-4f, 0f, 0f));
		Program.Play("Thrust=1 0.5");
		Assert.True(WonScreen.activeSelf);
		Assert.True(Find<InputManager>().InputBlocked);
		Assert.Equal(0.001f, Time.timeScale);
		var stopped = Ship.transform.position;
		Program.Play("Thrust=1 1");
		Assert.Equal(stopped.x, Ship.transform.position.x);
		// At timeScale 0.001, 600 frames add only 0.01 s of game time, yet ten seconds of frames
		// are enough for the restart.
		Program.Play("10");
		Assert.False(WonScreen.activeSelf);
		Assert.Equal("50", Coins.text);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void Lose_FuelBelowZeroEndsAndRestarts()
	{
		NewGame();
		MoveShip(new Vector3(37.5f, 37.5f, 0f));
		Set(Find<PlayerFuel>(), "fuel", 0.05f);
		// With 0.05 fuel, 0.1 s of thrust takes the fuel below zero.
		Program.Play("Thrust=1 0.1");
		Assert.True(LostScreen.activeSelf);
		Assert.True(Find<InputManager>().InputBlocked);
		Program.Play("10");
		Assert.False(LostScreen.activeSelf);
		Assert.Equal(1f, Fuel.value);
	}

	[Fact]
	public void Lose_FromBrakingBelowZeroAndJustPastTheEdgeOnly()
	{
		NewGame();
		Set(Find<PlayerFuel>(), "fuel", 5f);
		// 5 fuel minus the 10 a brake costs leaves -5.
		Program.Play("Brake=1");
		Assert.True(LostScreen.activeSelf);

		NewGame();
		// x -4.9 and y 79.9 are still inside the allowed space, while x -5.1 is outside it.
		MoveShip(new Vector3(-4.9f, 79.9f, 0f));
		Program.Play("");
		Assert.False(LostScreen.activeSelf);
		MoveShip(new Vector3(-5.1f, 40f, 0f));
		Program.Play("");
		Assert.True(LostScreen.activeSelf);
	}

	[Fact]
	public void CargoDrop_LeavesPickupCollectableAfterFiveSeconds()
	{
		var pickup = DropCargo();
		Assert.Equal(2, Find<PlayerCargoHold>().Count());
		Assert.NotNull(pickup.cargo);
		Assert.Equal(Ship.transform.position.x, pickup.transform.position.x);
		// The pickup is found only after 5 s under it: 4.9 s is not enough, 5.1 s is.
		Program.Play("4.9");
		Assert.DoesNotContain("Lost cargo found", Log.text);
		Program.Play("0.2");
		Assert.EndsWith("Lost cargo found. Holding position to bring it in.", Log.text);
	}

	[Fact]
	public void CargoDrop_NeverOverADock()
	{
		NewGame();
		// At the start dock the drop comes due, but no pickup appears and the hold keeps all three
		// cargo.
		Set(Find<CargoDropper>(), "timeUntilDrop", 0f);
		Program.Play("");
		Assert.Empty(Engine.FindAll<CargoPickup>());
		Assert.Equal(3, Find<PlayerCargoHold>().Count());
	}

	[Fact]
	public void PickUp_StayingFiveSecondsBringsCargoBack()
	{
		var pickup = DropCargo();
		var label = pickup.cargo.label;
		var dropper = Find<CargoDropper>();
		var timeUntilDrop = Get<float>(dropper, "timeUntilDrop");
		Program.Play("5.1");
		// Finding the pickup adds 10 s to the drop timer while 5.1 s ran down, within 0.05.
		Assert.Equal(timeUntilDrop + 10f - 5.1f, Get<float>(dropper, "timeUntilDrop"), 0.05f);
		Program.Play("5.1");
		Assert.EndsWith(label + " is back in the hold.", Log.text);
		Assert.Equal(3, Find<PlayerCargoHold>().Count());
		Assert.Empty(Engine.FindAll<CargoPickup>());
	}

	[Fact]
	public void PickUp_LeavingFirstCancelsIt()
	{
		var pickup = DropCargo();
		Program.Play("5.1");
		// At 3 units apart the 2-unit ship and pickup contact distance is exceeded, so the contact
		// ends and the pickup is not collected.
		MoveShip(pickup.transform.position + new Vector3(3f, 0f, 0f));
		Program.Play("6");
		Assert.DoesNotContain("back in the hold", Log.text);
		Assert.Equal(2, Find<PlayerCargoHold>().Count());
		Assert.True(pickup);
	}

	[Fact]
	public void Detector_PingsNearActivePickupWithDistanceRoundedUp()
	{
		var pickup = DropCargo();
		// The ship sits 3.3 units from the pickup, outside contact, and the detector shows the
		// distance rounded up to 4.
		MoveShip(pickup.transform.position + new Vector3(3.3f, 0f, 0f));
		Program.Play("5.5");
		Assert.Equal("4", Distance.text);
		Assert.Contains("ping", AudioSource.played);
		MoveShip(pickup.transform.position + new Vector3(0f, 7f, 0f));
		Program.Play("1.1");
		Assert.Equal("", Distance.text);
	}

	[Fact]
	public void CaptainLog_WritesRandomEntryWhenQuiet()
	{
		NewGame();
		Program.Play("46");
		var entries = Get<List<string>>(Find<CaptainLog>(), "randomEntries");
		// The log text starts with a newline, so index 1 is the first entry.
		Assert.Contains(Log.text.Split('\n')[1], entries);
	}

	[Fact]
	public void CaptainLog_ShowsFiveNewestEntries()
	{
		NewGame();
		for (int i = 1; i <= 7; i++)
		{
			Find<CaptainLog>().AddEntry("entry " + i);
		}
		// Of seven entries, only the five newest remain, each preceded by a newline.
		Assert.Equal("\nentry 3\nentry 4\nentry 5\nentry 6\nentry 7", Log.text);
	}

	[Fact]
	public void Help_F1TogglesHelpScreen()
	{
		NewGame();
		// Each "F1" line runs two frames, a press and a release, so the help screen toggles once
		// per line.
		Program.Play("F1");
		Assert.True(HelpScreen.activeSelf);
		Program.Play("F1");
		Assert.False(HelpScreen.activeSelf);
	}

	[Fact]
	public void Quit_EscapeEndsEvenWhileInputIsBlocked()
	{
		NewGame();
		// Input is blocked by hand to show that Escape still quits.
		Find<InputManager>().InputBlocked = true;
		Program.Play("Escape");
		Assert.True(Engine.QuitRequested);
	}
}
