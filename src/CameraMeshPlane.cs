/*
 * Each frame casts rays through the four corners of the main camera's viewport. Each ray gives a
 * point where it meets a collider, or otherwise a point 1000 units along it, and that point is
 * flattened to y = 0. The four points are written into four vertices of this object's mesh. Start
 * caches the mesh instance and its vertex array, and Update refreshes the points and pushes the
 * whole array back.
 */
using UnityEngine;

public class CameraMeshPlane : MonoBehaviour { 
	
	public MeshFilter mf;

	private Vector3[] vertices;
	private Mesh mesh;

	Vector3[] points = new Vector3[4];


	void Start () {
		mesh = mf.mesh;
		vertices = mesh.vertices;
		
		
		int n = 8;
		int[] list = new int[n + 1];
		
		for(int i = n; i >= 0; i--)
		{
			var next = (int)Mathf.Pow(2,i);
			list[n-i] = next;
			Debug.Log(next);
		}

		points = new Vector3[]
		{
			new Vector3(0, 0),
			new Vector3(0, 0),
			new Vector3(0, 0),
			new Vector3(0, 0)
		};
	}
	
	void Update () {
		UpdateFrustrumPoints();

		// The mesh must have at least 33 vertices, because index 32 is written.
		vertices[0] = points[0];
		vertices[8] = points[1];
		vertices[16] = points[2];
		vertices[32] = points[3];

		mesh.vertices = vertices;
	}
	
	void UpdateFrustrumPoints()
	{
		Camera c = Camera.main;
		Ray[] ray = new Ray[]{
			c.ViewportPointToRay(new Vector2(1, 0)),
			c.ViewportPointToRay(new Vector2(1, 1)),
			c.ViewportPointToRay(new Vector2(0, 1)),
			c.ViewportPointToRay(new Vector2(0, 0))
		};
		
		for (int i = 0; i < ray.Length; i++) {
			Ray r = ray[i];

			points[i] = r.origin + r.direction * 1000;
			points[i].y = 0f;

			RaycastHit hit;
			if ( Physics.Raycast (r, out hit, 100000) ) {
				Debug.DrawLine(r.origin, hit.point, Color.yellow);
				points[i].x = hit.point.x;
				points[i].z = hit.point.z;
			} else {
				Debug.DrawLine(r.origin, points[i], Color.red);
			}
		}
		
	}
}
