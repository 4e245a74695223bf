/*
 * Holds a numeric attribute whose current value is rebuilt from a base value and a list of number
 * effects, clamped between a floor and a roof. Permanent changes rewrite the base value itself, so
 * they survive later recalculations.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AttrNumber
{
	public AttrNumberType type;

	public double baseValue;

	public double roofLimit;

	public double floorLimit;

	public double currentValue;

	/// <summary>
	/// Set only by Reset and cleared by ModifyPermanently and Recalculate, so IsBaseValue reports
	/// this flag rather than comparing values.
	/// </summary>
	private bool reseted;

	public virtual double GetCurrentValue()
	{
		return currentValue;
	}

	public virtual void Reset()
	{
		reseted = true;
		currentValue = baseValue;
	}

	public virtual bool IsBaseValue()
	{
		return reseted;
	}

	/// <summary>
	/// A SUM adds to the base value and a MULTIPLY multiplies it, then the base value is clamped.
	/// For example, base 95 with SUM 10 and roof 100 gives 100.
	/// </summary>
	public virtual void ModifyPermanently(EffectNumber effect)
	{
		reseted = false;
		if (effect.type == EffectNumberType.SUM)
			baseValue += effect.value;
		else if (effect.type == EffectNumberType.MULTIPLY)
			baseValue *= effect.value;
		if (baseValue > roofLimit)
			baseValue = roofLimit;
		if (baseValue < floorLimit)
			baseValue = floorLimit;
	}

	public virtual void Recalculate(List<EffectNumber> effects)
	{
		reseted = false;
		List<EffectNumber> sum = new List<EffectNumber>();
		List<EffectNumber> multiply = new List<EffectNumber>();
		for (int j = 0; j < effects.Count; j++)
		{
			// Any type other than SUM goes into the multiply group.
			if (effects[j].type == EffectNumberType.SUM)
				sum.Add(effects[j]);
			else
				multiply.Add(effects[j]);
		}
		// All multiplies are applied before any sums. For example, base 10 with a MULTIPLY of 2 at
		// 2 stacks (factor 4) and a SUM of 5 at 3 stacks gives 10*4+15 = 55, then the result is
		// clamped. A permanent multiply also scales the base by the full factor, while a permanent
		// sum adds its value once.
		currentValue = baseValue;
		foreach (EffectNumber multiplyEffect in multiply)
		{
			double factor = multiplyEffect.value;
			for (int j = 1; j < multiplyEffect.stacks; j++)
				factor *= multiplyEffect.value;
			currentValue *= factor;
			if (multiplyEffect.permanent)
				baseValue *= factor;
		}
		foreach (EffectNumber sumEffect in sum)
		{
			currentValue += sumEffect.value * sumEffect.stacks;
			if (sumEffect.permanent)
				baseValue += sumEffect.value;
		}
		if (currentValue > roofLimit)
			currentValue = roofLimit;
		if (currentValue < floorLimit)
			currentValue = floorLimit;
	}
}
