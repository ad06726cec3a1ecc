/*
 * Mirrors another player's drill as a translucent copy: Setup binds it to a DrillController and
 * tints its line renderer and meshes. Update then copies the drill's position and rotation every
 * frame and rebuilds the trail from the drill's pipe points. Setup must run before the first
 * Update, since Update reads drillController and trail.
 */
using UnityEngine;
using System.Collections.Generic;

public class DrillGhost : MonoBehaviour {

	private LineRenderer trail;
	private DrillController drillController;
	private List<DrillController.Waypoint> pipepoints;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		//DRILL (base)
		this.transform.position = drillController.transform.position;
		this.transform.rotation = drillController.transform.rotation;

		//DRILL (trail)
		pipepoints = drillController.PipePoints;
		// The trail is fully rebuilt each frame. The summed segment length sets the texture's x
		// tiling. For points at depths 0, -3 and -7, the length is 3 + 4 = 7.
		float length = 0f;
		trail.SetVertexCount( pipepoints.Count );
		for ( int i = 0; i < pipepoints.Count; i++ )
		{
			trail.SetPosition( i, pipepoints[i].position );
			if ( i > 0 )
				length += Vector3.Distance(pipepoints[i].position, pipepoints[i-1].position);
		}
		trail.renderer.material.mainTextureScale = new Vector2( length, 1);
	}
	
	public void Setup( DrillController controller, Color drillColor, Color pipeColor )
	{
		drillController = controller;
		// The line renderer sits on the ghost itself. Its trail gets the pipe color at alpha 0.4.
		trail = this.gameObject.GetComponent<LineRenderer>();
		trail.renderer.material.color = new Color( pipeColor.r, pipeColor.g, pipeColor.b, 0.4f);

		MeshRenderer[] comps = this.transform.FindChild("Model").GetComponentsInChildren<MeshRenderer>();
		Color ghostDrillColor = drillColor;
		ghostDrillColor.a = 0.4f;
		foreach (MeshRenderer comp in comps)
		{
			// That one named mesh gets alpha 0.25, and every other mesh gets the drill color at
			// 0.4.
			if (comp.name == "polySurface147")
			{
				comp.material.color = new Color(drillColor.r, drillColor.g, drillColor.b, 0.25f);
			}
			else
			{
				comp.material.color = ghostDrillColor;
			}
		}
	}
}
