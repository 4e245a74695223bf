/*
 * Runs one status effect on a unit through its lifecycle. OnEntry, then OnFrame each frame, then
 * Expire and OnLeave. Along the way it applies permanent number effects, forwards child status
 * effects and runs periodic ticks, all through the StatusEffectsManager set by SetManager.
 * Temporary values are not written here: after each change it asks the manager to reapply
 * temporary effects, which reads GetValidEffectsNumberForReapply. Stacking and refreshing change
 * the stack counts and tick values of its number effects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class StatusEffect : Effect
{
	/// <summary>
	/// May mix number effects, boolean effects and nested status effects; the Get methods below
	/// filter by type.
	/// </summary>
	public List<Effect> myEffects = new List<Effect>();

	public StatusEffectDurationType durationType;

	public Sprite icon;

	public Color color;

	public bool isChild;

	public bool showHUD;

	public bool canDestroy;

	public float duration;

	/// <summary>
	/// Elapsed seconds, advanced only for over-time effects.
	/// </summary>
	public float timerDuration;

	private bool expired;

	public bool useTicks;

	[Range(3f, 10f)]
	public int totalTicks;

	[Range(0.1f, 5f)]
	public float delayInSecs;

	private float timerTick;

	private int ticksDone;

	public bool refreshable;

	public bool stackable;

	public int stackIncrease;

	public int currentStacks;

	public int maxStacks;

	/// <summary>
	/// Built once in Awake, so effects added to myEffects later are not seen here.
	/// </summary>
	private List<EffectNumber> permanentENs;

	public bool hasPermanentENs;

	public bool hasSEChildren;

	private StatusEffectsManager manager;

	public void Awake()
	{
		currentStacks = 1;
		// A child starts non-destroyable until its parent frees it.
		canDestroy = !isChild;
		if (useTicks && !IsPermanent())
			CalculateTickDelay();
		InitializeListsAndBooleans();
	}

	private void InitializeListsAndBooleans()
	{
		permanentENs = GetPermanentEffectsNumber();
		hasPermanentENs = permanentENs.Count > 0;
		hasSEChildren = GetStatusEffects().Count > 0;
	}

	/// <summary>
	/// Spreads the ticks over the duration, counting the tick at entry. For example, duration 4
	/// with 5 ticks gives a delay of 1. With fewer than 3 ticks, one delay spans the whole
	/// duration.
	/// </summary>
	private void CalculateTickDelay()
	{
		if (totalTicks >= 3)
			delayInSecs = duration / (totalTicks - 1);
		else
			delayInSecs = duration;
	}

	/// <summary>
	/// The order is permanent entry effects, then child entry effects, then either the first tick
	/// or a plain reapply. An instant effect expires within the same call, so its leave step also
	/// runs here.
	/// </summary>
	public virtual void OnEntry()
	{
		if (hasPermanentENs)
			ApplyPermanentEffectsNumber(ApplyMode.ENTRY);
		if (hasSEChildren)
			SendStatusEffectsToManager(ApplyMode.ENTRY);
		if (useTicks)
			Tick();
		else
			manager.ReapplyTemporaryEffects();
		if (IsInstant())
			Expire();
	}

	/// <summary>
	/// The leave step of a ticking effect runs one last tick before the effect is removed.
	/// </summary>
	public virtual void OnLeave()
	{
		if (hasPermanentENs)
			ApplyPermanentEffectsNumber(ApplyMode.LEAVE);
		if (hasSEChildren)
			SendStatusEffectsToManager(ApplyMode.LEAVE);
		if (useTicks)
			Tick();
		RemoveFromManager();
	}

	public virtual void OnFrame()
	{
		// The expired flag stops the timer from calling Expire more than once.
		if (IsOverTime() && !expired)
		{
			timerDuration += Time.deltaTime;
			if (timerDuration > duration)
				Expire();
		}
		// Ticks stop after totalTicks unless the effect is permanent, which ticks forever.
		if (useTicks && (ticksDone < totalTicks || IsPermanent()))
		{
			timerTick += Time.deltaTime;
			if (timerTick > delayInSecs)
			{
				Tick();
				timerTick = 0;
			}
		}
	}

	/// <summary>
	/// The tick is counted first, so tick values grow from the second tick on. Temporary effects
	/// are reapplied only while ticks remain or the effect is permanent.
	/// </summary>
	public virtual void Tick()
	{
		ticksDone++;
		if (hasPermanentENs)
			ApplyPermanentEffectsNumber(ApplyMode.TICK);
		if (hasSEChildren)
			SendStatusEffectsToManager(ApplyMode.TICK);
		if (ticksDone > 1)
			IncreaseTemporaryTickEffectsNumber();
		if (ticksDone < totalTicks || IsPermanent())
			manager.ReapplyTemporaryEffects();
	}

	public virtual void Stack()
	{
		// For example, 2 stacks with an increase of 2 and a max of 3 gives 3, so the loop runs
		// once.
		int previousStacks = currentStacks;
		currentStacks += stackIncrease;
		if (currentStacks > maxStacks)
			currentStacks = maxStacks;
		// Only a real gain in stacks applies anything, so a stack at maxStacks is a no-op. Each stack
		// gained also re-applies the permanent entry effects.
		if (currentStacks - previousStacks > 0)
		{
			for (int j = previousStacks; j < currentStacks; j++)
			{
				StackEffectsNumber();
				if (hasPermanentENs)
					ApplyPermanentEffectsNumber(ApplyMode.ENTRY);
			}
			manager.ReapplyTemporaryEffects();
		}
	}

	public virtual void Refresh()
	{
		// Restarts duration, tick counts and temporary tick values and runs the whole entry again,
		// including its permanent and child effects.
		timerDuration = 0;
		ticksDone = 0;
		timerTick = 0;
		ResetTemporaryTickEffectsNumber();
		OnEntry();
	}

	/// <summary>
	/// Sets the flag before OnLeave so OnFrame stops timing.
	/// </summary>
	public virtual void Expire()
	{
		expired = true;
		OnLeave();
	}

	/// <summary>
	/// Removes the effect without running any leave effects.
	/// </summary>
	public virtual void Purge()
	{
		RemoveFromManager();
	}

	public void SetManager(StatusEffectsManager manager)
	{
		this.manager = manager;
	}

	/// <summary>
	/// Linear search; an empty list gives false.
	/// </summary>
	private bool IsInList(AttrNumberType target, List<AttrNumberType> types)
	{
		foreach (AttrNumberType type in types)
		{
			if (type == target)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Only effects whose mode matches are applied. A reapply follows so current values reflect the
	/// new base values.
	/// </summary>
	private void ApplyPermanentEffectsNumber(ApplyMode mode)
	{
		for (int j = 0; j < permanentENs.Count; j++)
		{
			EffectNumber permanentEN = permanentENs[j];
			if (permanentEN.mode == mode)
				manager.GetUnitAttributes().ModifyNumberPermanently(permanentEN);
		}
		manager.ReapplyTemporaryEffects();
	}

	private void SendStatusEffectsToManager(ApplyMode mode)
	{
		List<StatusEffect> seList = GetStatusEffects();
		for (int j = 0; j < seList.Count; j++)
		{
			StatusEffect se = seList[j];
			if (se.mode == mode)
				manager.OnStatusEffectReceive(se);
		}
	}

	/// <summary>
	/// Only temporary tick effects grow; permanent ones are left alone.
	/// </summary>
	private void IncreaseTemporaryTickEffectsNumber()
	{
		List<EffectNumber> effectsNumber = GetEffectsNumber();
		for (int i = 0; i < effectsNumber.Count; i++)
		{
			EffectNumber effectNumber = effectsNumber[i];
			if (effectNumber.mode == ApplyMode.TICK && !effectNumber.permanent)
				effectNumber.IncreaseValue();
		}
	}

	/// <summary>
	/// Called on refresh, so the restarted ticks grow from the base value again.
	/// </summary>
	private void ResetTemporaryTickEffectsNumber()
	{
		List<EffectNumber> effectsNumber = GetEffectsNumber();
		for (int i = 0; i < effectsNumber.Count; i++)
		{
			EffectNumber effectNumber = effectsNumber[i];
			if (effectNumber.mode == ApplyMode.TICK && !effectNumber.permanent)
				effectNumber.Reset();
		}
	}

	/// <summary>
	/// Temporary entry and tick effects gain a stack. A permanent tick effect grows its value
	/// instead, and continue skips stacking it.
	/// </summary>
	private void StackEffectsNumber()
	{
		List<EffectNumber> effectsNumber = GetEffectsNumber();
		for (int j = 0; j < effectsNumber.Count; j++)
		{
			EffectNumber effectNumber = effectsNumber[j];
			if (effectNumber.mode == ApplyMode.ENTRY)
			{
				if (!effectNumber.permanent)
					effectNumber.StackForTemporary();
			}
			else if (effectNumber.mode == ApplyMode.TICK)
			{
				if (effectNumber.permanent)
				{
					effectNumber.IncreaseValue();
					continue;
				}
				effectNumber.StackForTemporary();
			}
		}
	}

	/// <summary>
	/// The manager's removal runs as a coroutine on this component. Children are then moved to this
	/// object's parent and made destroyable, so they outlive this effect.
	/// </summary>
	private void RemoveFromManager()
	{
		StartCoroutine(manager.RemoveStatusEffect(this));
		FreeChildren();
	}

	private void FreeChildren()
	{
		List<StatusEffect> statusEffects = GetStatusEffects();
		for (int j = 0; j < statusEffects.Count; j++)
		{
			StatusEffect statusEffect = statusEffects[j];
			statusEffect.transform.SetParent(transform.parent);
			statusEffect.canDestroy = true;
		}
	}

	public virtual bool IsInstant()
	{
		return durationType == StatusEffectDurationType.INSTANT;
	}

	public virtual bool IsPermanent()
	{
		return durationType == StatusEffectDurationType.PERMANENT;
	}

	public virtual bool IsOverTime()
	{
		return durationType == StatusEffectDurationType.OVERTIME;
	}

	/// <summary>
	/// Copies from the database share an ID but differ in instance ID, so both must match.
	/// </summary>
	public virtual bool IsEqual(StatusEffect otherSE)
	{
		return GetID() == otherSE.GetID() && GetInstanceID() == otherSE.GetInstanceID();
	}

	/// <summary>
	/// Objects with canDestroy off, such as attached children, survive removal.
	/// </summary>
	public virtual void OnRemoveFromManager()
	{
		if (canDestroy)
			Destroy(gameObject);
	}

	public virtual List<EffectNumber> GetEffectsNumber()
	{
		List<EffectNumber> list = new List<EffectNumber>();
		foreach (Effect effect in myEffects)
		{
			EffectNumber effectNumber = effect as EffectNumber;
			// Unity's bool conversion skips entries that are null or destroyed.
			if (effectNumber)
				list.Add(effectNumber);
		}
		return list;
	}

	public virtual List<EffectBoolean> GetEffectsBoolean()
	{
		List<EffectBoolean> list = new List<EffectBoolean>();
		foreach (Effect effect in myEffects)
		{
			EffectBoolean effectBoolean = effect as EffectBoolean;
			if (effectBoolean)
				list.Add(effectBoolean);
		}
		return list;
	}

	public virtual List<StatusEffect> GetStatusEffects()
	{
		List<StatusEffect> list = new List<StatusEffect>();
		foreach (Effect effect in myEffects)
		{
			StatusEffect statusEffect = effect as StatusEffect;
			if (statusEffect)
				list.Add(statusEffect);
		}
		return list;
	}

	public virtual List<EffectNumber> GetPermanentEffectsNumber()
	{
		List<EffectNumber> list = new List<EffectNumber>();
		List<EffectNumber> effectsNumber = GetEffectsNumber();
		foreach (EffectNumber effectNumber in effectsNumber)
		{
			if (effectNumber.permanent)
				list.Add(effectNumber);
		}
		return list;
	}

	public virtual List<EffectNumber> GetTemporaryEffectsNumber()
	{
		List<EffectNumber> list = new List<EffectNumber>();
		List<EffectNumber> effectsNumber = GetEffectsNumber();
		foreach (EffectNumber effectNumber in effectsNumber)
		{
			if (!effectNumber.permanent)
				list.Add(effectNumber);
		}
		return list;
	}

	/// <summary>
	/// Temporary entry effects are always included; temporary tick effects only when the effect
	/// uses ticks.
	/// </summary>
	public virtual List<EffectNumber> GetValidEffectsNumberForReapply()
	{
		List<EffectNumber> list = new List<EffectNumber>();
		foreach (EffectNumber effectsNumber in GetEffectsNumber())
		{
			if (effectsNumber.permanent)
				continue;
			if (effectsNumber.mode == ApplyMode.ENTRY)
				list.Add(effectsNumber);
			if (useTicks && effectsNumber.mode == ApplyMode.TICK)
				list.Add(effectsNumber);
		}
		return list;
	}
}
