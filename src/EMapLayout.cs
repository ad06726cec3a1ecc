/// <summary>
/// Four map layouts that vary island count, size and placement.
/// </summary>
public enum EMapLayout {
	ManySmallIslands,
	FewBigIslandsNearMiddle,
	FewSmallIslandsNearEdges,
	OneBigIslandNearMiddle
}
