/*
 * Collects vertices from child mesh colliders whose height lies within a band, together with their
 * normals, once at startup. A coroutine then repeatedly bounds the visible ground by casting rays
 * through the four screen corners. It walks the stored points, lifting each to the ocean surface
 * and deriving a horizontal push from its normal plus random jitter. The walk yields whenever it
 * exceeds a per-frame time budget, spreading long point lists over several frames.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class LandFoamGenerator : MonoBehaviour {
    public Ocean ocean;
    Camera cam;
    Rect rect;
    Ray[] r;
    Mesh m;
    /// <summary>
    /// Parallel lists: dirs[i] is the normal of the vertex stored at points[i], so both must be
    /// added to together.
    /// </summary>
    List<Vector3> points, dirs;

    public int size = 2;
    public int force = 8;
    /// <summary>
    /// Vertices are kept only when y lies in the inclusive range bottomPoint to topPoint, measured
    /// in the mesh's local space.
    /// </summary>
    public float topPoint = 10;
    public float bottomPoint = 8;

	// Use this for initialization
	void Start () {

        MeshCollider[] cols = GetComponentsInChildren<MeshCollider>();
        List<Vector3[]> v = new List<Vector3[]>();
        List<Vector3[]> norms = new List<Vector3[]>();
        points = new List<Vector3>();
        dirs = new List<Vector3>();
        foreach (MeshCollider col in cols)
        {
            Vector3[] vert = col.sharedMesh.vertices;
            Vector3[] norm = col.sharedMesh.normals;
            v.Add(vert);
            norms.Add(norm);

            for (int j = 0; j < vert.Length; j++)
            {
                Vector3 vp = vert[j];
                if (vp.y < bottomPoint || vp.y > topPoint)
                    continue;

                points.Add(vp);
                dirs.Add(norm[j]);
            }        
        }
	}
	
	// Update is called once per frame
	void Update () {

	}


    public void OnDrawGizmosNO()
    {
        if (r != null)
        {
            Gizmos.DrawRay(new Vector3(rect.x, 0, rect.y), new Vector3(rect.width, 0, rect.height));

            foreach (Ray ra in r)
            {
                Gizmos.DrawRay(ra);
            }
        }
    }

    /// <summary>
    /// Only rays that hit a collider contribute; hit points are flattened to y = 0, and the Rect is
    /// built from their smallest and largest x and z.
    /// </summary>
    Rect MakeRayBounds()
    {
        Camera c = Camera.main;
        Vector3 avg = Vector3.zero;
        Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
        Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        r = new Ray[]
        {
            c.ScreenPointToRay(new Vector3(0, 0)),
            c.ScreenPointToRay(new Vector3(Screen.width, 0)),
            c.ScreenPointToRay(new Vector3(Screen.width, Screen.height)),
            c.ScreenPointToRay(new Vector3(0, Screen.height)),
        };
        RaycastHit hit;
        for (int i = 0; i < r.Length; i++)
        {
            if (Physics.Raycast(r[i], out hit))
            {
                Vector3 hp = hit.point;
                hp.y = 0;
                avg += hp;
                max = Vector3.Max(max, hp);
                min = Vector3.Min(min, hp);
            }
        }
        avg /= r.Length;

        return new Rect(min.x, min.z, max.x, max.z);
    }

    IEnumerator EmitParticles()
    {
        yield return new WaitForEndOfFrame();
        // About one sixtieth of a second of real time may pass before the walk yields.
        float updateTime = 1f/60;
        while (Application.isPlaying)
        {
            rect = MakeRayBounds();
            yield return new WaitForEndOfFrame();
            float startTime = Time.realtimeSinceStartup;
            float nextUpdate = startTime + updateTime;
            for(int i = 0; i < points.Count; i++)
            {
                // Roughly half the points are skipped at random on each pass.
                if(Random.value > .5f)
                    continue;
                Vector3 p = points[i];
                if(!rect.Contains(new Vector2(p.x, p.z)))
                {
                }

                Vector3 n = dirs[i];
                p.y = ocean.GetWaterHeightAtLocation(p.x,p.z);
                p.y += 1.2f;

                // The normal counts double against a random unit vector before flattening, e.g.
                // normal (1,0,0) and jitter (0,0,1) give (2,0,1), times force 8 = (16,0,8).
                n *= 2; 
                n += Random.onUnitSphere;
                n.y = 0;
                n *= force;

                if(Time.realtimeSinceStartup > nextUpdate)
                {
                    yield return new WaitForEndOfFrame();
                    nextUpdate = Time.realtimeSinceStartup + updateTime;
                }
            }

            // Aims to start a pass every two seconds: a pass taking 0.5 s waits 1.5 s.
            yield return new WaitForSeconds(2 - (Time.realtimeSinceStartup - startTime));
        }
    }
}
