/*
 * Holds a true/false attribute with a base value and a current value. The current value is rebuilt
 * from the base value whenever boolean effects are recalculated.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AttrBoolean
{
	public AttrBooleanType type;

	public bool baseValue;

	public bool currentValue;

	public virtual bool GetCurrentValue()
	{
		return currentValue;
	}

	public virtual void Reset()
	{
		currentValue = baseValue;
	}

	public virtual bool IsBaseValue()
	{
		return currentValue == baseValue;
	}

	public virtual void Recalculate(List<EffectBoolean> effects)
	{
		currentValue = baseValue;
		// The result starts from the base value, and each true effect sets it to true. The first
		// false effect forces false and stops the loop, so false always wins. With no effects, the
		// base value is kept.
		foreach (EffectBoolean e in effects)
		{
			if (!e.value)
			{
				currentValue = false;
				break;
			}
			currentValue = e.value;
		}
		Debugger.instance.Log(type.ToString() + ", " + currentValue);
	}
}
