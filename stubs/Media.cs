// A stand-in of the Unity engine's colliders, sprites, sounds and UI parts, written from how the
// scripts call them. The AudioSource is a device stand-in: it writes the name of each clip it starts.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider2D : Component
	{
		public bool enabled = true;
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
	}

	public static class Physics2D
	{
		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
		{
			var found = new List<Collider2D>();
			foreach (var collider in Engine.FindAll<CircleCollider2D>())
			{
				if (collider.enabled && Vector2.Distance(point, collider.transform.position) <= radius + collider.radius)
				{
					found.Add(collider);
				}
			}

			return found.ToArray();
		}
	}

	public class Sprite : Object
	{
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Component
	{
		/// <summary>
		/// The names of the clips started, oldest first, until the host takes them.
		/// </summary>
		public static readonly List<string> played = new List<string>();

		public AudioClip clip;

		public bool isPlaying { get; private set; }

		public void PlayOneShot(AudioClip clip)
		{
			played.Add(clip.name);
		}

		public void Play()
		{
			isPlaying = true;
			played.Add(clip.name);
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}
}

namespace UnityEngine.UI
{
	public class Slider : Component
	{
		public float value;
	}
}

namespace TMPro
{
	public class TextMeshPro : UnityEngine.Component
	{
		public string text = "";
	}

	public class TextMeshProUGUI : UnityEngine.Component
	{
		public string text = "";
	}
}
