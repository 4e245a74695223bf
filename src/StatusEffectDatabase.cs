/*
 * Registry of top-level status-effect templates found under this object, reached through a static
 * instance. Lookups by object name return a new copy of the template.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class StatusEffectDatabase : MonoBehaviour
{
	public List<StatusEffect> SEs;

	[System.NonSerialized]
	[HideInInspector]
	public static StatusEffectDatabase instance;

	public void Awake()
	{
		instance = this;
	}

	public void Start()
	{
		// Filled in Start, and only with top-level effects; children are reached through their
		// parents.
		SEs = new List<StatusEffect>();
		foreach (StatusEffect se in GetComponentsInChildren<StatusEffect>())
		{
			if (!se.isChild)
				SEs.Add(se);
		}
	}

	/// <summary>
	/// The first name match wins; null is returned when no template matches.
	/// </summary>
	public virtual StatusEffect GetSE(string targetName)
	{
		for (int index = 0; index < SEs.Count; index++)
		{
			if (SEs[index].gameObject.name == targetName)
				return InstantiateSE(index);
		}
		return null;
	}

	private StatusEffect InstantiateSE(int index)
	{
		StatusEffect statusEffect = Object.Instantiate(SEs[index]);
		// The id is private and not serialized by Unity, so Instantiate does not copy it and it is
		// set again here.
		statusEffect.SetID(SEs[index].GetID());
		return statusEffect;
	}
}
