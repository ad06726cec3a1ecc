/*
 * Rotates this object, and a child named TargetAngle, about the z axis; target angles set before
 * Start finds that child are dropped.
 */
using UnityEngine;

public class DrillAngleGUI : MonoBehaviour 
{
	public float DrillAngle
	{
		set 
		{ 
			transform.localRotation = Quaternion.Euler(0,0, value); 
		}
	}
	
	private Transform angleTarget;
	
	public float TargetAngle
	{
		set 
		{ 
			if(angleTarget != null)
			{
				angleTarget.localRotation = Quaternion.Euler(0,0,value); 
			}
		}
	}
	
	protected void Start()
	{
		angleTarget = transform.Find("TargetAngle");
	}
}
