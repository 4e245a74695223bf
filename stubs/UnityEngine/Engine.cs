// A plain stand-in of the engine's small types that the scripts use, written from their calls; not the
// engine's code.
using System;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x;

		public float y;

		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public struct Color
	{
		public float r;

		public float g;

		public float b;

		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	/// <summary>
	/// A blank placeholder: the stand-in draws nothing.
	/// </summary>
	public class Sprite : Object
	{
	}

	public enum KeyCode
	{
		A, D, P, R, T, Y, RightArrow, LeftArrow
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }

		public static int frameCount { get; internal set; }
	}

	public static class Input
	{
		private static KeyCode[] held = new KeyCode[0];

		private static KeyCode[] before = new KeyCode[0];

		internal static void Hold(KeyCode[] keys)
		{
			before = held;
			held = keys;
		}

		public static bool GetKey(KeyCode key)
		{
			return Array.IndexOf(held, key) >= 0;
		}

		/// <summary>
		/// Held in this frame and not in the one before.
		/// </summary>
		public static bool GetKeyDown(KeyCode key)
		{
			return GetKey(key) && Array.IndexOf(before, key) < 0;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public RequireComponent(Type type)
		{
		}
	}
}
