/*
 * Effect that sets one boolean attribute of a unit to a given value.
 */
using UnityEngine;

[System.Serializable]
public class EffectBoolean : Effect
{
	public AttrBooleanType targetAttr;

	public bool value;
}
