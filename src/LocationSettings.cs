/*
 * Stores per-location terrain assets and lighting in an asset, and copies its splat and tree
 * prototypes onto a TerrainData. The serializable prototype arrays are converted element by
 * element into Unity's prototype types, then assigned as whole arrays.
 */
using UnityEngine;

[System.Serializable]
public class LocationSettings : ScriptableObject
{
    public float[] heightStops;
    public float[] slopeStops = new float[2];

    public SerializableSplatPrototype[] splatPrototypes;
    public SerializableTreePrototype[] treePrototypes;
    public WeatherSystem.WeatherSetting[] weatherSettings;
    public Vector3 sunEulerRotation;


    public void AddSplatPrototypes2Terrain(TerrainData terrainData)
    {
        // One new prototype is made per entry, so an empty source array yields an empty splat
        // list.
        SplatPrototype[] newSplatPrototypes = new SplatPrototype[splatPrototypes.Length];
        for (int i = 0; i < splatPrototypes.Length; i++)
        {
            newSplatPrototypes[i] = new SplatPrototype();
            newSplatPrototypes[i].normalMap = splatPrototypes[i].normalMap;
            newSplatPrototypes[i].texture = splatPrototypes[i].texture;
            newSplatPrototypes[i].tileOffset = splatPrototypes[i].tileOffset;
            newSplatPrototypes[i].tileSize = splatPrototypes[i].tileSize;
        }
        
        try
        {
            // The array is assigned in one step. On failure, each texture and its name are logged
            // with the exception, and the exception is then rethrown with its original stack.
            terrainData.splatPrototypes = newSplatPrototypes;
        }
        catch (System.Exception e)
        {
            string texts = string.Empty;
            for (int i = 0; i < splatPrototypes.Length; i++)
            {
                SplatPrototype item = newSplatPrototypes[i];
                texts += string.Empty + item.texture + " " + item.texture.name;
            }
            Debug.Log(texts + "\n" + e);
            throw;
        }
    }


    public void AddTreePrototypes2Terrain(TerrainData terrainData)
    {
        // Tree instances are cleared first, so none is left pointing at a prototype index from the
        // replaced array.
        terrainData.treeInstances = new TreeInstance[0];
        TreePrototype[] newTreePrototypes = new TreePrototype[treePrototypes.Length];
        for (int i = 0; i < treePrototypes.Length; i++)
        {
            newTreePrototypes[i] = new TreePrototype();
            newTreePrototypes[i].prefab = treePrototypes[i].prefab;
            newTreePrototypes[i].bendFactor = treePrototypes[i].bendFactor;
        }
        terrainData.treePrototypes = newTreePrototypes;
    }
}
