/*
 * Runs a round: it generates the docks, puts the player at a dock, loads the starting cargo and
 * gives each cargo a dock that requests it. A delivery pays the cargo's reward and either ends the
 * game with a win or replaces the delivered cargo with a new one that another free dock requests,
 * then the requirements text is rebuilt. Winning and losing both block input, stop the ship, slow
 * time almost to a halt and reload the first scene after ten real seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Assets;

public class GameplayManager : MonoBehaviour
{
	[SerializeField] GameObject player;
	[SerializeField] UiManager uiManager;
	[SerializeField] InputManager inputManager;
	[SerializeField] List<Cargo> possibleCargo;
	[SerializeField] WorldGenerator worldGen;
	[SerializeField] CaptainLog log;
	[SerializeField] List<string> logsOnDelivery;

	Dictionary<int, Dock> docks;

	public float FuelLeft { get; set; }

	public int SpaceCoins { get; set; } = 50;
	public int SpaceCoinTarget = 1000;
	public int startingCargoCount = 3;

	readonly List<int> dockCandidates = new List<int>();

	void Start()
	{
		Cursor.visible = false;
		Time.timeScale = 1f;
		uiManager.ShowLoadingScreen();
		inputManager.InputBlocked = true;

		// Each dock needs these references before its trigger handler can log or exchange cargo.
		docks = worldGen.GenerateWorld(this);
		foreach (var dock in docks.Values)
		{
			dock.SetManagers(this, log);
		}
		SetStartingLocation();
		log.ClearLog();
		uiManager.SetMoney(SpaceCoins);
		UpdateRequirements();
		uiManager.HideLoadingScreen();
		inputManager.InputBlocked = false;
	}

	void SetStartingLocation()
	{
		// Every dock still has id -1 at this point, so the first dock the loop visits is chosen.
		Dock startingDock = docks[0];
		foreach (var dock in docks)
		{
			if (dock.Value.RequiredCargo.id == -1)
			{
				startingDock = dock.Value;
				break;
			}
		}

		player.transform.position = startingDock.transform.position;

		var cargoHold = player.GetComponent<PlayerCargoHold>();

		for (int i = 0; i < startingCargoCount; i++)
		{
			var cargo = AddCargoToPlayer(cargoHold);

			// The starting dock is skipped, so none of the starting cargo is wanted where the
			// player begins.
			AddCargoRequirementToFreeDock(cargo, startingDock);
		}
	}

	public void ExchangeCargo(Dock dock, PlayerCargoHold playerCargoHold, Cargo cargo)
	{
		var logIndex = Random.Range(0, logsOnDelivery.Count);

		var deliveryLog = logsOnDelivery[logIndex];

		log.AddEntry(deliveryLog.Replace("#NAME", cargo.label));

		SpaceCoins += cargo.reward;

		if (SpaceCoins >= SpaceCoinTarget)
		{
			WinGame();
			return;
		}

		// This dock is marked free again before the new request is placed, but the new cargo then
		// goes to some other free dock.
		dock.RequiredCargo.id = -1;
		playerCargoHold.RemoveCargo(cargo);

		uiManager.SetMoney(SpaceCoins);

		var newCargo = AddCargoToPlayer(playerCargoHold);

		AddCargoRequirementToFreeDock(newCargo, dock);
		UpdateRequirements();
	}

	Cargo AddCargoToPlayer(PlayerCargoHold playerCargoHold)
	{
		var randomCargoIndex = Random.Range(0, possibleCargo.Count);

		//we copy so that we don't edit the base object
		var newCargo = possibleCargo[randomCargoIndex].Copy();
		playerCargoHold.AddCargo(newCargo);

		return newCargo;
	}

	void AddCargoRequirementToFreeDock(Cargo cargo, Dock dockToIgnore = null)
	{
		dockCandidates.Clear();

		foreach (var dock in docks)
		{
			if (dock.Value == dockToIgnore)
			{
				continue;
			}

			if (dock.Value.RequiredCargo.id == -1)
			{
				dockCandidates.Add(dock.Key);
			}
		}

		// Picks uniformly among free docks other than the ignored one. The request is a separate
		// copy of the cargo in the hold and is matched later by id.
		var candidateIndex = Random.Range(0, dockCandidates.Count);
		var randomDockIndex = dockCandidates[candidateIndex];
		docks[randomDockIndex].RequiredCargo = cargo.Copy();
	}

	public void WinGame()
	{
		uiManager.ShowGameWonScreen();
		EndGame();
	}

	public void LoseGame()
	{
		uiManager.ShowGameLostScreen();
		EndGame();
	}

	void EndGame()
	{
		inputManager.InputBlocked = true;

		player.GetComponent<PlayerMovement>().ForceStop();

		// A near-zero time scale freezes gameplay, while the realtime wait below still counts
		// down.
		Time.timeScale = 0.001f;

		StartCoroutine(ReloadScene());
	}

	IEnumerator ReloadScene()
	{
		var timer = 10f;
		while (timer > 0f)
		{
			timer -= 0.1f;
			yield return new WaitForSecondsRealtime(0.1f);
		}

		SceneManager.LoadScene(0);
	}

	void UpdateRequirements()
	{
		string requirementList = string.Empty;

		foreach (var dock in docks.Values)
		{
			if (dock.RequiredCargo.id != -1)
			{
				requirementList += dock.Label + " needs " + dock.RequiredCargo.label + "\n";
			}
		}

		requirementList = requirementList.Trim();

		uiManager.SetRequirements(requirementList);
	}
}
