/*
 * Replaces one renderer material slot with a fresh copy tinted in the owner's colour. When a
 * second list exists, it also replaces another slot with that list's entry at the player's index.
 * For one named shader it remaps the mesh UVs onto a quarter of the texture chosen by x and y.
 * OnDestroy releases the created copies.
 */
using UnityEngine;

public class PlayerTeamMaterial : MonoBehaviour
{
    /// <summary>
    /// x and y select the texture quarter, 0 or 1 on each axis.
    /// </summary>
    [SerializeField]
    private int x;
    [SerializeField]
    private int y;

    public Material[] teamMaterials;
    public int materialIndex = 0;
    public Material[] teamMaterials2;
    public int materialIndex2 = 0;

    private Material teamMaterial1;
    private Material teamMaterial2;

    void Start()
    {
        // find colour index
        BasePlayer player = BasePlayer.FindPlayerFromChild(transform);
        int colIndex = 0;

        if (player == null)
        {
            Debug.LogError("No Player found for this unit.");
            return;
        }
        else
        {
            colIndex = player.index;
        }

        MeshRenderer mr = GetComponent<MeshRenderer>();

        Material[] materials = mr.materials;
        // Always copies the first entry; the colour comes from player.color, not from the index.
        teamMaterial1 = new Material(teamMaterials[0]);
        materials[materialIndex] = teamMaterial1;
        materials[materialIndex].color = player.color;

        // Halves each UV, then shifts it: with x equal to 1, u = 0.6 becomes 0.3 + 0.5 = 0.8,
        // inside the right half.
        if (materials[materialIndex].shader.name == "Transparent/AlphaBumpSpecMap Uv")
        {
            MeshFilter mf = GetComponentInChildren<MeshFilter>();

            Vector2[] texUvs = mf.sharedMesh.uv;

            for (int i = 0; i < texUvs.Length; i++)
            {
                texUvs[i].x *= 0.5f;
                texUvs[i].y *= 0.5f;
                texUvs[i].x += 0.5f * x;
                texUvs[i].y += 0.5f * y;
            }

            // Reads from the shared mesh but writes to this object's own mesh instance.
            mf.mesh.uv = texUvs;
        }

        // if a second set of materials is available, switch those as well
        if (teamMaterials2 != null && teamMaterials2.Length > 0)
        {
            // teamMaterials2 needs an entry for every player index in use.
            teamMaterial2 = new Material(teamMaterials2[colIndex]);
            materials[materialIndex2] = teamMaterial2;
        }

        // Renderer.materials returns a copy of the array, so the edited array must be assigned
        // back.
        mr.materials = materials;
    }

    /// <summary>
    /// Materials created with new Material are destroyed explicitly here rather than left behind
    /// when the object goes away.
    /// </summary>
    void OnDestroy()
    {
        //  cleanup eusage of insted initialized materials.
        if (teamMaterial1 != null)
        {
            GameObject.Destroy(teamMaterial1);
        }

        if (teamMaterial2 != null)
        {
            GameObject.Destroy(teamMaterial2);
        }
    }
}
