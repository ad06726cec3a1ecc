/*
 * Drill platform kinds: used or new jack-ups and semi-subs, plus DeepDrill.
 */
using UnityEngine;

public enum DrillPlatformType
{
	UsedJackUp,
	NewJackUp,
	UsedSemiSub,
	NewSemiSub,		
	DeepDrill
}
