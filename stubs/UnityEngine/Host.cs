// The host's part of a plain stand-in of the engine: it runs the frames of one scene built in code, as
// the engine does for a loaded scene; not the engine's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		private static List<Component> components = new List<Component>();

		private static List<KeyValuePair<MonoBehaviour, IEnumerator>> waiting = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();

		private static List<GameObject> destroys = new List<GameObject>();

		/// <summary>
		/// Starts an empty scene at frame 0.
		/// </summary>
		public static void NewScene()
		{
			components.Clear();
			waiting.Clear();
			destroys.Clear();
			Time.frameCount = 0;
			Input.Hold(new KeyCode[0]);
		}

		/// <summary>
		/// Makes the GameObject an asset: no message reaches it or its children.
		/// </summary>
		public static void MakePrefab(GameObject gameObject)
		{
			gameObject.prefab = true;
		}

		/// <summary>
		/// Runs one frame with these keys held: Awake for the components added since the last frame,
		/// Start for those not yet started, Update for every live one, the waiting coroutines, the destroys.
		/// </summary>
		public static void Frame(float deltaTime, params KeyCode[] keys)
		{
			Time.frameCount++;
			Time.deltaTime = deltaTime;
			Input.Hold(keys);
			foreach (Component component in Live().Where(c => !c.awoken))
				Awake(component);
			foreach (Component component in Live().Where(c => !c.started))
			{
				component.started = true;
				Send(component, "Start");
			}
			foreach (Component component in Live().Where(c => c.started))
				Send(component, "Update");
			List<KeyValuePair<MonoBehaviour, IEnumerator>> resumed = waiting;
			waiting = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
			foreach (KeyValuePair<MonoBehaviour, IEnumerator> routine in resumed)
			{
				if (routine.Key)
					Run(routine.Key, routine.Value);
			}
			foreach (GameObject gameObject in destroys)
			{
				gameObject.transform.SetParent(null);
				foreach (Component component in gameObject.transform.GetComponentsInChildren<Component>())
				{
					component.destroyed = component.gameObject.destroyed = true;
					components.Remove(component);
				}
			}
			destroys.Clear();
		}

		internal static void Add(Component component)
		{
			components.Add(component);
		}

		internal static void Destroy(GameObject gameObject)
		{
			destroys.Add(gameObject);
		}

		internal static void Awake(Component component)
		{
			component.awoken = true;
			Send(component, "Awake");
		}

		internal static void Run(MonoBehaviour owner, IEnumerator routine)
		{
			try
			{
				if (routine.MoveNext())
					waiting.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(owner, routine));
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
			}
		}

		private static Component[] Live()
		{
			return components.Where(c => !c.destroyed && !c.gameObject.IsPrefab()).ToArray();
		}

		/// <summary>
		/// Calls the message by name, as the engine does; a script's exception is printed and the frame
		/// goes on.
		/// </summary>
		private static void Send(Component component, string message)
		{
			MethodInfo method = component.GetType().GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, Type.EmptyTypes);
			try
			{
				method?.Invoke(component, null);
			}
			catch (TargetInvocationException e)
			{
				Console.Error.WriteLine(e.InnerException);
			}
		}
	}
}
