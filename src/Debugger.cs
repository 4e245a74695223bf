/*
 * Scene-wide logger reached through a static instance set in Awake. Each message is prefixed with
 * the frame number, and optionally the owner's name, and is appended to a text log.
 */
using UnityEngine;

[System.Serializable]
public class Debugger : MonoBehaviour
{
	public bool showDebug;

	[System.NonSerialized]
	[HideInInspector]
	public static Debugger instance;

	/// <summary>
	/// Grows with every call and is never trimmed.
	/// </summary>
	public string logs;

	public void Awake()
	{
		instance = this;
	}

	public virtual void Log(string log)
	{
		string text = Time.frameCount + ": " + log;
		logs = logs + text + "\n";
		// showDebug only controls console output; the text log is always appended.
		if (showDebug)
			Debug.Log(text);
	}

	public virtual void Log(GameObject owner, string log)
	{
		string text = owner.name + ", " + Time.frameCount + ": " + log;
		logs = logs + text + "\n";
		if (showDebug)
			Debug.Log(text);
	}
}
