/*
 * Effect that adds to or multiplies one numeric attribute. It can be stacked and can grow by its
 * own starting value.
 */
using UnityEngine;

[System.Serializable]
public class EffectNumber : Effect
{
	public EffectNumberType type;

	public AttrNumberType targetAttr;

	public double value;

	public bool permanent;

	/// <summary>
	/// Captured from value in Awake; Reset restores it and IncreaseValue grows by it.
	/// </summary>
	private double baseValue;

	[HideInInspector]
	public int stacks;

	public void Awake()
	{
		stacks = 1;
		baseValue = value;
	}

	public virtual void StackForTemporary()
	{
		if (!permanent)
			stacks++;
	}

	public virtual void Reset()
	{
		value = baseValue;
	}

	/// <summary>
	/// SUM grows linearly and MULTIPLY grows geometrically. For example, a SUM of 3 becomes 6 and
	/// then 9, while a MULTIPLY of 2 becomes 4 and then 8.
	/// </summary>
	public virtual void IncreaseValue()
	{
		if (type == EffectNumberType.SUM)
			value += baseValue;
		else if (type == EffectNumberType.MULTIPLY)
			value *= baseValue;
	}

	public override string ToString()
	{
		return this.gameObject.name;
	}
}
