/*
 * A serializable prefab and bend factor that LocationSettings copies into a TreePrototype.
 */
using System;
using UnityEngine;

[Serializable]
public class SerializableTreePrototype
{
    public GameObject prefab;
    public float bendFactor;
}
