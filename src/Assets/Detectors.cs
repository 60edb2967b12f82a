/*
 * Returns the first component of type T found on any collider overlapping the given circle, or T's
 * default when none has one.
 */
using UnityEngine;

namespace Assets
{
	public static class Detectors
	{
		public static T CheckForObject<T>(Vector2 position, float radius)
		{
			var colliders = Physics2D.OverlapCircleAll(position, radius);
			foreach (var collider in colliders)
			{
				var component = collider.GetComponent<T>();
				if (component != null)
				{
					return component;
				}
			}

			return default;
		}
	}
}
