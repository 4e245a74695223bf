// A plain stand-in of the engine's GameObject, Component, Transform and MonoBehaviour, written from the
// scripts' calls; not the engine's code.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();

		/// <summary>
		/// Set by Host.MakePrefab: no message reaches a prefab or its children.
		/// </summary>
		internal bool prefab;

		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = Add(new Transform());
		}

		internal bool IsPrefab()
		{
			return prefab || (transform.parent is not null && transform.parent.gameObject.IsPrefab());
		}

		internal T Add<T>(T component) where T : Component
		{
			component.gameObject = this;
			components.Add(component);
			Host.Add(component);
			return component;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			return Add(new T());
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}
	}

	public class Component : Object
	{
		internal bool awoken;

		internal bool started;

		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		/// <summary>
		/// This GameObject's components and its descendants', in hierarchy order.
		/// </summary>
		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>(gameObject.components.OfType<T>());
			foreach (Transform child in transform.children)
				found.AddRange(child.GetComponentsInChildren<T>());
			return found.ToArray();
		}
	}

	/// <summary>
	/// Positions are world positions; the stand-in keeps no local layout.
	/// </summary>
	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 position { get; set; }

		public Transform parent { get; private set; }

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			this.parent?.children.Remove(this);
			this.parent = parent;
			parent?.children.Add(this);
		}
	}

	public class MonoBehaviour : Component
	{
		/// <summary>
		/// Runs the routine at once up to its first yield; it goes on after each later frame's Updates
		/// while this behaviour lives.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			Host.Run(this, routine);
		}
	}
}
