/*
 * A struct of four uint fields and an interface exposing a Point coordinate.
 */
using Pathfinding;
using Pathfinding.Util;

internal struct ABCDStruct {
	public uint A;
	public uint B;
	public uint C;
	public uint D;
}

internal interface ICoord {
	Point Coord { get; }
}
