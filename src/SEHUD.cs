/*
 * Shows one status effect as an icon with a stack count. For timed effects, the icon drains as the
 * timer runs.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class SEHUD : MonoBehaviour
{
	public Image icon;

	public Text stack;

	[HideInInspector]
	public StatusEffect targetSE;

	public void Start()
	{
		stack.text = string.Empty;
	}

	public void Update()
	{
		// For example, a timer of 2 with a duration of 8 leaves the icon 75% filled.
		if (targetSE.IsOverTime())
			icon.fillAmount = 1 - targetSE.timerDuration / targetSE.duration;
	}

	public virtual void SetSE(StatusEffect targetSE)
	{
		this.targetSE = targetSE;
		UpdateIcon();
		UpdateStack();
	}

	public virtual void UpdateIcon()
	{
		icon.color = targetSE.color;
		if (targetSE.icon)
		{
			icon.sprite = targetSE.icon;
			// The sprite goes both to the icon field and to the Image on this object.
			GetComponent<Image>().sprite = targetSE.icon;
		}
	}

	public virtual void UpdateStack()
	{
		// A single stack shows no number.
		if (targetSE.currentStacks > 1)
			stack.text = targetSE.currentStacks + string.Empty;
	}
}
