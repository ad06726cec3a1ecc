/// <summary>
/// Graph debug display modes: Areas, G, H, F, Penalty, Connections and Tags.
/// </summary>
public enum GraphDebugMode {
	Areas,
	G, H, F,
	Penalty,
	Connections,
	Tags
}
