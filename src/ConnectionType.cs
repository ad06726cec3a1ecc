/// <summary>
/// Two connection kinds: a plain Connection or a ModifyNode change.
/// </summary>
public enum ConnectionType {
	Connection,
	ModifyNode
}
