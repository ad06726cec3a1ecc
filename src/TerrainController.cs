/*
 * Loads a drilling level's splat map into a texture and tracks which terrain layer each registered
 * drill is in. It also reports gas pocket hits, oil hits and distances to the oil pocket.
 * LoadLevel has to run before the statics that read level data. Update then raycasts forward from
 * each drill point, samples the splat pixel under the hit and maps its colour to a layer index.
 * Layer changes go to DrillGameController, and index 5 goes to the drill's OilHit. Every static
 * goes through the last instance stored in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class TerrainController : MonoBehaviour {
	public List<TerrainLayer> terrainLayers;
	public GameObject splatMapPlanePrefab;
	public bool GameStarted = false;
	public Transform terrainLowerLeft, terrainUpperRight;
	public LayerMask rayCastMask;
	
	/// <summary>
	/// Current layer index per drill, where 5 means oil; only drills in this map are updated each
	/// frame.
	/// </summary>
	Dictionary<DrillController, int> drillLayers;
	/// <summary>
	/// Last pixel distance from each drill's hit to the oil pocket midpoint, before
	/// oilDistanceMultiplier is applied.
	/// </summary>
	Dictionary<DrillController, float> oilDistance;
	public float oilDistanceMultiplier = 4;

	LevelTerrain _loadedLevel;
	static TerrainController _instance;
	GameObject splatMap;
	/// <summary>
	/// CPU copy of the splat pixels; Update reads colour and alpha from it, and it is written when
	/// a gas pocket is cleared.
	/// </summary>
	Color[] _splatMapPixels;
	int _currentLayerIndex;
	MeshRenderer splatRenderer;
	List<GasPocket> pockets;
	Vector2 oilMidPoint;
	DrillGameController gameController;

	Texture2D splatTexture;

	public static Vector3 terrainLowerLeftWorld { get { return _instance.terrainLowerLeft.position; } }
	public static Vector3 terrainUpperRightWorld { get { return _instance.terrainUpperRight.position; } }

	public static Texture2D splatTex { get { return _instance.splatTexture; } }

	public static LevelTerrain CurrentLevel {
		get {
			if (_instance == null)
				return null;
			return _instance._loadedLevel;
		}
	}

	public static List<LevelTerrain.TerrainPocket> gasPockets { get { return _instance._loadedLevel.gasPockets; } }
	public static LevelTerrain.TerrainPocket oilPocket { get { return _instance._loadedLevel.oilPocket; } }
	public static MeshRenderer SplatRenderer { get { return _instance.splatRenderer; } }

	void Awake() {
		// A second instance only logs an error and then replaces the first.
		if (_instance) {
			Debug.LogError("McCloud Rule!");
		}
		_instance = this;
		drillLayers = new Dictionary<DrillController, int>();
		oilDistance = new Dictionary<DrillController, float>();
		gameController = transform.parent.GetComponent<DrillGameController>();
	}

	void Load(LevelTerrain level) {
		_loadedLevel = level;
		splatMap = Instantiate(splatMapPlanePrefab) as GameObject;
		splatRenderer = splatMap.GetComponent<MeshRenderer>();
		// A new ARGB32 texture is sampled and edited rather than the level asset, so clearing gas
		// pockets leaves the asset unchanged.
		splatTexture = new Texture2D(level.splatMap.width, level.splatMap.height, TextureFormat.ARGB32, false);
		_splatMapPixels = level.splatMap.GetPixels();
		splatTexture.SetPixels(_splatMapPixels);
		splatTexture.wrapMode = TextureWrapMode.Clamp;
		splatTexture.Apply(false);
		splatRenderer.material.SetTexture("_Splat", splatTexture);
		#region Find pockets
		// conversion from editor script
		pockets = new List<GasPocket>();
		foreach (LevelTerrain.TerrainPocket terrainPocket in _loadedLevel.gasPockets) {
			GasPocket pocket = new GasPocket();
			// Each pocket gets its own list of pixel coordinates, copied from the level data.
			pocket.pixels = new List<Pixel>(terrainPocket.pixels);
			pockets.Add(pocket);
		}
		#endregion
		#region Drill Map Left & Right
		Transform drillMapLeft = splatMap.transform.FindChild("DrillMapLeft");
		Transform drillMapRight = splatMap.transform.FindChild("DrillMapRight");

		MeshRenderer drillMapLeftRenderer = drillMapLeft.GetComponent<MeshRenderer>();
		MeshRenderer drillMapRightRenderer = drillMapRight.GetComponent<MeshRenderer>();

        

        //the new version is compatible with bumpmapping
        if (DrillGameController.version == DrillGameController.GameVersion.NewShader) {
			splatRenderer.material.shader = Shader.Find("Custom/BumpedDrillSplatMap");
			drillMapLeftRenderer.material.shader = splatRenderer.material.shader;
			drillMapRightRenderer.material.shader = splatRenderer.material.shader;
		} else {
			splatRenderer.material.shader = Shader.Find("Custom/DrillSplatMap");
			drillMapLeftRenderer.material.shader = splatRenderer.material.shader;
			drillMapRightRenderer.material.shader = splatRenderer.material.shader;
		}

		splatRenderer.material.SetTexture("_Splat", splatTexture);
		drillMapLeftRenderer.material.SetTexture("_Splat", splatTexture);
		drillMapRightRenderer.material.SetTexture("_Splat", splatTexture);
		for (int i = 0; i < terrainLayers.Count; i++) {
			// Material slot names are 1-based: layer 0 binds to _MainTex1.
			splatRenderer.material.SetTexture("_MainTex" + (i + 1).ToString(), terrainLayers[i].texture);
			splatRenderer.material.SetTextureScale("_MainTex" + (i + 1).ToString(), new Vector2(terrainLayers[i].TileX, terrainLayers[i].TileY));

			drillMapLeftRenderer.material.SetTexture("_MainTex" + (i + 1).ToString(), terrainLayers[i].texture);
			// The side drill maps use fixed tiling and offsets instead of the layer's TileX and
			// TileY.
			drillMapLeftRenderer.material.SetTextureScale("_MainTex" + (i + 1).ToString(), new Vector2(700, 2));
			drillMapLeftRenderer.material.SetTextureOffset("_MainTex" + (i + 1).ToString(), new Vector2(0.688f, 0));

			drillMapRightRenderer.material.SetTexture("_MainTex" + (i + 1).ToString(), terrainLayers[i].texture);
			drillMapRightRenderer.material.SetTextureScale("_MainTex" + (i + 1).ToString(), new Vector2(700, 2));
			drillMapRightRenderer.material.SetTextureOffset("_MainTex" + (i + 1).ToString(), new Vector2(0.415f, 0));

			if (DrillGameController.version == DrillGameController.GameVersion.NewShader) {
				splatRenderer.material.SetTexture("_BumpMap" + (i + 1).ToString(), terrainLayers[i].normalmap);
				splatRenderer.material.SetTextureScale("_BumpMap" + (i + 1).ToString(), new Vector2(terrainLayers[i].TileX, terrainLayers[i].TileY));

				drillMapLeftRenderer.material.SetTexture("_BumpMap" + (i + 1).ToString(), terrainLayers[i].normalmap);
				drillMapLeftRenderer.material.SetTextureScale("_BumpMap" + (i + 1).ToString(), new Vector2(700, 2));
				drillMapLeftRenderer.material.SetTextureOffset("_BumpMap" + (i + 1).ToString(), new Vector2(0.688f, 0));

				drillMapRightRenderer.material.SetTexture("_BumpMap" + (i + 1).ToString(), terrainLayers[i].normalmap);
				drillMapRightRenderer.material.SetTextureScale("_BumpMap" + (i + 1).ToString(), new Vector2(700, 2));
				drillMapRightRenderer.material.SetTextureOffset("_BumpMap" + (i + 1).ToString(), new Vector2(0.415f, 0));
			}
		}
		#endregion

		oilMidPoint = new Vector2(_loadedLevel.oilPocket.midPointX, _loadedLevel.oilPocket.midPointY);
	}

	public static void UnLoad() {
		if (_instance == null)
			return;
		Destroy(_instance.splatMap);
		_instance._splatMapPixels = null;
		_instance._loadedLevel = null;
	}

	public static void AddDrill(DrillController drill) {
		_instance.drillLayers.Add(drill, 0);
		_instance.GameStarted = true;
	}

	public static void RemoveDrill(DrillController drill) {
		_instance.drillLayers.Remove(drill);
		// Removing any drill sets GameStarted to false, which halts Update for every remaining
		// drill.
		_instance.GameStarted = false;
	}

	class DrillLayer {
		DrillController drill;
		int currentLayerIndex;
	}


	void Update() {
		if (!GameStarted)
			return;
		// Keys are copied so that assigning drillLayers values inside the loop does not touch a
		// live key enumeration.
		List<DrillController> drillLayerList = new List<DrillController>(drillLayers.Keys);
		foreach (DrillController drill in drillLayerList) {

			// The event game runs without a MainGame, so it is read only when the cheat keys are pressed.
			if (Application.isEditor && Input.GetKey(KeyCode.LeftShift) && Input.GetKeyUp(KeyCode.O) && MainGame.Instance != null && MainGame.Instance.canCheat) {
				UpdateCurrentLayerIndex(5, drill);
				// Returning here skips the remaining drills for this frame.
				return;
			}
			RaycastHit hit;
			if (Physics.Raycast(drill.DrillPoint.position, Vector3.forward, out hit, 10,  rayCastMask.value)) {
				
				// Texture coordinates become pixel indices; for example, u 0.5 on a 256-wide map
				// gives x 128.
				int x = (int)(hit.textureCoord.x * splatTexture.width);
				int y = (int)(hit.textureCoord.y * splatTexture.height);
				
				Color col = _splatMapPixels[x + y * splatTexture.width];
				
				// Each channel is thresholded at 0.5: red gives 0, green 1, blue 2, yellow 3 and
				// white 4, and near-black (all channels below 0.3) gives 5 for oil. A colour
				// matching none of these leaves the layer unchanged.
				if (col.r > 0.5f && col.g < 0.5f && col.b < 0.5f) {
					UpdateCurrentLayerIndex(0, drill);
				}
				else if (col.r < 0.5f && col.g > 0.5f && col.b < 0.5f) {
					UpdateCurrentLayerIndex(1, drill);
				}
				else if (col.r < 0.5f && col.g < 0.5f && col.b > 0.5f) {
					UpdateCurrentLayerIndex(2, drill);
				}
				else if (col.r > 0.5f && col.g > 0.5f && col.b < 0.5f) { // Yellow
					UpdateCurrentLayerIndex(3, drill);
				}
				else if (col.r > 0.5f && col.g > 0.5f && col.b > 0.5f) {
					UpdateCurrentLayerIndex(4, drill);
				}
				else if (col.r < 0.3f && col.g < 0.3f && col.b < 0.3f) { //Oil is black
					UpdateCurrentLayerIndex(5, drill);
				}

				// Any alpha above zero marks a gas pocket pixel; the hit pixel is then looked up
				// in each pocket's list.
				if (col.a > 0) { // Gas pocket hit!
					Pixel pixelHit = new Pixel();
					pixelHit.x = x;
					pixelHit.y = y;
					for (int i = 0; i < pockets.Count; i++) {
						if (pockets[i].pixels.Contains(pixelHit)) { // GAS GAS GAS!
							drill.GasPocketHit();
							foreach (Pixel pixel in pockets[i].pixels) {
								// Zeroing the pocket's alpha in both the pixel copy and the
								// texture keeps the same pocket from triggering again; the index
								// is row-major, as in the sampling above.
								_splatMapPixels[pixel.y * splatTexture.width + pixel.x].a = 0;
							}
							splatTexture.SetPixels(_splatMapPixels);
							splatTexture.Apply(false);
							// The warning sprite for pocket i is removed for every registered
							// drill, not just the one that hit it.
							for (int p = 0; p < drillLayerList.Count; p++) {
								gameController.drillGUI.RemoveWarningSprite(drillLayerList[p], i);
							}
						}
					}
				}
				// Distance is in splat pixels; for example, a hit at (10,20) with the midpoint at
				// (10,50) gives 30.
				oilDistance[drill] = Vector2.Distance(oilMidPoint, new Vector2(x, y));
			}
		}
	}

	void UpdateCurrentLayerIndex(int index, DrillController drill) {
		// Only a change of layer notifies anyone, so staying in one layer fires nothing; index 5
		// calls OilHit instead of looking up terrainLayers.
		if (drillLayers[drill] != index) {
			drillLayers[drill] = index;
			if (index == 5)
				drill.OilHit();
			else
				gameController.TerrainLayerChanged(drill, terrainLayers[drillLayers[drill]]);
		}
	}

	public static TerrainLayer CurrentTerrainLayer(DrillController drill) {
		if (_instance == null)
			return null;
		int layer = 0;
		// An unregistered drill leaves layer at 0, so the first terrain layer is returned.
		_instance.drillLayers.TryGetValue(drill, out layer);
		return _instance.terrainLayers[layer];
	}

	public static float GetOilDistance(DrillController drill) {
		if (_instance == null)
			return 0;
		float distance = 0;
		// Unknown drills give 0; for example, 30 pixels with multiplier 4 returns 120.
		_instance.oilDistance.TryGetValue(drill, out distance);
		return distance * _instance.oilDistanceMultiplier;
	}

	public static float GetOptimalOilDistance() {
		int y = (int)_instance.oilMidPoint.y;
		Color col = _instance._splatMapPixels[(int)(_instance.oilMidPoint.x + y * _instance.splatTexture.width)];
		float distance = 0;
		// Walks in increasing y from the oil midpoint while the pixel stays near black, counting
		// pixels until the first one that isn't.
		while (col.r < 0.1f && col.g < 0.1f && col.b < 0.1f) {
			y++;
			col = _instance._splatMapPixels[(int)(_instance.oilMidPoint.x + y * _instance.splatTexture.width)];
			distance++;
		}
		return distance * _instance.oilDistanceMultiplier;
	}

	public static void LoadLevel(int index) {

		// Any loaded level is unloaded first, which destroys its splat plane.
		if (_instance._loadedLevel != null) UnLoad();
		// The asset path is built from the index, so index 3 loads "DrillLevelSettings/Level 3".
		LevelTerrain level = (LevelTerrain)Resources.Load("DrillLevelSettings/Level " + index.ToString(), typeof(LevelTerrain));
		_instance.Load(level);
	}

	struct GasPocket {
		public List<Pixel> pixels;
	}
}
