/*
 * Base component for every effect: holds when it applies (its mode) and an integer id assigned
 * through SetID.
 */
using UnityEngine;

[System.Serializable]
public class Effect : MonoBehaviour
{
	public ApplyMode mode;

	private int id;

	public virtual void SetID(int id)
	{
		this.id = id;
	}

	public virtual int GetID()
	{
		return id;
	}
}
