/*
 * Tints a unit's meshes with its owning player's colours at Start, finding that player by walking
 * up from this transform. Primary meshes get the player colour, and secondary meshes get the
 * matching secondary colour from PlayerColorController. Production platforms of player index 0 get
 * yellow instead, and the logos stay visible only for index 0. On low-performance devices, the LOD
 * group is rebuilt from four sets of renderers.
 */
using UnityEngine;

public class PlayerTeamColor : MonoBehaviour
{
    public MeshFilter[] primaryTeamMeshes;
    public MeshFilter[] secondaryTeamMeshes;

    public Color PrimaryTestColor;
    public Color SecondaryTestColor;

    public GameObject[] tordatraLogos;

    public GameObject[] lodGameObjects;

	[SerializeField]
    private bool isProductionPlatform = false;

    void Start()
    {
        //  replace LOD's with one or's
        if (SingletonMonoBehaviour<DevicePerformance>.Instance.level == PerformanceLevel.Low)
        {
            LODGroup lodGroup = GetComponent<LODGroup>();
            // Four levels with screen-height thresholds from 0.75 down to 0.01, so lodGameObjects
            // needs at least four entries.
            LOD[] lods = new LOD[4];
            lods[0] = new LOD(0.75f, lodGameObjects[0].GetComponentsInChildren<Renderer>());
            lods[1] = new LOD(0.55f, lodGameObjects[1].GetComponentsInChildren<Renderer>());
            lods[2] = new LOD(0.35f, lodGameObjects[2].GetComponentsInChildren<Renderer>());
            lods[3] = new LOD(0.01f, lodGameObjects[3].GetComponentsInChildren<Renderer>());
            lodGroup.SetLODS(lods);
            lodGroup.RecalculateBounds();
        }

        // Assumes this object sits under a BasePlayer.
        BasePlayer player = BasePlayer.FindPlayerFromChild(transform);

        for ( int i=0;i<primaryTeamMeshes.Length;i++)
        {
            if ( isProductionPlatform ) {
                if (player.index == 0) {
                    ColorMesh(primaryTeamMeshes[i].mesh, Color.yellow);
                }
                else
                    ColorMesh(primaryTeamMeshes[i].mesh, player.color);
            }
            else {
                ColorMesh(primaryTeamMeshes[i].mesh, player.color);
            }
        }

        // Matches colours by hex string; with no match the secondary colour stays white, and with
        // several matches the last one wins.
        string col = HexConverter.ColorToHex(player.color);

        Color c = Color.white;
        foreach (PlayerColorController.PlayerColor pc in SingletonInstantiatingMonoBehaviour<PlayerColorController>.Instance.availableColors)
        {
            if (HexConverter.ColorToHex(pc.primaryColor) == col)
            {
                c = pc.secondaryColor;
            }
        }
	    for ( int i=0;i<secondaryTeamMeshes.Length;i++)
        {
            if (isProductionPlatform) {
                if (player.index == 0) {
                    ColorMesh(secondaryTeamMeshes[i].mesh, Color.yellow);
                }
                else
                    ColorMesh(secondaryTeamMeshes[i].mesh, c);
            }
            else {
                ColorMesh(secondaryTeamMeshes[i].mesh, c);
            }
        }

        if (player.index != 0)
        {
            for (int i = 0; i < tordatraLogos.Length; i++)
            {
                tordatraLogos[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Sets every vertex to one colour; MeshFilter.mesh gives this object its own mesh instance, so
    /// other objects sharing the asset keep their colours.
    /// </summary>
    private void ColorMesh(Mesh mesh, Color color)
    {
        Vector3[] vertices = mesh.vertices;
        Color[] colors = new Color[vertices.Length];

        for (int i = 0; i < vertices.Length; i++)
        {
            colors[i] = color;
        }

        mesh.colors = colors;
    }

    /// <summary>
    /// Applies the test colours so they can be previewed from the editor.
    /// </summary>
    public void SetColorEditor()
    {
        for (int i = 0; i < primaryTeamMeshes.Length; i++)
        {
            ColorMesh(primaryTeamMeshes[i].mesh, PrimaryTestColor);
        }

        for (int i = 0; i < secondaryTeamMeshes.Length; i++)
        {
            ColorMesh(secondaryTeamMeshes[i].mesh, SecondaryTestColor);
        }
    }
}
