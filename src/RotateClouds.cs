using UnityEngine;

public class RotateClouds : MonoBehaviour
{
	public float rotationSpeed;
	// Update is called once per frame
	void Update () 
	{
		transform.Rotate(Vector3.up, rotationSpeed * Time.deltaTime);
	}
}
