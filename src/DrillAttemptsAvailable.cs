/*
 * Drill attempt allowances: two, three or unlimited attempts.
 */
using UnityEngine;

public enum DrillAttemptsAvailable
{
	Two,
	Three,
	Unlimited
}
