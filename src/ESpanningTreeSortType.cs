/// <summary>
/// Two spanning tree sort orders, Min and Max.
/// </summary>
public enum ESpanningTreeSortType {
	Min,
	Max
}
