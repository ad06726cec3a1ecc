/// <summary>
/// Holds a fixed list of map numbers in three runs, 100–113, 200–213 and 300–307, in the internal
/// static playableMaps array.
/// </summary>
public class SeismicMapData
{
  internal static readonly int[] playableMaps = new int[]
  {
    100,
    101,
    102,
    103,
    104,
    105,
    106,
    107,
    108,
    109,
    110,
    111,
    112,
    113,
    200,
    201,
    202,
    203,
    204,
    205,
    206,
    207,
    208,
    209,
    210,
    211,
    212,
    213,
    300,
    301,
    302,
    303,
    304,
    305,
    306,
    307
  };
}
