/*
 * Each ping interval, this searches a circle around the player for a cargo pickup; the circle's
 * radius is the collider radius times the multiplier. A hit plays a ping and shows the distance
 * rounded up, and a miss clears the readout.
 */
using UnityEngine;

namespace Assets
{
	public class CargoDetector : MonoBehaviour
	{
		[SerializeField] CircleCollider2D playerCollider;
		[SerializeField] float radiusMultiplier = 5f;
		[SerializeField] float pingInterval = 1f;
		[SerializeField] UiManager uiManager;
		[SerializeField] AudioController audioController;

		float timeUntilPing;

		void Update()
		{
			timeUntilPing -= Time.deltaTime;
			// The field starts at zero, so the first frame already pings.
			if (timeUntilPing < 0)
			{
				TryPing();
				timeUntilPing = pingInterval;
			}
		}

		void TryPing()
		{
			var cargoPickup = Detectors.CheckForObject<CargoPickup>(playerCollider.transform.position, playerCollider.radius * radiusMultiplier);
			if (cargoPickup == null)
			{
				uiManager.ClearDetector();
				return;
			}
			audioController.PlayPing();

			uiManager.SetDistance(Mathf.CeilToInt(Vector2.Distance(playerCollider.transform.position, cargoPickup.transform.position)));
		}
	}
}
