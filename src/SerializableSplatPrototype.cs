/*
 * A serializable field set that LocationSettings.AddSplatPrototypes2Terrain copies into a
 * SplatPrototype.
 */
using System;
using UnityEngine;

[Serializable]
public class SerializableSplatPrototype
{
    public Texture2D texture;
    public Texture2D normalMap;
    public Vector2 tileSize;
    public Vector2 tileOffset;
}
