/*
 * A component with an empty Start and no other behaviour.
 */
using System;
using UnityEngine;
using Random = System.Random;

public class TestEventManager : MonoBehaviour
{	
	
	void Start ()
	{	
	}

}
