/// <summary>
/// Eighteen biome categories, from Ocean and Ice through forests to SubtropicalDesert.
/// </summary>
public enum EBiome {
	Ocean,
	Marsh,
	Ice,
	Lake,
	Beach,
	Snow,
	Tundra,
	Bare,
	Scorched,
	Taiga,
	Shrubland,
	TemperateDesert,
	TemperateRainForest,
	TemperateDeciduousForest,
	Grassland,
	TropicalRainForest,
	TropicalSeasonalForest,
	SubtropicalDesert
}
