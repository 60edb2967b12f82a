/*
 * Moves the ship with a velocity vector that decays each frame and grows along the ship's facing
 * while thrusting. The vector is clamped to the maximum speed before it moves the transform. A
 * brake press zeroes the velocity, logs a line and costs fuel, and turning rotates the transform
 * about z.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PlayerMovement : MonoBehaviour
{
	[SerializeField] InputManager inputManager;
	[SerializeField] Transform playerTransform;
	[SerializeField] float turningSpeed = 1f;
	[SerializeField] float maxSpeed = 10f;
	[SerializeField] float acceleration = 1f;
	[SerializeField] float dampening = 0.1f;
	[SerializeField] PlayerFuel playerFuel;
	[SerializeField] CaptainLog log;
	[SerializeField] List<string> logOnBraking;
	[SerializeField] AudioController audioController;

	InputState inputState;
	Vector2 movementVector;
	private bool isBreaking;

	void Awake()
	{
		movementVector = new Vector2();
	}

	void Start()
	{
		inputState = inputManager.InputState;
	}

	void Update()
	{
		// The decay scales with frame time: with dampening 0.1 and a 0.02 s frame, the vector
		// keeps 99.8% of its length.
		movementVector *= (1f - dampening * Time.deltaTime);

		if (inputState.Thrust)
		{
			audioController.StartThrust();
			Vector2 acceleration = playerTransform.right * this.acceleration;
			movementVector += acceleration * Time.deltaTime;
			isBreaking = false;
		}
		else
		{
			audioController.StopThrust();
		}

		// isBreaking makes each brake charge only once, and only thrusting clears it, so a second
		// charge needs thrust in between.
		if (inputState.Brake && !isBreaking)
		{
			audioController.PlayBreaking();

			log.AddEntry(logOnBraking[UnityEngine.Random.Range(0, logOnBraking.Count)]);

			isBreaking = true;
			movementVector = new Vector2();
			playerFuel.PayForBreaking();
		}

		if (inputState.TurningDirection != 0f)
		{
			playerTransform.Rotate(0f, 0f, -inputState.TurningDirection * turningSpeed * Time.deltaTime);
		}

		movementVector = Vector2.ClampMagnitude(movementVector, maxSpeed);
		playerTransform.position += (Vector3)(movementVector * Time.deltaTime);
	}

	public void ForceStop()
	{
		movementVector = new Vector2();
		inputState.TurningDirection = 0f;
		inputState.Thrust = false;
	}
}
