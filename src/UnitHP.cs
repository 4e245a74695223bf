/*
 * Each frame, keeps a text label 1.5 units above its owner and shows the owner's health.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class UnitHP : MonoBehaviour
{
	public Transform owner;

	public UnitAttributes attr;

	public void Update()
	{
		transform.position = owner.position;
		Vector3 position = transform.position;
		position.y = position.y + 1.5f;
		transform.position = position;
		// Health is read from the owner's UnitAttributes on every frame.
		GetComponent<Text>().text = string.Empty + owner.GetComponent<UnitAttributes>().health;
	}
}
