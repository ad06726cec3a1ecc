/*
 * Defines Clockwise, CounterClockwise and None as the only instances, since both constructors are
 * private. Values can be compared by reference, and ToString returns the lowercase name.
 */
using System;

public sealed class Winding
{
    public static readonly Winding               Clockwise = new Winding("clockwise");
    public static readonly Winding               CounterClockwise = new Winding("counterclockwise");
    public static readonly Winding               None = new Winding("none");

    private readonly String                      _name;

    private Winding(String name) {
        _name = name;
    }

    // no one can use this constructor
    private Winding() {
    }

    public override String ToString() {
        return _name;
    }
}
