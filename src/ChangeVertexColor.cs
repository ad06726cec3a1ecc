/*
 * Sets every vertex of this object's mesh to one color, taken at start from the player BasePlayer
 * finds for this transform when there is one, else from the inspector value.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ChangeVertexColor : MonoBehaviour {

	public Color vertexColor;
	
	void Start () {
		
		BasePlayer player = BasePlayer.FindPlayerFromChild(transform);
		if(player != null) {
			vertexColor = player.color;
		}
		
		UpdateVertexColours();
	}
	
	void Update () {
		if (Application.isEditor && Application.isPlaying) {
			UpdateVertexColours();
		}
	}
	
	public void UpdateVertexColours () {
		
		Mesh mesh = GetComponent<MeshFilter>().mesh;		
		if(mesh != null) {
				
		    // Mesh.colors must hold exactly one entry per vertex.
		    Color[] colors = new Color[mesh.vertices.Length];
		    
			for (int i = 0; i < mesh.vertices.Length; i++) {
		        colors[i] = vertexColor;
			}
		    
		    mesh.colors = colors;
		}
	}
}
