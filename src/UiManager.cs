/*
 * Setters push fuel, money, log, detector distance and requirement text into the UI widgets, and
 * the screen methods turn the won, lost and loading panels on or off. The money target is read
 * once from the gameplay manager in Start.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UiManager : MonoBehaviour
{
	[SerializeField] Slider fuelSlider;
	[SerializeField] TextMeshProUGUI moneyValue;
	[SerializeField] TextMeshProUGUI moneyTarget;
	[SerializeField] TextMeshProUGUI log;
	[SerializeField] TextMeshProUGUI distanceValue;
	[SerializeField] TextMeshProUGUI requirementsValue;

	[SerializeField] GameplayManager gameplayManager;

	[SerializeField] GameObject gameWonScreen;
	[SerializeField] GameObject gameLostScreen;
	[SerializeField] GameObject loadingScreen;

	void Start()
	{
		SetConstants();
	}

	/// <summary>
	/// Expects a fraction of the maximum, as PlayerFuel passes fuel divided by maxFuel.
	/// </summary>
	public void SetFuel(float fuel)
	{
		fuelSlider.value = fuel;
	}

	public void SetMoney(int money)
	{
		moneyValue.text = money.ToString();
	}

	void SetConstants()
	{
		moneyTarget.text = gameplayManager.SpaceCoinTarget.ToString();
	}

	public void ShowGameWonScreen()
	{
		gameWonScreen.SetActive(true);
	}

	public void ShowGameLostScreen()
	{
		gameLostScreen.SetActive(true);
	}

	public void ClearDetector()
	{
		distanceValue.text = string.Empty;
	}

	public void ShowBuyCooldown(float timeLeft)
	{
	}

	public void SetLogText(string logText)
	{
		log.text = logText;
	}

	public void ClearLog()
	{
		log.text = string.Empty;
	}

	/// <summary>
	/// CargoDetector passes a whole number rounded up, so the text shows no decimals.
	/// </summary>
	public void SetDistance(float distance)
	{
		distanceValue.text = distance.ToString();
	}

	public void ShowLoadingScreen()
	{
		loadingScreen.SetActive(true);
	}

	public void HideLoadingScreen()
	{
		loadingScreen.SetActive(false);
	}

	public void SetRequirements(string requirements)
	{
		requirementsValue.text = requirements;
	}
}
