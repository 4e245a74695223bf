/*
 * Reads the keyboard each frame into right and left flags: D or Right Arrow sets right, and A or
 * Left Arrow sets left.
 */
using UnityEngine;

[System.Serializable]
public class PlayerControls : MonoBehaviour
{
	public bool right;

	public bool left;

	public void Update()
	{
		this.right = Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow);
		this.left = Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow);
	}
}
