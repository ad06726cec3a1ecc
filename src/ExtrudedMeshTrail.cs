/*
 * Leaves a trail behind the moving object by extruding its MeshFilter's mesh along recent
 * positions. LateUpdate records a section when the object has moved more than minDistance from the
 * newest one and drops sections older than time seconds. It then turns the list into local-space
 * matrices and passes them, with edges precomputed in Start, to MeshExtrusion.ExtrudeMesh.
 */
using UnityEngine;
using System.Collections.Generic;
 
class ExtrudedTrailSection {
    public Vector3 point;
    public Matrix4x4 matrix;
    public float time;
}
 
[RequireComponent (typeof (MeshFilter))]
public class ExtrudedMeshTrail : MonoBehaviour {
    public float time = 2.0f;
    public float minDistance = 0.1f;
    public bool invertFaces;
 
    /// <summary>
    /// The newest section sits at First and the oldest at Last, so expiry trims from the end.
    /// </summary>
    private LinkedList<ExtrudedTrailSection> sections;
    private Mesh srcMesh;
    private MeshExtrusion.Edge[] precomputedEdges;
 
    void Awake() {
        sections = new LinkedList<ExtrudedTrailSection>();
    }
 
    void Start() {
        srcMesh = transform.GetComponent<MeshFilter>().sharedMesh;
        // Edges are built once from the shared mesh, while the extruded result goes into the
        // instance mesh, so srcMesh keeps its original shape.
        precomputedEdges = MeshExtrusion.BuildManifoldEdges(srcMesh);
    }
 
    void LateUpdate() {
        Vector3 position = transform.position;
        float now = Time.time;
       
        // remove old sections
        while (sections.Count > 0 && (now > sections.Last.Value.time + time))
            sections.RemoveLast();
       
        // check if we should create a new section
        if (sections.Count == 0 || (sections.First.Value.point - position).sqrMagnitude > minDistance * minDistance) {
            ExtrudedTrailSection section = new ExtrudedTrailSection ();
            section.point = position;
            section.matrix = transform.localToWorldMatrix;
            section.time = now;
            sections.AddFirst(section);
        }
       
        // we need at least 2 sections to create the extruded mesh
        if (sections.Count < 2)
            return;
       
        Matrix4x4 worldToLocal = transform.worldToLocalMatrix;
        Matrix4x4[] matrices = new Matrix4x4[sections.Count];
        Quaternion prevRotation = Quaternion.identity;
       
        // Trace for three sections: matrix 0 sits at the current position facing away from the
        // second section. Matrix 1 sits at the first section's point, facing from the second
        // section toward it. Matrix 2 copies matrix 1.
        LinkedList<ExtrudedTrailSection>.Enumerator it = sections.GetEnumerator();
        for (int i=0; i<sections.Count; ++i) {
            if (i == 0) {
                LinkedListNode<ExtrudedTrailSection> node = sections.First;
                Vector3 diff = node.Value.point - node.Next.Value.point;
                Quaternion rot = Quaternion.LookRotation(diff, Vector3.up);
                prevRotation = rot;
                matrices[i] = worldToLocal * Matrix4x4.TRS(position, rot, Vector3.one);
                it.MoveNext();
            } else if (i != sections.Count-1) {
                ExtrudedTrailSection sec = it.Current;
                it.MoveNext();
                ExtrudedTrailSection sec2 = it.Current;
                Vector3 diff = sec.point - sec2.point;
                // Example: a rotation 30 degrees away from prevRotation is cut to 15 degrees,
                // while a turn of 20 degrees or less passes unchanged.
                Quaternion rot = Quaternion.LookRotation(diff, Vector3.up);
               
                // limit the rotation to prevent the mesh from twisting
                if (Quaternion.Angle(prevRotation, rot) > 20.0f)
                    rot = Quaternion.Slerp(prevRotation, rot, 0.5f);
               
                prevRotation = rot;
                matrices[i] = worldToLocal * Matrix4x4.TRS(sec.point, rot, Vector3.one);
            } else {
                matrices[i] = matrices[i-1];
            }
        }
   
        MeshExtrusion.ExtrudeMesh(srcMesh, GetComponent<MeshFilter>().mesh, matrices, precomputedEdges, invertFaces);
    }
}
