/*
 * Each frame, unless input is blocked, this rebuilds the shared InputState from the axes: turning
 * from Horizontal, then brake, thrust and fuel purchase. Escape quits at any time, even while
 * input is blocked.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
	public bool InputBlocked;

	/// <summary>
	/// One instance is created in Awake, and other components keep this reference and read it each
	/// frame.
	/// </summary>
	public InputState InputState { get; private set; }

	void Awake()
	{
		InputState = new InputState();
	}

	void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			Application.Quit();
		}

		if (InputBlocked)
		{
			return;
		}

		InputState.Brake = false;
		InputState.Thrust = false;
		InputState.TurningDirection = 0f;
		InputState.BuyFuel = false;

		float horizontalAxis = Input.GetAxis("Horizontal");
		if (horizontalAxis != 0f)
		{
			InputState.TurningDirection = Mathf.Clamp(horizontalAxis, -1f, 1f);
		}

		float brakeButtonPressed = Input.GetAxis("Brake");
		if (brakeButtonPressed != 0f)
		{
			InputState.Brake = true;
			// Braking returns early, so thrust and buy stay false on a braking frame.
			return;
		}

		float thrustButtonPressed = Input.GetAxis("Thrust");
		if (thrustButtonPressed != 0f)
		{
			InputState.Thrust = true;
		}

		float buyButtonPressed = Input.GetAxis("Buy");
		if (buyButtonPressed != 0f)
		{
			InputState.BuyFuel = true;
		}
	}
}

public class InputState
{
	public float TurningDirection { get; set; }
	public bool Thrust { get; set; }
	public bool Brake { get; set; }
	public bool BuyFuel { get; set; }
}
