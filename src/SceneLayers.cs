using UnityEngine;

public class SceneLayers : MonoBehaviour {
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	//flip a layer in a layer mask
	public static int MaskFlipLayer(int mask,Layers layer){
		// XOR toggles the bit whether it was set or clear; mask 0 with Water gives 16.
		return mask ^ (1 << (int)layer);
	}

	/// <summary>
	/// Unity layer indices 0 to 31; unvalued members count up, so Terrain is 18 and Gui2d 28.
	/// </summary>
	public enum Layers {
		Default,
		Water = 4,
		SkyClouds = 15,
		MiscLayer = 17,
		Terrain,
		Unit,
		Building,
		MiniMap,
		LicenseMap,
		MiniMapCamera,
		LineOfSight,
		DrillingMiniGame,
		ProductionMiniGame,
		SeismicMiniGame,
		Gui2d,
		LoadingGui2d = 30,
	}
}
