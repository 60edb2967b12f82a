/*
 * A dropped cargo item whose trigger collider starts off and turns on only after the activation
 * delay, so the hold's trigger cannot see it straight away.
 */
using System.Collections;
using UnityEngine;

namespace Assets
{
	public class CargoPickup : MonoBehaviour
	{
		[SerializeField] float activationDelay = 5f;
		[SerializeField] CircleCollider2D cargoCollider;

		public Cargo cargo;

		void Start()
		{
			cargoCollider.enabled = false;
		}

		public void ActivateAfterDelay()
		{
			StartCoroutine(ActivationCoroutine());
		}

		IEnumerator ActivationCoroutine()
		{
			yield return new WaitForSeconds(activationDelay);
			cargoCollider.enabled = true;
		}
	}
}
