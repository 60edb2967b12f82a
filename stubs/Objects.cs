// A stand-in of the Unity engine's objects, components and coroutines, written from how the
// scripts call them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public static bool operator ==(Object a, Object b)
		{
			return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return Engine.Instantiate(original);
		}

		public static void Destroy(Object o)
		{
			Engine.Destroy(o);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal readonly bool template;

		public Transform transform { get; }
		public bool activeSelf { get; private set; } = true;

		public GameObject(string name) : this(name, false)
		{
		}

		/// <summary>
		/// A template is a prefab: outside the scene, it gets no messages and is only copied.
		/// </summary>
		public GameObject(string name, bool template)
		{
			this.name = name;
			this.template = template;
			transform = AddComponent<Transform>();
			Engine.Add(this);
		}

		/// <summary>
		/// Only the flag changes here. Unity also sends OnEnable or OnDisable to the object's
		/// scripts.
		/// </summary>
		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T();
			Attach(component);
			return component;
		}

		internal void Attach(Component component)
		{
			component.gameObject = this;
			components.Add(component);
			Engine.Added(component);
		}

		public T GetComponent<T>()
		{
			foreach (var component in components)
			{
				if (component is T found)
				{
					return found;
				}
			}

			return default;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public override string name
		{
			get => gameObject.name;
			set => gameObject.name = value;
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Transform : Component
	{
		float angle;

		public Vector3 position { get; set; }
		public Vector3 right => new Vector3((float)Math.Cos(angle * Math.PI / 180), (float)Math.Sin(angle * Math.PI / 180), 0f);

		/// <summary>
		/// Only z is used here, as an angle in degrees that right is computed from. Unity's Rotate
		/// turns about all three axes.
		/// </summary>
		public void Rotate(float x, float y, float z)
		{
			angle += z;
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken;
		internal bool started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var coroutine = new Coroutine(routine);
			coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		public void StopCoroutine(Coroutine coroutine)
		{
			coroutines.Remove(coroutine);
		}
	}

	public sealed class Coroutine
	{
		readonly IEnumerator routine;
		int frame;
		double until;
		bool realtime;

		internal bool Done { get; private set; }

		internal Coroutine(IEnumerator routine)
		{
			this.routine = routine;
		}

		internal bool Ready()
		{
			var clock = realtime ? Engine.realtime : Engine.time;
			return Engine.frameCount > frame && clock >= until - 1e-6;
		}

		internal void Step()
		{
			if (!routine.MoveNext())
			{
				Done = true;
				return;
			}

			frame = Engine.frameCount;
			realtime = routine.Current is WaitForSecondsRealtime;
			until = routine.Current switch
			{
				WaitForSeconds wait => Engine.time + wait.seconds,
				WaitForSecondsRealtime wait => Engine.realtime + wait.seconds,
				_ => 0,
			};
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForSecondsRealtime
	{
		internal readonly float seconds;

		public WaitForSecondsRealtime(float seconds)
		{
			this.seconds = seconds;
		}
	}
}
