/*
 * Toggles the help screen on or off each time F1 is pressed.
 */
using UnityEngine;

namespace Assets.Managers
{
	public class HelpScreenController : MonoBehaviour
	{
		[SerializeField] GameObject helpScreen;

		public void Update()
		{
			if (Input.GetKeyDown(KeyCode.F1))
			{
				helpScreen.SetActive(!helpScreen.activeSelf);
			}
		}
	}
}
