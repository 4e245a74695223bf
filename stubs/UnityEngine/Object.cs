// A plain stand-in of the engine's Object, written from the scripts' calls; not the engine's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private static int nextInstanceID;

		private readonly int instanceID = ++nextInstanceID;

		internal bool destroyed;

		public virtual string name { get; set; }

		public int GetInstanceID()
		{
			return instanceID;
		}

		/// <summary>
		/// Carried out at the end of the frame, taking the GameObject's children of that moment with it.
		/// </summary>
		public static void Destroy(GameObject obj)
		{
			Host.Destroy(obj);
		}

		/// <summary>
		/// False for null and for a destroyed object.
		/// </summary>
		public static implicit operator bool(Object obj)
		{
			return obj is not null && !obj.destroyed;
		}

		public override string ToString()
		{
			return name;
		}

		/// <summary>
		/// Copies the original's GameObject with its children and components, and their public fields;
		/// references into the copied hierarchy point at the copies. Returns the copy of the original.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			GameObject source = original as GameObject ?? (original as Component).gameObject;
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject copy = Copy(source, copies);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in copies)
			{
				for (Type type = pair.Key.GetType(); type.IsSubclassOf(typeof(Component)); type = type.BaseType)
				{
					foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
						field.SetValue(pair.Value, CopyOf(field.GetValue(pair.Key), copies));
				}
			}
			foreach (Component component in copy.transform.GetComponentsInChildren<Component>())
				Host.Awake(component);
			return (T)copies[original];
		}

		private static GameObject Copy(GameObject source, Dictionary<Object, Object> copies)
		{
			GameObject copy = new GameObject(source.name);
			copy.transform.position = source.transform.position;
			copies[source] = copy;
			foreach (Component component in source.components)
			{
				if (component is Transform)
					copies[component] = copy.transform;
				else
					copies[component] = copy.Add((Component)Activator.CreateInstance(component.GetType()));
			}
			foreach (Transform child in source.transform.children)
				Copy(child.gameObject, copies).transform.SetParent(copy.transform);
			return copy;
		}

		private static object CopyOf(object value, Dictionary<Object, Object> copies)
		{
			if (value is Object obj && copies.ContainsKey(obj))
				return copies[obj];
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
					copy.Add(CopyOf(item, copies));
				return copy;
			}
			return value;
		}
	}
}
