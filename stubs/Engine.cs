// A stand-in of the Unity engine's frame loop, time, input and scene loading, written from how the
// scripts call them. Engine holds the few members the host program needs to play the loader's part.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Engine
	{
		const double FrameTime = 1.0 / 60;
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
		static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
		static int deferAwake;
		static int sceneToLoad = -1;

		internal static int frameCount;
		internal static double time;
		internal static double realtime;

		public static bool QuitRequested { get; internal set; }

		public static void RegisterScene(int index, Action build)
		{
			scenes[index] = build;
		}

		/// <summary>
		/// Starts anew: builds the scene at once, as the loader does when the program starts.
		/// </summary>
		public static void LoadScene(int index)
		{
			QuitRequested = false;
			Build(index);
		}

		public static void RunFrame()
		{
			frameCount++;
			// deltaTime here is always 1/60 s times timeScale, unlike Unity, where it follows the
			// measured length of each frame.
			Time.deltaTime = (float)FrameTime * Time.timeScale;
			time += Time.deltaTime;
			realtime += FrameTime;
			Input.NextFrame();
			StartPending();
			Contacts();
			Live().ForEach(b => Send(b, "Update"));
			Live().ForEach(RunCoroutines);
			Live().ForEach(b => Send(b, "LateUpdate"));
			EndFrame();
		}

		public static List<T> FindAll<T>()
		{
			var found = new List<T>();
			foreach (var gameObject in objects)
			{
				if (IsLive(gameObject))
				{
					found.AddRange(gameObject.components.FindAll(c => c is T).ConvertAll(c => (T)(object)c));
				}
			}

			return found;
		}

		internal static void RequestLoad(int index)
		{
			sceneToLoad = index;
		}

		internal static void Add(GameObject gameObject)
		{
			objects.Add(gameObject);
		}

		internal static void Added(Component component)
		{
			if (deferAwake == 0 && component is MonoBehaviour behaviour && !behaviour.awoken && IsLive(component.gameObject))
			{
				behaviour.awoken = true;
				Send(behaviour, "Awake");
			}
		}

		internal static T Instantiate<T>(T original) where T : Object
		{
			var source = original as GameObject ?? (original as Component).gameObject;
			deferAwake++;
			var copy = new GameObject(source.name + "(Clone)");
			var map = new Dictionary<Object, Object> { [source] = copy, [source.transform] = copy.transform };
			foreach (var component in source.components.FindAll(c => !(c is Transform)))
			{
				var copied = (Component)Activator.CreateInstance(component.GetType(), true);
				copy.Attach(copied);
				map[component] = copied;
			}
			foreach (var pair in map)
			{
				if (pair.Key is Component)
				{
					CopyFields(pair.Key, pair.Value, map);
				}
			}
			copy.SetActive(source.activeSelf);
			deferAwake--;
			copy.components.ForEach(Added);
			return (T)map[original];
		}

		internal static void Destroy(Object o)
		{
			pendingDestroy.Add(o);
		}

		static void Build(int index)
		{
			objects.ForEach(MarkDestroyed);
			objects.Clear();
			pendingDestroy.Clear();
			contacts.Clear();
			sceneToLoad = -1;
			deferAwake++;
			scenes[index]();
			deferAwake--;
			Behaviours().ForEach(b => Added(b));
		}

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (var type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType)
			{
				foreach (var field in type.GetFields(Members))
				{
					var value = field.GetValue(from);
					field.SetValue(to, value is Object o && map.TryGetValue(o, out var mapped) ? mapped : value);
				}
			}
		}

		static void StartPending()
		{
			List<MonoBehaviour> pending;
			while ((pending = Behaviours().FindAll(b => !b.started)).Count > 0)
			{
				foreach (var behaviour in pending)
				{
					Added(behaviour);
					behaviour.started = true;
					Send(behaviour, "Start");
				}
			}
		}

		/// <summary>
		/// Any two enabled CircleCollider2D that overlap get OnTriggerEnter2D and OnTriggerExit2D
		/// here. Unity sends trigger messages only when one collider is a trigger and a Rigidbody2D
		/// is involved.
		/// </summary>
		static void Contacts()
		{
			var colliders = FindAll<CircleCollider2D>().FindAll(c => c.enabled);
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					if (Vector2.Distance(colliders[i].transform.position, colliders[j].transform.position) <= colliders[i].radius + colliders[j].radius)
					{
						now.Add((colliders[i], colliders[j]));
					}
				}
			}

			foreach (var pair in contacts)
			{
				if (!now.Contains(pair) && !pair.Item1.destroyed && !pair.Item2.destroyed)
				{
					Trigger("OnTriggerExit2D", pair);
				}
			}
			foreach (var pair in now)
			{
				if (!contacts.Contains(pair))
				{
					Trigger("OnTriggerEnter2D", pair);
				}
			}
			contacts = now;
		}

		static void Trigger(string message, (Collider2D, Collider2D) pair)
		{
			pair.Item1.gameObject.components.FindAll(c => c is MonoBehaviour).ForEach(b => Send((MonoBehaviour)b, message, pair.Item2));
			pair.Item2.gameObject.components.FindAll(c => c is MonoBehaviour).ForEach(b => Send((MonoBehaviour)b, message, pair.Item1));
		}

		static void RunCoroutines(MonoBehaviour behaviour)
		{
			foreach (var coroutine in behaviour.coroutines.ToArray())
			{
				if (behaviour.coroutines.Contains(coroutine) && coroutine.Ready())
				{
					coroutine.Step();
					if (coroutine.Done)
					{
						behaviour.coroutines.Remove(coroutine);
					}
				}
			}
		}

		static void EndFrame()
		{
			foreach (GameObject gameObject in pendingDestroy)
			{
				MarkDestroyed(gameObject);
				objects.Remove(gameObject);
			}
			pendingDestroy.Clear();

			if (sceneToLoad >= 0)
			{
				Build(sceneToLoad);
			}
		}

		static void MarkDestroyed(GameObject gameObject)
		{
			gameObject.destroyed = true;
			foreach (var component in gameObject.components)
			{
				component.destroyed = true;
				(component as MonoBehaviour)?.coroutines.Clear();
			}
		}

		static List<MonoBehaviour> Behaviours()
		{
			return FindAll<MonoBehaviour>();
		}

		static List<MonoBehaviour> Live()
		{
			return Behaviours().FindAll(b => b.started);
		}

		static bool IsLive(GameObject gameObject)
		{
			return !gameObject.destroyed && !gameObject.template && gameObject.activeSelf;
		}

		static void Send(MonoBehaviour behaviour, string message, params object[] args)
		{
			if (!IsLive(behaviour.gameObject))
			{
				return;
			}

			var key = (behaviour.GetType(), message);
			if (!messages.TryGetValue(key, out var method))
			{
				messages[key] = method = FindMessage(behaviour.GetType(), message);
			}

			try
			{
				method?.Invoke(behaviour, args);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		static MethodInfo FindMessage(Type type, string message)
		{
			for (; type != typeof(MonoBehaviour); type = type.BaseType)
			{
				var method = type.GetMethod(message, Members);
				if (method != null)
				{
					return method;
				}
			}

			return null;
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}

	/// <summary>
	/// Only two keys exist in this stub. Unity's KeyCode names every key.
	/// </summary>
	public enum KeyCode
	{
		Escape,
		F1,
	}

	public static class Input
	{
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static HashSet<KeyCode> thisFrame = new HashSet<KeyCode>();
		static HashSet<KeyCode> lastFrame = new HashSet<KeyCode>();

		public static float GetAxis(string axisName)
		{
			return axes.TryGetValue(axisName, out var value) ? value : 0f;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return thisFrame.Contains(key) && !lastFrame.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return !thisFrame.Contains(key) && lastFrame.Contains(key);
		}

		/// <summary>
		/// Set by the host: an axis holds its value until set again.
		/// </summary>
		public static void SetAxis(string axisName, float value)
		{
			axes[axisName] = value;
		}

		/// <summary>
		/// Set by the host: a key stays down until released.
		/// </summary>
		public static void SetKey(KeyCode key, bool down)
		{
			if (down)
			{
				held.Add(key);
			}
			else
			{
				held.Remove(key);
			}
		}

		internal static void NextFrame()
		{
			lastFrame = thisFrame;
			thisFrame = new HashSet<KeyCode>(held);
		}
	}

	public static class Application
	{
		/// <summary>
		/// Unity closes the player here and ignores the call in the editor. This stub only sets a
		/// flag that the host's loop and Play read.
		/// </summary>
		public static void Quit()
		{
			Engine.QuitRequested = true;
		}
	}

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(int sceneBuildIndex)
		{
			Engine.RequestLoad(sceneBuildIndex);
		}
	}
}
