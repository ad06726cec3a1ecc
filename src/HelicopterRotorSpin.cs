/*
 * Spins this transform about axis at speed degrees per second.
 */
using UnityEngine;

public class HelicopterRotorSpin : MonoBehaviour {

	public Vector3 axis;
	public float speed = 1f;
		
	void Start () {
	}
	
	void Update () {
		transform.Rotate(axis, speed*Time.deltaTime);
	}
}
