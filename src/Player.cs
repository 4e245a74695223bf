/*
 * Moves the unit sideways from the flags set by PlayerControls, at the unit's moveSpeed. It also
 * sends test status effects on key presses. Each test fetches a fresh copy of the named effect
 * from the database and hands it to the StatusEffectsManager on the same object.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(UnitAttributes))]
[RequireComponent(typeof(PlayerControls))]
public class Player : MonoBehaviour
{
	private PlayerControls controls;

	private UnitAttributes attr;

	public string se;

	public string se2;

	/// <summary>
	/// Components are cached in Start, so Update must not run before Start.
	/// </summary>
	public void Start()
	{
		controls = GetComponent<PlayerControls>();
		attr = GetComponent<UnitAttributes>();
	}

	public void Update()
	{
		// The test keys are checked before the stun check, so they still work while stunned.
		if (Input.GetKeyDown(KeyCode.T))
			Tests();
		if (Input.GetKeyDown(KeyCode.Y))
			Tests2();
		if (attr.stun)
			return;
		// Movement is scaled by deltaTime, so speed is per second. When both directions are held,
		// the right move and then the left move of equal size cancel out.
		if (controls.right)
		{
			double newX = transform.position.x + attr.moveSpeed * Time.deltaTime;
			Vector3 position = transform.position;
			position.x = (float)newX;
			transform.position = position;
		}
		if (controls.left)
		{
			double newX = transform.position.x - attr.moveSpeed * Time.deltaTime;
			Vector3 position = transform.position;
			position.x = (float)newX;
			transform.position = position;
		}
	}

	public virtual void Tests()
	{
		StatusEffect tempSE = StatusEffectDatabase.instance.GetSE(se);
		GetComponent<StatusEffectsManager>().OnStatusEffectReceive(tempSE);
	}

	public virtual void Tests2()
	{
		StatusEffect tempSE = StatusEffectDatabase.instance.GetSE(se2);
		GetComponent<StatusEffectsManager>().OnStatusEffectReceive(tempSE);
	}
}
