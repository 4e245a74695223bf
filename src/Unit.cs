using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Base unit component; reacts to stun changes pushed by UnitAttributes.
/// </summary>
[System.Serializable]
public class Unit : MonoBehaviour
{
	public Unit() {}
	
	/// <summary>
	/// Called with the new stun state on every boolean recalculation or reset of STUN.
	/// </summary>
	public virtual void OnStun(bool active)
	{
	}
	
	public virtual void Main()
	{
	}
}
