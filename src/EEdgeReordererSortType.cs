/*
 * Two sort choices for an edge reorderer: by Vertex or by Site.
 */
using Pathfinding;

public enum EEdgeReordererSortType {
	Vertex,
	Site
}
