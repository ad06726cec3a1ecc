using UnityEngine;

/* A single entrypoint which stores all parameters for each layer */
public class TerrainLayer : ScriptableObject {
	public float hardness; //single number for now, no terrain editing so no terrain stuff for drilling

	public AnimationCurve bitIntegrityLossOverROP; //how does the rate of penetration influence the wear of the bit?
	public float maxROP;

	public float TileX = 1;
	public float TileY = 1;

	Texture2D colorTexture;
	Texture2D normalMapTexture;

	/// <summary>
	/// Loaded once from Resources by asset name plus "_COLOR", then cached. If the resource is
	/// missing it stays null and the load is retried on each access.
	/// </summary>
	public Texture2D texture {
		get {
			if (colorTexture == null) {
				colorTexture = Resources.Load<Texture2D>("DrillTerrain/Textures/" + name + "_COLOR");
			}
			return colorTexture;
		}
	}

	/// <summary>
	/// Same caching as texture, using the "_NRM" suffix.
	/// </summary>
	public Texture2D normalmap {
		get {
			if (normalMapTexture == null) {
				normalMapTexture = Resources.Load<Texture2D>("DrillTerrain/Normalmaps/" + name + "_NRM");
			}
			return normalMapTexture;
		}
	}
}
