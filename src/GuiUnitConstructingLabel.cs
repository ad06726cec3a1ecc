/*
 * A world-anchored label that counts down whole seconds of construction time and destroys its
 * GameObject once the count reaches 1 or less.
 */
using System;
using System.Collections;
using UnityEngine;

public class GuiUnitConstructingLabel : GuiWorldTransform
{
	[SerializeField]
	private UILabel label;

	private float countDown;

	private IEnumerator CountDown()
	{
		// Waits one frame before the first text is shown.
		yield return 0;
		while (Application.isPlaying)
		{
			if (this.CheckLifeTime())
			{
				break;
			}
			this.label.text = string.Empty + this.countDown + "\n" + Local.STR["BuildingHardware"];
			yield return new WaitForSeconds(1f);
			float count = this.countDown;
			this.countDown = count - 1f;
		}
		yield break;
	}

	/// <summary>
	/// For example, a time of 3 shows 3 and then 2, and the object is destroyed about two seconds
	/// after the start.
	/// </summary>
	public void SetTime(float time)
	{
		this.countDown = time;
		base.StartCoroutine(this.CountDown());
	}

	private bool CheckLifeTime()
	{
		if (this.countDown <= 1f)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return true;
		}
		return false;
	}
}
