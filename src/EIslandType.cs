/// <summary>
/// Three island shape options: Radial, Perlin and Square.
/// </summary>
public enum EIslandType {
	Radial,
	Perlin,
	Square
}
