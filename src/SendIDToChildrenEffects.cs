/*
 * On Awake, numbers every Effect on this object and its children with IDs 1, 2, 3, and so on, in
 * the order GetComponentsInChildren returns them.
 */
using UnityEngine;

[System.Serializable]
public class SendIDToChildrenEffects : MonoBehaviour
{
	public void Awake()
	{
		int id = 1;
		foreach (Effect effect in GetComponentsInChildren<Effect>())
		{
			effect.SetID(id);
			++id;
		}
	}
}
