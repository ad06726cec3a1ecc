/*
 * Builds the license plots for a match, prices them, gives each plot a seismic data path, and then
 * samples the map on a res by res grid so that a world position can be mapped back to a license.
 * LoadLicenseMap runs as a coroutine. It can first create plot objects from the location's map
 * generator. It then gathers every child License, lets Reservoir assign potential sizes and
 * prices, and pairs each plot with a shuffled path of the same potential size. Last, ProcessMap
 * fills pixelIndexToLicense, which GetLicenseAt reads. Purchases go over Photon: the requesting
 * client records a pending operation, only the master client decides, and a buffered RPC applies
 * the result on every client.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = System.Random;

public class LicenseMap : Photon.MonoBehaviour
{
    public GameObject licenseMapPrefab;
    /// <summary>
    /// Side length of the square lookup grid; ProcessMap fills res * res cells.
    /// </summary>
    public int res = 256;
    public bool saveImage;
    public bool updateMap;
    public Texture2D tex;
    public MeshRenderer licenseOverlay;
    public Color[] overlayColors;
    public SeismicLevelData[] seismicData;
    /// <summary>
    /// World side length of the map, copied from MainGame in LoadLicenseMap; used with res to size
    /// the grid cells.
    /// </summary>
    float size = 0;
    /// <summary>
    /// Grid cell to license lookup, indexed y * res + x, filled by ProcessMap and read by
    /// GetLicenseAt.
    /// </summary>
    internal License[] pixelIndexToLicense;
    /// <summary>
    /// Seismic paths grouped by potential size; they are kept after use so the shuffled stacks can
    /// be refilled from them.
    /// </summary>
    readonly List<string> seismicPathsLow = new List<string>();
    readonly List<string> seismicPathsMedium = new List<string>();
    readonly List<string> seismicPathsHigh = new List<string>();
    public License[] licenses;
    static LicenseMap instance;
    public License lastPurchasedLicense;    

    /// <summary>
    /// Pending purchase requests keyed by NetworkOperation.key. A second request with the same key
    /// is ignored, and the reply RPC uses this map to find its operation.
    /// </summary>
    Dictionary<string, NetworkOperation> purchases = new Dictionary<string, NetworkOperation>();
    /// <summary>
    /// World units per grid cell: for size 1000 and res 256 it is about 3.9.
    /// </summary>
    float inc;
    /// <summary>
    /// Finds the scene's LicenseMap on first use and caches it; logs an error and returns null when
    /// there is none.
    /// </summary>
    public static LicenseMap Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (LicenseMap)FindObjectOfType(typeof(LicenseMap));
                if (instance == null)
                {
                    Debug.LogError(string.Format("No LicenseMap found in scene"));
                }
            }
            return instance;
        }
    }

    public IEnumerator LoadLicenseMap(Location location)
    {
        // size and inc must be set before ProcessMap or GetLicenseAt run, since both scale by
        // them.
        size = MainGame.Instance.size;
        inc = size / res;

        //=========Procedural License Map==================
        if (licenseMapPrefab != null)
        {
            MapGenerator mapGenerator = null;
            // Each Location value selects a different island layout from MainGame; two of them use
            // the first entry of a list.
            switch (location)
            {
                case(Location.NorthSea):
                    mapGenerator = MainGame.Instance.fewBigIslandsNearMiddleMap;
                    break;
                case (Location.Qatar):
                    mapGenerator = MainGame.Instance.oneBigIslandNearMiddleMap[0];
                    break;
                case (Location.WestAfrica):
                    mapGenerator = MainGame.Instance.fewSmallIslandsNearEdgesMap;
                    break;
                case (Location.GulfOfMexico):
                    mapGenerator = MainGame.Instance.manySmallIslandsMap;
                    break;
                case (Location.FifthLocation):
                    mapGenerator = MainGame.Instance.fourBigIslandsNearEdgesMap[0];
                    break;
            }            
            // Yielding between the heavy steps spreads the work over several frames.
            yield return 0;

            // The generator returns one mesh set per plot: a collider mesh, an edge mesh, a center
            // point and a deep-water flag.
            LicenseMeshesAndCenter[] licenseMapMeshes = mapGenerator.CreateLicenseMapMeshes((int)size, (int)size);
            yield return 0;

            License[] newLicenses = new License[licenseMapMeshes.Length];
            var newSeismicData = new SeismicLevelData[licenseMapMeshes.Length];

            for (int i = 0; i < licenseMapMeshes.Length; i++)
            {
                // Each plot is a copy of the prefab parented here. Its name is 1-based while
                // license.index is 0-based, so plot "1" has index 0.
                var licenseGO = (GameObject) Instantiate(licenseMapPrefab);
                int index = i;
                licenseGO.name = (index + 1) + string.Empty;
                licenseGO.transform.parent = transform;
                licenseGO.transform.localPosition = licenseMapPrefab.transform.localPosition;

                // The same collider mesh is used both for drawing and for the MeshCollider that
                // ProcessMap's raycasts hit.
                licenseGO.GetComponent<MeshFilter>().sharedMesh = licenseMapMeshes[i].colliderMesh;
                MeshCollider meshCollider = licenseGO.GetComponent<MeshCollider>();
                meshCollider.sharedMesh = licenseMapMeshes[i].colliderMesh;

                License license = licenseGO.GetComponent<License>();
                license.index = index;
                license.edgeRenderer.GetComponent<MeshFilter>().sharedMesh = licenseMapMeshes[i].edgeMesh;
                newLicenses[i] = license;

                license.centerGameObject.transform.localPosition = licenseMapMeshes[i].center;
                // centerPosition is read after the local position is set, so it holds the
                // resulting world position.
                license.centerPosition = license.centerGameObject.transform.position;
                license.deepWater = licenseMapMeshes[i].deepWater;

                newSeismicData[i] = licenseGO.GetComponent<SeismicLevelData>();
            }

            licenses = newLicenses;
            seismicData = newSeismicData;
        }
        //==================================================

        licenses = GetComponentsInChildren<License>();
        // The list was just rebuilt from every License under this object, so procedural plots and
        // plots placed in the scene are treated alike. The potential distribution has to be set
        // before the three price passes, which each handle one potential size.
        Reservoir.CalculateLicensePotentialDistribution(RoomSettingsComponent.Instance.resourceDistribution, licenses);

        Reservoir.CalculateLicenseDistribution(Reservoir.PotentialSize.Low, licenses, GameBalance.Instance.licensePriceLow);
        Reservoir.CalculateLicenseDistribution(Reservoir.PotentialSize.Medium, licenses, GameBalance.Instance.licensePriceMedium);
        Reservoir.CalculateLicenseDistribution(Reservoir.PotentialSize.High, licenses, GameBalance.Instance.licensePriceHigh);
        

        // Sorts every playable seismic map into the three size lists; an index of any other size
        // is only logged and dropped.
        foreach (var index in SeismicMapData.playableMaps)
        {
            Reservoir.PotentialSize seismicSize;
            string pathData = SeismicLevelData.FromIntToStringPath(index, out seismicSize);
            switch (seismicSize)
            {
                case Reservoir.PotentialSize.Low:
                    seismicPathsLow.Add(pathData);
                    break;
                case Reservoir.PotentialSize.Medium:
                    seismicPathsMedium.Add(pathData);
                    break;
                case Reservoir.PotentialSize.High:
                    seismicPathsHigh.Add(pathData);
                    break;
                default:
                    Debug.LogWarning(" no path difficulty for :" + index);
                    break;
            }
        }

        // Each size gets its own shuffled stack, so plots draw paths without repeats until that
        // stack runs out.
        var liLow = ShuffleListToStack(seismicPathsLow);
        var liMed = ShuffleListToStack(seismicPathsMedium);
        var liHigh = ShuffleListToStack(seismicPathsHigh);

        // Replaces any array built in the procedural step. The slot of a null license, or of a
        // license left without a path, stays null.
        seismicData = new SeismicLevelData[licenses.Length];

        int seismicDataAdded = 0;

        for (int i = 0; i < licenses.Length; i++)
        {
            License li = licenses[i];
            if (li == null)
                continue;

            string pathData = string.Empty;
            // Popping an empty stack throws. The catch logs how many paths each size had left and
            // rethrows, which ends the coroutine; this happens when a size has no playable paths
            // at all.
            try
            {
                switch (li.potentialSize)
                {
                    case Reservoir.PotentialSize.Low:
                        pathData = liLow.Pop();
                        break;
                    case Reservoir.PotentialSize.Medium:
                        pathData = liMed.Pop();
                        break;
                    case Reservoir.PotentialSize.High:
                        pathData = liHigh.Pop();
                        break;
                    default:
                        Debug.LogError("NO SEISMIC TEXTURE PATH DATA FOUND, NOT COOL BRO!");
                        break;
                }
            }
            catch (System.Exception)
            {
                Debug.LogError("Error with " + li.potentialSize + " \n" + liLow.Count + " lows, " + liMed.Count + " mediums, " + liHigh.Count + " highs");
                throw;
            }

            // Refilling an emptied stack means a path repeats only after every path of that size
            // has been handed out once. With 3 low paths and 5 low plots, the first 3 plots get
            // distinct paths and the last 2 draw from a fresh shuffle.
            if (liLow.Count <= 0)
                liLow = ShuffleListToStack(seismicPathsLow);
            if (liMed.Count <= 0)
                liMed = ShuffleListToStack(seismicPathsMedium);
            if (liHigh.Count <= 0)
                liHigh = ShuffleListToStack(seismicPathsHigh);

            // Reached when the size was not Low, Medium or High; the plot is then marked as having
            // no potential.
            if (string.IsNullOrEmpty(pathData))
            {
                Debug.LogError("NO MORE SEISMIC TEXTURE DATA FOUND FOR " + i + " license.potentialSize:'" + li.potentialSize + "', NOT COOL BRO!");
                
                li.potentialSize = Reservoir.PotentialSize.None;
                li.expectedSize = Reservoir.ExpectedSize.None;
            }
            else
            {
                SeismicLevelData sd;

                // A plot may already carry SeismicLevelData from the prefab, so the existing
                // component is reused instead of a second one being added.
                if (li.gameObject.GetComponent<SeismicLevelData>() == null)
                    sd = li.gameObject.AddComponent<SeismicLevelData>();
                else
                    sd = li.gameObject.GetComponent<SeismicLevelData>();

                seismicData[i] = sd;

                li.seismicData = sd;
                // The link goes both ways, so the license and its seismic data can each reach the
                // other.
                sd.license = li;

                sd.SetData(pathData);
                seismicDataAdded++;
            }
        }
        yield return 0;

        // In play mode the coroutine waits until the grid is complete. Outside play mode the grid
        // is started without waiting, and only when none exists yet.
        if (Application.isPlaying)
        {
            yield return StartCoroutine(MakeTexture());
        }
        else
        {
            if(pixelIndexToLicense == null || pixelIndexToLicense.Length <= 0)
                StartCoroutine(ProcessMap());
        }
    }

    void Update()
    {
        // Setting updateMap, for example from the inspector, rebuilds the grid once on the next
        // frame.
        if (updateMap)
        {
            updateMap = false;
            UpdateTexture();
        }
    }

    public void Touch()
    {
        ;
    }

    /// <summary>
    /// Copies the collection, then repeatedly takes a random remaining element, pushes it and
    /// removes it. The stack ends up holding every element once, in random order; an empty
    /// collection gives an empty stack.
    /// </summary>
    System.Collections.Generic.Stack<T> ShuffleListToStack<T>(System.Collections.Generic.ICollection<T> collection)
    {
        List<T> sourceData = new List<T>(collection);

        Stack<T> shuffledStack = new Stack<T>();

        for (int i = 0; i < collection.Count; i++)
        {
            int rnd = UnityEngine.Random.Range(0, sourceData.Count);
            shuffledStack.Push(sourceData[rnd]);

            sourceData.RemoveAt(rnd);
        }
        return shuffledStack;
    }

    public void UpdateTexture()
    {
        StartCoroutine(MakeTexture());
    }

    IEnumerator MakeTexture()
    {
        yield return StartCoroutine(ProcessMap());
        yield return 0;
    }

    IEnumerator ProcessMap()
    {
        int pixelIndex = 0;
        // The grid starts at this object's position and runs size units along +x and +z, the same
        // range GetLicenseAt inverse-lerps over.
        pixelIndexToLicense = new License[res * res];

        // Rays start at height 100 and point straight down, and they hit only colliders on the
        // layer selected by bit 21.
        Vector3 worldPixelPosition = new Vector3(transform.position.x, 100, transform.position.z);
        Vector3 down = new Vector3(0, -200, 0);
        Vector3 pos = transform.position;

        // nextUpdate starts at the current time, so the first finished column yields at once.
        // After that the loop yields whenever a column ends more than 50 milliseconds after the
        // last yield.
        System.DateTime nextUpdate = System.DateTime.Now;
        for (int x = 0; x < res; x++)
        {
            for (int y = 0; y < res; y++)
            {
                worldPixelPosition.x = (x * inc) + pos.x;
                worldPixelPosition.z = (y * inc) + pos.z;

                RaycastHit hit;
                License li;
                if (Physics.Raycast(worldPixelPosition, Vector3.down, out hit, 10000, 1 << 21)) {
                    li = hit.collider.GetComponent<License>();
                }
                else
                {
                    // A cell with no hit falls back to the first license and draws a red debug
                    // line for two seconds.
                    Debug.DrawLine(worldPixelPosition, worldPixelPosition + down, Color.red, 2);
                    li = licenses[0];
                }

                // Row-major index, y * res + x; GetLicenseAt reads the same layout.
                pixelIndex = y*res;
                pixelIndex += x;
                pixelIndexToLicense[pixelIndex] = li;
            }

            if (System.DateTime.Now > nextUpdate)
            {
                yield return 0;
                nextUpdate = System.DateTime.Now + new System.TimeSpan(0,0,0,0,50);
            }
        }
    }

    public License GetLicenseAt(Vector3 pos)
    {
        // Returns null while no licenses exist.
        if (licenses == null)
        {
            Debug.LogWarning("GetLicenseAt: licenses == null");
            return null;
        }

        int iu, iv;
        Vector3 pp = transform.position;

        // InverseLerp clamps to 0..1, so after rounding the cell index lies in 0..res; with res
        // 256, a point halfway across gives 128. A point on the far z edge gives iv = res, which
        // points past the array and ends in the catch below, returning null.
        iu = Mathf.RoundToInt(Mathf.InverseLerp(pp.x, pp.x + size, pos.x) * res);
        iv = Mathf.RoundToInt(Mathf.InverseLerp(pp.z, pp.z + size, pos.z) * res);

        // Any failed lookup, including one made before the grid is built, is logged and answered
        // with null.
        try
        {
            var license = pixelIndexToLicense[iu + iv * res];
            if (license == null)
            {
                Debug.LogWarning("Can't GetLicenseAt " + iu + "," + iv + " " + pos);
            }
            return license;
        }
        catch (System.Exception e)
        {
            Debug.LogWarning("Can't GetLicenseAt " + iu + "," + iv + " " + pos + "\n" + e.Message);
            return null;
        }
    }

    /// <summary>
    /// Returns, for each license, its mesh triangle indices and its vertices with x and z clamped
    /// to half the map size on either side; y is kept as it is.
    /// </summary>
    public void GetLicenseVertices(out Vector3[][] verts, out int[][] indices)
    {
        verts = new Vector3[licenses.Length][];
        indices = new int[licenses.Length][];

        for (int j = 0; j < licenses.Length; j++)
        {
           List<Vector3> verticesList = new List<Vector3>();
            License li = licenses[j];
            MeshFilter mf = li.GetComponent<MeshFilter>();

            indices[j] = mf.mesh.triangles;

            foreach (var vert in mf.mesh.vertices)
            {
                Vector3 v = vert;
                v.x = Mathf.Clamp(vert.x, -MainGame.Instance.size*0.5f, MainGame.Instance.size*0.5f);
                v.z = Mathf.Clamp(vert.z, -MainGame.Instance.size*0.5f, MainGame.Instance.size*0.5f);
                verticesList.Add(v);
            }
            verts[j] = verticesList.ToArray();
        }
    }

    public License[] GetLicenses()
    {
        return licenses;
    }

    public License GetLicense(int index)
    {
        return licenses[index];
    }

    /// <summary>
    /// A request whose key is already pending is ignored. Otherwise it is recorded and the RPC goes
    /// to every client, where only the master acts on it.
    /// </summary>
    public void TryPurchaseLicense(int uid, int license, NetworkOperation networkOperation)
    {
        if (purchases.ContainsKey(networkOperation.key))
        {
            Debug.Log("Allready trying to purchase " + networkOperation.key + " relax!");
            return;
        }
        purchases.Add(networkOperation.key, networkOperation); 
        // The RPC name is taken from a delegate, so the string always matches the method name.
        photonView.RPC(new System.Action<int, int>(TryPurchaseLicenseRPC).Method.Name, PhotonTargets.All, new object[] {uid, license});
    }
    
    [RPC]
    public void TryPurchaseLicenseRPC(int uid, int licenseIndex)
    {
        // Only the master client decides, so all requests are resolved in one place.
        if (!PhotonNetwork.isMasterClient)
            return;

        BasePlayer purchaser = BasePlayer.FindPlayerFromUid(uid);
        License license = GetLicense(licenseIndex);

        bool purchaseSuccess = license.CanBePurchasedBy(purchaser);
        if (purchaseSuccess)
            license.owner = purchaser;

        // AllBuffered keeps the result in Photon's buffer, so clients that join later replay it.
        photonView.RPC(new System.Action<int, int, bool>(LicensePurchased).Method.Name, PhotonTargets.AllBuffered, new object[] { uid, license.index, purchaseSuccess });
    }

    [RPC]
    public void LicensePurchased(int uid, int licenseIndex, bool purchaseSuccess)
    {
        BasePlayer purchaser = BasePlayer.FindPlayerFromUid(uid);
        License license = GetLicense(licenseIndex);

        Debug.Log(purchaser + " " + license + " License.PurchaseLicense " + purchaseSuccess);

        // Ownership and the Owned state change only on success.
        if (purchaseSuccess)
        {
            license.owner = purchaser;
            license.state = License.State.Owned;
        }

        // Completes the pending operation stored under the key built from the purchaser's uid and
        // the license index, if this client has one; lastPurchasedLicense is set either way.
        if (uid == purchaser.uid)
        {
            string key = NetworkOperation.GetKey<PurchaseLicense>(purchaser.uid, licenseIndex);
            lastPurchasedLicense = license;
            if (purchases.ContainsKey(key))
            {
                var networkOperation = purchases[key];
                networkOperation.OnComplete(purchaseSuccess);
            }
        }

        // Colors are applied even when the purchase fails, using the purchaser's color. The fill
        // gets alpha 64/255, about 0.25, so the plot stays see-through.
        Color playerColor = purchaser.color;
        license.edgeRenderer.material.color = playerColor;
        playerColor.a = 64.0f / 255.0f;
        license.colliderRenderer.material.color = playerColor;
    }

    public void ChangeLicenseState(License license, License.State state)
    {
        // The state is sent as an int and buffered, so every client, including ones that join
        // later, casts it back to the same License.State.
        photonView.RPC(new System.Action<int, int>(NetworkChangeLicenseState).Method.Name, PhotonTargets.AllBuffered, new object[] { license.index, (int)state });
    }

    [RPC]
    public void NetworkChangeLicenseState(int licenseIndex, int newState)
    {
        License license = GetLicense(licenseIndex);
        license.state = (License.State) newState;
    }
}
