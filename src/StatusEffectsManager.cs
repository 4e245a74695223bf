/*
 * Keeps the list of status effects on a unit and turns their combined effects into attribute
 * values. An incoming effect is merged into an existing one with the same ID, or else added by a
 * coroutine. Removals also go through a coroutine, and then all temporary effects are reapplied. A
 * lock flag is shared by the frame loop and both coroutines, so the list does not change while it
 * is being iterated.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

[System.Serializable]
[RequireComponent(typeof(UnitAttributes))]
public class StatusEffectsManager : MonoBehaviour
{
	public List<StatusEffect> statusEffects;
	
	private UnitAttributes unitAttr;
	/// <summary>
	/// True while the list is being iterated or changed. The add and remove coroutines wait a frame
	/// and retry while it is set.
	/// </summary>
	private bool locked;
	
	private int instanceID;
	/// <summary>
	/// These three callbacks are called directly, so they must be registered before the first add,
	/// remove or stack.
	/// </summary>
	private Action<StatusEffect> onListAdd;
	private Action<StatusEffect> onListRemove;
	private Action<StatusEffect> onSEStack;
	/// <summary>
	/// Rebuilt on each number reapply pass with every number effect gathered from the list.
	/// </summary>
	public List<EffectNumber> allEN;
	
	public virtual void Awake()
	{
		statusEffects = new List<StatusEffect>();
		unitAttr = GetComponent<UnitAttributes>();
	}
	public virtual void Update()
	{
		// The lock is held while each effect's OnFrame runs, and any add or remove requested
		// meanwhile waits. If the lock is already held, this frame's ticks are skipped.
		if (!locked)
		{
			locked = true;
			foreach (StatusEffect effect in statusEffects)
			{
				effect.OnFrame();
			}
			locked = false;
		}
		// P purges the first effect in the list, and R forces a full reapply.
		if (Input.GetKeyDown(KeyCode.P) && statusEffects.Count > 0)
		{
			statusEffects[0].Purge();
		}
		
		if (Input.GetKeyDown(KeyCode.R))
		{
			ReapplyTemporaryEffects();
		}
	}
	public virtual void RegisterListOperationsCallbacks(Action<StatusEffect> onListAdd, Action<StatusEffect> onListRemove, Action<StatusEffect> onSEStack)
	{
		this.onListAdd = onListAdd;
		this.onListRemove = onListRemove;
		this.onSEStack = onSEStack;
	}
	/// <summary>
	/// Effects are matched by ID. A duplicate stacks onto the existing effect, refreshes it, or
	/// both, depending on its two flags, and the incoming object is destroyed in every case. A new
	/// ID goes through the AddStatusEffect coroutine, which adds it at once unless the list is
	/// locked.
	/// </summary>
	public virtual void OnStatusEffectReceive(StatusEffect newSE)
	{
		StatusEffect existing = HasStatusEffectByID(newSE.GetID());
		
		if (existing != null)
		{			
			Debugger.instance.Log(gameObject, "Double SE");
				
			if (existing.stackable)
			{
				existing.Stack();
				onSEStack(newSE);
			}
			
			if (existing.refreshable)
				existing.Refresh();
			
			Destroy(newSE.gameObject);
		}
		else
			StartCoroutine(AddStatusEffect(newSE));
	}
	public virtual IEnumerator RemoveStatusEffect(StatusEffect deadSE)
	{
		// While locked, it waits one frame and starts a fresh coroutine for the retry, repeating
		// until the lock is free.
		if (locked)
		{
			yield return null;
			StartCoroutine(RemoveStatusEffect(deadSE));
		}
		else
		{
			locked = true;
			// Only the first entry with the matching ID is removed. The remove callback runs
			// before the effect's own cleanup and its removal from the list.
			for (int i=0; i<statusEffects.Count; i++)
				if (statusEffects[i].GetID() == deadSE.GetID())
				{
					Debugger.instance.Log(gameObject, "Removed " + deadSE);
					onListRemove(deadSE);
					statusEffects[i].OnRemoveFromManager();
					statusEffects.RemoveAt(i);
					break;
				}
			locked = false;
			// The reapply runs after the lock is released and recalculates every attribute from
			// the remaining effects, so the removed effect's contributions disappear.
			ReapplyTemporaryEffects();
		}
	}
	public virtual UnitAttributes GetUnitAttributes()
	{
		return unitAttr;
	}
	private IEnumerator AddStatusEffect(StatusEffect newSE)
	{
		if (locked)
		{
			yield return null;
			StartCoroutine(AddStatusEffect(newSE));
		}
		else
		{
			locked = true;
			Debugger.instance.Log(gameObject, "Added " + newSE);
			statusEffects.Add(newSE);	
			onListAdd(newSE);
			// The lock is released before SetManager and OnEntry run, so any list change they
			// start is not deferred.
			locked = false;
			newSE.SetManager(this);
			newSE.OnEntry();
		}
	}
	/// <summary>
	/// Number attributes are recalculated before boolean ones.
	/// </summary>
	public virtual void ReapplyTemporaryEffects()
	{
		ReapplyTemporaryEffectsNumber();
		ReapplyTemporaryEffectsBoolean();
	}
	private void ReapplyTemporaryEffectsNumber()
	{
		allEN = new List<EffectNumber>();
		foreach (StatusEffect effect in statusEffects)
		{
			List<EffectNumber> effectNumbers = effect.GetValidEffectsNumberForReapply();
			foreach (EffectNumber effectNumber in effectNumbers)
				allEN.Add(effectNumber);
		}
		List<EffectNumber> matching = new List<EffectNumber>();
		// There is one pass per enum value. With HEALTH 0 and MOVESPEED 1, an effect targeting
		// MOVESPEED appears only in the second call. HEALTH then gets an empty list, which resets
		// it if it had been modified.
		for (int attrIndex=0; attrIndex<Enum.GetValues(typeof(AttrNumberType)).Length; attrIndex++)
		{
			foreach (EffectNumber effectNumber in allEN)	
				if ((int)effectNumber.targetAttr == attrIndex)
					matching.Add(effectNumber);
			unitAttr.RecalculateAttrNumber((AttrNumberType)attrIndex, matching);
			matching.Clear();
		}
	}
	private void ReapplyTemporaryEffectsBoolean()
	{
		// Unlike the number pass, every effect boolean is gathered here, not only those an effect
		// marks valid for reapply.
		List<EffectBoolean> allEB = new List<EffectBoolean>();
		foreach (StatusEffect effect in statusEffects)
		{
			List<EffectBoolean> effectBooleans = effect.GetEffectsBoolean();
			foreach (EffectBoolean effectBoolean in effectBooleans)
				allEB.Add(effectBoolean);
		}
		List<EffectBoolean> matching = new List<EffectBoolean>();
		for (int attrIndex=0; attrIndex<Enum.GetValues(typeof(AttrBooleanType)).Length; attrIndex++)
		{
			foreach (EffectBoolean effectBoolean in allEB)
				if ((int)effectBoolean.targetAttr == attrIndex)
					matching.Add(effectBoolean);
			unitAttr.RecalculateAttrBoolean((AttrBooleanType)attrIndex, matching);
			matching.Clear();
		}
	}
	/// <summary>
	/// Returns the first effect with the given ID, or null.
	/// </summary>
	private StatusEffect HasStatusEffectByID(int id)
	{
		foreach (StatusEffect effect in statusEffects)
			if (effect.GetID() == id)
			{
				return effect;
			}
		return null;
	}
}
