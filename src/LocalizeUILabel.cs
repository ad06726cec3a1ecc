/*
 * Sets the sibling UILabel's text at start to the string found under localizationKey.
 */
using UnityEngine;

public class LocalizeUILabel : MonoBehaviour {
	[SerializeField]
	private string localizationKey;

	void Start () {
		GetComponent<UILabel>().text = Local.STR[localizationKey];
	}
}
