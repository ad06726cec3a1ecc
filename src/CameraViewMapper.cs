/*
 * Reshapes this object's mesh into a quad whose corners are set from outside, through write-only
 * properties on a single static instance. Update copies the stored corners into the first four
 * mesh vertices once a change has been flagged; any further vertices are left as they are.
 */
using UnityEngine;

public class CameraViewMapper : MonoBehaviour {

    /// <summary>
    /// Only the topLeft setter raises this flag and nothing here clears it, so once topLeft has
    /// been set the vertices are rewritten every frame. Writing the public underscore fields
    /// directly never raises it.
    /// </summary>
    private bool update;

    #region singleton constructs

    private static CameraViewMapper _instance;

    public static CameraViewMapper instance
    {
        get 
        {
            return _instance;
        }
    }

    #endregion

    public Vector3 _topLeft;
    public Vector3 _topRight;
    public Vector3 _bottomLeft;
    public Vector3 _bottomRight;

    public Vector3 topLeft
    {
        set 
        { 
            update = true;
            _topLeft = value; 
        }
    }

    public Vector3 topRight
    {
        set 
        { 
            _topRight = value; 
        }
    }

    public Vector3 bottomLeft
    {
        set 
        { 
            _bottomLeft = value; 
        }
    }

    public Vector3 bottomRight
    {
        set 
        { 
            _bottomRight = value; 
        }
    }

    void Awake() 
    {
        // Whichever instance wakes last is the one returned by instance.
        _instance = this;
    }

	void Update ()
	{
        if (update)
        {
            // MeshFilter.mesh gives this object its own mesh copy, and vertex positions are in
            // local space, so the corners are read as local coordinates.
            Mesh mesh = GetComponent<MeshFilter>().mesh;
            Vector3[] verticies = mesh.vertices;
            for (int i = 0; i < verticies.Length; i++)
            {
                switch (i)
                {
                    case 0:
                        verticies[i] = _bottomRight;
                        break;
                    case 1:
                        verticies[i] = _topLeft;
                        break;
                    case 2:
                        verticies[i] = _bottomLeft;
                        break;
                    case 3:
                        verticies[i] = _topRight;
                        break;
                }
            }
            mesh.vertices = verticies;
        }
	}
}
