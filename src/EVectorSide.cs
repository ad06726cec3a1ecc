/// <summary>
/// Side of a vector something lies on: None, Left or Right.
/// </summary>
public enum EVectorSide {
	None,
	Left,
	Right
}
