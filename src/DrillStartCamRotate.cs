using UnityEngine;

public class DrillStartCamRotate : MonoBehaviour {
	public float speed = 0.01f;
	
	// Update is called once per frame
	void Update () {
		// speed is in degrees per second because it is scaled by frame time.
		this.transform.Rotate( Vector3.up, Time.deltaTime * speed);
	}
}
