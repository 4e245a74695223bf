/*
 * Unit tests of attribute and effect arithmetic on components built directly, with no frame run,
 * so Awake is called by hand where a test needs it.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The tests share the engine's static state (Time, Input, the scene, Debugger.instance).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RuleTests
{
	/// <summary>
	/// Awake runs by hand, since no frame reaches these components; stacks is assigned after it.
	/// </summary>
	private static EffectNumber Number(EffectNumberType type, double value, bool permanent = false, int stacks = 1)
	{
		EffectNumber effect = new GameObject("effect").AddComponent<EffectNumber>();
		effect.type = type;
		effect.value = value;
		effect.permanent = permanent;
		effect.Awake();
		effect.stacks = stacks;
		return effect;
	}

	private static EffectBoolean Flag(bool value)
	{
		EffectBoolean effect = new GameObject("flag").AddComponent<EffectBoolean>();
		effect.value = value;
		return effect;
	}

	private static AttrNumber Attr(double baseValue)
	{
		return new AttrNumber { baseValue = baseValue, floorLimit = 0, roofLimit = 100 };
	}

	[Fact]
	public void AttrNumberAppliesMultipliersBeforeSumsAndStacks()
	{
		AttrNumber attr = Attr(10);
		attr.Recalculate(new List<EffectNumber> { Number(EffectNumberType.SUM, 5), Number(EffectNumberType.MULTIPLY, 2) });
		// Multiplier first: 10 × 2 + 5 = 25.
		Assert.Equal(25, attr.currentValue);
		attr.Recalculate(new List<EffectNumber> { Number(EffectNumberType.MULTIPLY, 1.5, stacks: 3), Number(EffectNumberType.SUM, 2, stacks: 3) });
		// Each stack counts: 10 × 1.5³ + 2 × 3 = 39.75.
		Assert.Equal(10 * 3.375 + 6, attr.currentValue);
		Assert.False(attr.IsBaseValue());
	}

	[Fact]
	public void AttrNumberClampsToFloorAndRoof()
	{
		AttrNumber attr = Attr(10);
		// 10 + 500 clamps to the roof of 100, and 10 − 500 clamps to the floor of 0.
		attr.Recalculate(new List<EffectNumber> { Number(EffectNumberType.SUM, 500) });
		Assert.Equal(100, attr.currentValue);
		attr.Recalculate(new List<EffectNumber> { Number(EffectNumberType.SUM, -500) });
		Assert.Equal(0, attr.currentValue);
		// Permanent changes clamp the base too: 10 × 20 = 200 becomes 100, then 100 − 300 becomes
		// 0.
		attr.ModifyPermanently(Number(EffectNumberType.MULTIPLY, 20));
		Assert.Equal(100, attr.baseValue);
		attr.ModifyPermanently(Number(EffectNumberType.SUM, -300));
		Assert.Equal(0, attr.baseValue);
	}

	[Fact]
	public void AttrBooleanFalseWinsAndNoEffectKeepsBase()
	{
		// Sets Debugger.instance, as no scene is built in this test.
		Debugger.instance = new GameObject("Debugger").AddComponent<Debugger>();
		AttrBoolean attr = new AttrBoolean { baseValue = true };
		// One false among the flags makes the result false; an empty list falls back to the base
		// value true.
		attr.Recalculate(new List<EffectBoolean> { Flag(true), Flag(false), Flag(true) });
		Assert.False(attr.currentValue);
		attr.Recalculate(new List<EffectBoolean>());
		Assert.True(attr.currentValue);
	}

	[Fact]
	public void EffectNumberIncreasesByItsBaseAndStacksOnlyWhenTemporary()
	{
		EffectNumber sum = Number(EffectNumberType.SUM, 2);
		// IncreaseValue adds the initial value again for SUM (2 → 4 → 6) and multiplies by it for
		// MULTIPLY (2 → 4 → 8).
		sum.IncreaseValue();
		sum.IncreaseValue();
		Assert.Equal(6, sum.value);
		EffectNumber multiply = Number(EffectNumberType.MULTIPLY, 2);
		multiply.IncreaseValue();
		multiply.IncreaseValue();
		Assert.Equal(8, multiply.value);
		EffectNumber permanent = Number(EffectNumberType.SUM, 2, permanent: true);
		// A permanent effect keeps 1 stack, while a temporary one goes to 2.
		permanent.StackForTemporary();
		sum.StackForTemporary();
		Assert.Equal(1, permanent.stacks);
		Assert.Equal(2, sum.stacks);
	}

	[Fact]
	public void UnitAttributesIgnoresAnAttributeNotInItsLists()
	{
		UnitAttributes attributes = new GameObject("unit").AddComponent<UnitAttributes>();
		attributes.numbers = new List<AttrNumber>();
		attributes.booleans = new List<AttrBoolean>();
		EffectNumber effect = Number(EffectNumberType.SUM, 3, permanent: true);
		effect.targetAttr = AttrNumberType.MOVESPEED;
		// With empty lists, every call leaves the attributes at their defaults, 0 and false,
		// without throwing.
		attributes.RecalculateAttrNumber(AttrNumberType.MOVESPEED, new List<EffectNumber> { effect });
		attributes.ModifyNumberPermanently(effect);
		attributes.RecalculateAttrBoolean(AttrBooleanType.STUN, new List<EffectBoolean> { Flag(true) });
		Assert.Equal(0, attributes.moveSpeed);
		Assert.False(attributes.stun);
	}
}
