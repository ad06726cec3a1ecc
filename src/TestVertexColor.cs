/*
 * Sets every vertex colour of this object's mesh instance to vertexColor.
 */
using System.Collections;
using UnityEngine;

public class TestVertexColor : MonoBehaviour
{

    Mesh mesh;
    public Color vertexColor;
    
 	// Use this for initialization
 	void Start () {
    mesh = GetComponent<MeshFilter>().mesh;
        StartCoroutine(UpdateColor());
 	}
 	
    /// <summary>
    /// The colours are applied once at the start, and the wait that follows ends the coroutine
    /// without repeating.
    /// </summary>
    IEnumerator UpdateColor()
    {
        DoChangeColor();
        yield return new WaitForSeconds(.2f);
    }
 
    void DoChangeColor()
    {
        if (mesh == null)
        {
            return;
        }
        // The array is sized from the vertex count, as Mesh.colors requires.
        Color[] colours = new Color[mesh.vertices.Length] ;

        for (int i = 0; i < mesh.vertices.Length; i++)
        {
            colours[i] = vertexColor;   
        }
        mesh.colors = colours;
    }
}
