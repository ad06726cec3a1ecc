/*
 * Four point distribution modes: Random, Relaxed, Square and Hexagon.
 */
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins.Core;
using Pathfinding;
using Pathfinding.Util;
using UnityEngine;

public enum EPointType {
	Random,
	Relaxed,
	Square,
	Hexagon
}
