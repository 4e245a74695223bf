/*
 * Holds a unit's number and boolean attributes and mirrors their current values into public
 * primitive fields. The status effect manager calls the Recalculate methods once per attribute
 * type, passing the effects that target it. Each one finds the matching attribute entry,
 * recalculates or resets it, and copies the result to health, moveSpeed or stun. A stun value is
 * also passed on to the Unit component.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public enum ApplyMode
{
	ENTRY = 0,TICK = 1,LEAVE = 2
}
[System.Serializable]
public enum AttrBooleanType
{
	STUN = 0
}
[System.Serializable]
public enum AttrNumberType
{
	HEALTH = 0,
	MOVESPEED = 1
}
[System.Serializable]
public enum EffectNumberType
{
	SUM = 0,
	MULTIPLY = 1
}
[System.Serializable]
public enum StatusEffectDurationType
{
	INSTANT = 0,
	OVERTIME = 1,
	PERMANENT = 2
}
[System.Serializable]
[RequireComponent(typeof(StatusEffectsManager))]
[RequireComponent(typeof(Unit))]
public class UnitAttributes : MonoBehaviour
{
	public List<AttrNumber> numbers;
	public List<AttrBoolean> booleans;
	[Header("Primitives")]
	public double health;
	public double moveSpeed;
	public bool stun;
	
	private Unit unit;
	
	/// <summary>
	/// Each attribute starts from its reset value. The unit is fetched first because updating the
	/// stun primitive calls OnStun on it.
	/// </summary>
	public virtual void Start()
	{
		unit = GetComponent<Unit>();
		
		foreach (AttrNumber attrNumber in numbers)
		{
			attrNumber.Reset();
			UpdatePrimitiveNumber(attrNumber);
		}
		
		foreach (AttrBoolean attrBoolean in booleans)
		{
			attrBoolean.Reset();
			UpdatePrimitiveBoolean(attrBoolean);
		}
	}
	/// <summary>
	/// Linear search that returns the first entry of the type, or null if the list has none.
	/// </summary>
	private AttrNumber GetAttrNumber(AttrNumberType targetType)
	{
		foreach (AttrNumber attrNumber in numbers)
			if (attrNumber.type == targetType)
				return attrNumber;
		return null;
	}
	private AttrBoolean GetAttrBoolean(AttrBooleanType targetType)
	{
		foreach (AttrBoolean attrBoolean in booleans)
			if (attrBoolean.type == targetType)
				return attrBoolean;
		return null;
	}
	public virtual void RecalculateAttrNumber(AttrNumberType type, List<EffectNumber> effectsNumber)
	{
		// Types with no entry in the list are ignored. An attribute already at its base value with
		// no effects is left alone, and one with no effects but a modified value is reset.
		// Otherwise it is recalculated from the given effects.
		AttrNumber attr = GetAttrNumber(type);
		
		if (attr == null)
			return;
		
		if (attr.IsBaseValue() && effectsNumber.Count == 0)
			return;
		
		if (effectsNumber.Count > 0)
			attr.Recalculate(effectsNumber);
		else
			attr.Reset();
		
		UpdatePrimitiveNumber(attr);
	}
	public virtual void RecalculateAttrBoolean(AttrBooleanType type, List<EffectBoolean> effectsBoolean)
	{
		AttrBoolean attr = GetAttrBoolean(type);
		
		if (attr == null)
			return;
		
		if (attr.IsBaseValue() && effectsBoolean.Count == 0)
			return;
		
		if (effectsBoolean.Count > 0)
			attr.Recalculate(effectsBoolean);
		else
			attr.Reset();
		
		UpdatePrimitiveBoolean(attr);
	}
	public virtual void ModifyNumberPermanently(EffectNumber effect)
	{
		// This method does not update the primitive fields. They change only when a later
		// recalculation or reset of this attribute runs.
		AttrNumber attr = GetAttrNumber(effect.targetAttr);
		if (attr == null)
			return;
		attr.ModifyPermanently(effect);
	}
	private void UpdatePrimitiveNumber(AttrNumber attr)
	{
		AttrNumberType t = attr.type;
		if (t == AttrNumberType.HEALTH)
			health = attr.GetCurrentValue();
		else if (t == AttrNumberType.MOVESPEED)
			moveSpeed = attr.GetCurrentValue();
	}
	private void UpdatePrimitiveBoolean(AttrBoolean attr)
	{
		AttrBooleanType t = attr.type;
		// OnStun is called on every stun update, including at Start, whether or not the value
		// changed.
		if (t == AttrBooleanType.STUN)
		{
			stun = attr.GetCurrentValue();
			unit.OnStun(stun);
		}
	}
}
