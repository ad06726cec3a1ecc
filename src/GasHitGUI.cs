/*
 * Destroys its own GameObject whenever DestroyMe is called.
 */
using UnityEngine;

public class GasHitGUI : MonoBehaviour
{
	public void DestroyMe()
	{
		Destroy(this.gameObject);
	}
}
