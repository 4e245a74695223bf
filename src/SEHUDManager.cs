/*
 * Keeps one HUD element per visible status effect. It subscribes to the target manager's add,
 * remove and stack callbacks, creating, destroying or refreshing elements to match.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SEHUDManager : MonoBehaviour
{
	public StatusEffectsManager targetSEManager;

	public GameObject SEHUDPrefab;

	public List<SEHUD> SEHUDs;

	public void Start()
	{
		SEHUDs = new List<SEHUD>();
		targetSEManager.RegisterListOperationsCallbacks(OnListAdd, OnListRemove, OnSEStack);
	}

	public virtual void OnListAdd(StatusEffect newSE)
	{
		// Instant effects and effects with showHUD off get no element.
		if (!newSE.IsInstant() && newSE.showHUD)
			SEHUDs.Add(InstantiateSEHUD(newSE));
	}

	public virtual void OnListRemove(StatusEffect deadSE)
	{
		foreach (SEHUD se in SEHUDs)
		{
			// Matches by ID and instance, so only the HUD of that exact copy is removed.
			if (se.targetSE.IsEqual(deadSE))
			{
				Destroy(se.gameObject);
				SEHUDs.RemoveAt(SEHUDs.IndexOf(se));
				// The break ends the loop right after the list is modified, so the enumeration
				// does not continue over the changed list.
				break;
			}
		}
	}

	public virtual void OnSEStack(StatusEffect stackedSE)
	{
		foreach (SEHUD se in SEHUDs)
		{
			// Matches by ID only, so every element for an effect with the same ID updates its
			// count.
			if (se.targetSE.GetID() == stackedSE.GetID())
				se.UpdateStack();
		}
	}

	public virtual SEHUD InstantiateSEHUD(StatusEffect targetSE)
	{
		SEHUD newSEHUD = GameObject.Instantiate(SEHUDPrefab).GetComponent<SEHUD>();
		// false keeps the prefab's local layout under this parent.
		newSEHUD.transform.SetParent(this.transform, false);
		newSEHUD.SetSE(targetSE);
		return newSEHUD;
	}
}
