/*
 * After all Update calls each frame, copies the target's x and y onto this transform and keeps
 * this transform's own z.
 */
using UnityEngine;

namespace Assets
{
	public class FollowGameObject : MonoBehaviour
	{
		[SerializeField] Transform objectToFollow;

		void LateUpdate()
		{
			var newPosition = new Vector3(objectToFollow.position.x, objectToFollow.position.y, transform.position.z);
			transform.position = newPosition;
		}
	}
}
