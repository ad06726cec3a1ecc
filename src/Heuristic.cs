using Pathfinding.Util;

/** Determines how the heuristic cost shall be calculated. */
public enum Heuristic {
	/** Manhattan distance */
	Manhattan,
	/** Diagonal distance */
	DiagonalManhattan,
	/** Also called Euclidean distance */
	Euclidean,
	/** Use no heuristic at all. This causes the algorithm to degenerate to dijkstra's algorithm or breadth-first search */
	None
}
