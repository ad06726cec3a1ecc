/*
 * A component whose Start and Update do nothing.
 */
using UnityEngine;

public class TerrainGUI : MonoBehaviour
{
	private void Start () 
	{
	}

	private void Update()
	{
	}
}
