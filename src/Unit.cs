/*
 * Base unit component whose OnStun hook does nothing unless overridden.
 */
using UnityEngine;

[System.Serializable]
public class Unit : MonoBehaviour
{
	public virtual void OnStun(bool active)
	{
	}
}
