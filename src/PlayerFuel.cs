/*
 * Burns fuel while thrust is held and ends the game once fuel drops below zero. Buying fuel needs
 * a dock under the player and enough coins, then a cooldown must pass before the next buy. Braking
 * also costs a fixed amount of fuel through PayForBreaking.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerFuel : MonoBehaviour
{
	[SerializeField] CircleCollider2D playerCollider;
	[SerializeField] float fuel = 100;
	[SerializeField] float maxFuel = 100;
	[SerializeField] float consumptionRate = 1f;
	[SerializeField] float fuelCost = 10f;
	[SerializeField] float amountBought = 10f;
	[SerializeField] float breakingCost = 10f;
	[SerializeField] UiManager uiManager;
	[SerializeField] InputManager inputManager;
	[SerializeField] GameplayManager gameplayManager;
	[SerializeField] float buyCooldown = 0.5f;
	[SerializeField] CaptainLog log;
	[SerializeField] List<string> logOnNoDock;
	[SerializeField] List<string> logOnNoMoney;
	[SerializeField] AudioController audioController;

	float buyCooldownRemaining = 0.5f;
	InputState inputState;

	void Start()
	{
		inputState = inputManager.InputState;
	}

	void Update()
	{
		if (inputState.Thrust)
		{
			fuel -= consumptionRate * Time.deltaTime;
			uiManager.SetFuel(fuel / maxFuel);
		}

		if (fuel < 0f)
		{
			gameplayManager.LoseGame();
		}

		// While the cooldown runs, the buy check is skipped entirely.
		if (buyCooldownRemaining > 0f)
		{
			uiManager.ShowBuyCooldown(buyCooldownRemaining);
			buyCooldownRemaining -= Time.deltaTime;
			return;
		}

		if (inputState.BuyFuel)
		{
			var dock = Assets.Detectors.CheckForObject<Assets.Dock>(playerCollider.transform.position, playerCollider.radius);
			if (!dock)
			{
				log.AddEntry(logOnNoDock[UnityEngine.Random.Range(0, logOnNoDock.Count)]);
				return;
			}

			if (gameplayManager.SpaceCoins < fuelCost)
			{
				log.AddEntry(logOnNoMoney[UnityEngine.Random.Range(0, logOnNoMoney.Count)]);
				return;
			}

			var missingFuel = maxFuel - fuel;

			// Near a full tank, the top-up costs one coin per missing unit, rounded down: with
			// 96.5 fuel out of 100, 3.5 is missing, so the tank fills and 3 coins are paid.
			// Otherwise amountBought is added for fuelCost rounded down to whole coins.
			if (missingFuel < amountBought)
			{
				var coinCost = Mathf.FloorToInt(missingFuel);
				fuel = maxFuel;
				gameplayManager.SpaceCoins -= coinCost;
			}
			else
			{
				fuel += amountBought;
				gameplayManager.SpaceCoins -= Mathf.FloorToInt(fuelCost);
			}

			buyCooldownRemaining = buyCooldown;
			uiManager.SetFuel(fuel / maxFuel);
			uiManager.SetMoney(gameplayManager.SpaceCoins);
			audioController.PlayRefuel();
		}
	}

	public void PayForBreaking()
	{
		fuel -= breakingCost;
		uiManager.SetFuel(fuel / maxFuel);
	}
}
