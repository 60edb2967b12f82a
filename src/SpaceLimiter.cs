/*
 * Loses the game when the player leaves the generated square widened by mercyValue on each side;
 * with an edge of 75 and mercy of 5, x and y must stay between -5 and 80.
 */
using UnityEngine;

public class SpaceLimiter : MonoBehaviour
{
	[SerializeField] Transform playerTransform;
	[SerializeField] GameplayManager gameplayManager;
	[SerializeField] WorldGenerator worldGen;
	[SerializeField] float mercyValue = 5f;

	void Update()
	{
		//check if outside the world
		var playerPos = playerTransform.position;

		if (playerPos.x < -mercyValue || playerPos.y < -mercyValue
			|| playerPos.x > worldGen.GetEdgeValue() + mercyValue || playerPos.y > worldGen.GetEdgeValue() + mercyValue)
		{
			gameplayManager.LoseGame();
		}
	}
}
