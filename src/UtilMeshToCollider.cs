/*
 * Builds one collision mesh at start from every mesh under this object's parent, keeping only
 * triangles that lie inside a square area on x and z and have at least one vertex strictly between
 * min and max height. The result is set on this object's MeshFilter and MeshCollider.
 */
using UnityEngine;
using System.Collections.Generic;

public class UtilMeshToCollider : MonoBehaviour {
	public float max = 20f;
	public float min = -20f;
	public float areaSize = 2000;
	
	void Start () {
		List<Vector3> vtx = new List<Vector3>();
		List<int> indices = new List<int>();
		
		MeshFilter[] filters = transform.parent.GetComponentsInChildren<MeshFilter>();

		foreach (MeshFilter filter in filters) {
			
			Vector3[] origVertices = filter.mesh.vertices;
			int[] triangles = filter.mesh.triangles;
			
			// The index + 2 bound skips a trailing partial triangle.
			for (int index = 0; index + 2 < triangles.Length; index += 3) {
				int t1 = triangles[index];
				int t2 = triangles[index + 1];
				int t3 = triangles[index + 2];
				
				Vector3 v1 = origVertices[t1];
				Vector3 v2 = origVertices[t2];
				Vector3 v3 = origVertices[t3];
				
				// Any vertex beyond plus or minus areaSize drops the whole triangle.
				if(v1.x < -areaSize || v1.x > areaSize || v2.x < -areaSize || v2.x > areaSize || v3.x < -areaSize || v3.x > areaSize) {
					continue;
				}
				
				if(v1.z < -areaSize || v1.z > areaSize || v2.z < -areaSize || v2.z > areaSize || v3.z < -areaSize || v3.z > areaSize) {
					continue;
				}

				if( (v1.y < max && v1.y > min) ||
					(v2.y < max && v2.y > min) ||
					(v3.y < max && v3.y > min)) {

					// Vertices are copied per triangle rather than shared, so the new indices are
					// simply start, start+1 and start+2.
					int start = vtx.Count;
					
					indices.Add(start);
					indices.Add(start+1);
					indices.Add(start+2);
					
					vtx.Add(v1);
					vtx.Add(v2);
					vtx.Add(v3);
				}

			}
		}
		
		// finally set up the mesh
		Mesh mesh = new Mesh();
		mesh.vertices = vtx.ToArray();
		mesh.triangles = indices.ToArray();
		MeshFilter mf = gameObject.GetComponent(typeof(MeshFilter)) as MeshFilter;
		mf.sharedMesh = mesh;
		MeshCollider mc = gameObject.GetComponent(typeof(MeshCollider)) as MeshCollider;
		mc.sharedMesh = mesh;
	}
}
