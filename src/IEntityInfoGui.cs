/*
 * Info panel contract setting a unit icon, a description and a top text with an owner name.
 */
using UnityEngine;

public interface IEntityInfoGui {
	void SetUnitIcon (UnitIcon value);
	void SetDescription (string headline, string blocktext);
	void SetTopText (string headline, string ownerName);
}
