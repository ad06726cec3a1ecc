/*
 * Loads a seismic map texture from Resources and turns it into lookup data and overlay textures.
 * Each pixel's RGB is classified into a rock Layer by a 3-bit mask, and its alpha into an
 * AlphaLayer marking traps, caps and reservoir grades. SetData must run first: it stores the
 * resource path and builds the shared static lookup tables. CalculateLayers then loads the pixels
 * synchronously in PreLoad and starts the BuildLayerTextures coroutine, which classifies pixels,
 * detects edges, fades reservoir columns and creates textures, yielding whenever a frame's time
 * budget runs out. Until that coroutine sets isPrepared, the UV queries return placeholder
 * answers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
public class SeismicLevelData : MonoBehaviour {
       
    /// <summary>
    /// Per-frame work budget for the build coroutines. Once Time.realtimeSinceStartup passes
    /// nextUpdate they yield, then set a new deadline this far ahead, about one frame at 60 per
    /// second.
    /// </summary>
    private const float maxWorkTime = 0.016f; // seconds
    [SerializeField]
    private Texture2D baseData;
    private string textureDataPath;
    /// <summary>
    /// Source pixels from baseData in row-major order (index y * width + x). ProcessImage
    /// overwrites each one with the pure colour of its classified Layer, and EdgeDetect and
    /// GetLayerFromUv rely on those exact colours.
    /// </summary>
    private Color32[] allPixels;

    /// <summary>
    /// These three are set at the end of BuildLayerTextures from the alpha layer textures, and
    /// CleanupData destroys them.
    /// </summary>
    public Texture2D trapTexture;
    public Texture2D capTexture;
    public Texture2D reservoirTexture;
    public License license;


    /// <summary>
    /// AlphaLayer of every pixel, filled by ProcessImage and read by BlurReservoir and
    /// GetReservoirLayerFromUv.
    /// </summary>
    private AlphaLayer[] alphaLookup;
    private int width;
    private int height;
    /// <summary>
    /// Three slots indexed by AlphaLayer values 0 to 2 (Traps, Caps, PossibleReservoir). All
    /// reservoir grades share the PossibleReservoir slot.
    /// </summary>
    private Texture2D[] alphaLayerTextures;
    private Color32[][] alphaLayerPixels;
    /// <summary>
    /// Static tables are built once in SetStaticData and shared by every instance.
    /// lookupAlphaLayerFromColor32 maps each alpha byte 0 to 255 to its AlphaLayer, so ProcessImage
    /// avoids a range search per pixel.
    /// </summary>
    private static Color32[] lookupRGBFromAlphaLayer;
    private static AlphaLayer[] lookupAlphaLayerFromColor32;
    // layers are color32 bitmasks 
    public enum Layer {
        Black, /*    no color */
        BlueSandstone, /*    Sandstone   blau 0 0 255*/
        GreenLimestone, /*    Limestone   grun 0 255 0*/
        CyanShale, /*    Shale       turkis 255 0 0*/
        RedSalt, /*    Salt        rot  255 0 0*/
        MagentaVolcanics, /*    Volcanoes   lila 0 255 0*/
        YellowChalk, /*    Chalk       gelb 0 0 255*/
        White /*    no color */
    };
    /// <summary>
    /// The first six values index alphaValues. Nothing is the fallback for alphas that match no
    /// target. Only the values 0 to 2 have their own texture.
    /// </summary>
    public enum AlphaLayer {
        Traps,
        Caps,
        PossibleReservoir,
        ReservoirLow,
        ReservoirMedium,
        ReservoirHigh,
        Nothing
    };
    /// <summary>
    /// Tooltip data for one rock layer. The instances in strataInformation are shared, so
    /// GetLayerFromUv returns the same object every time for a given layer.
    /// </summary>
    public class StrataLayer {
        public Layer layer;
        public string name;
        public string perosity;
        public string permability;

        public StrataLayer(Layer layer, string name, string perosity, string permability) {
            this.layer = layer;
            this.name = name;
            this.perosity = perosity;
            this.permability = permability;
        }
        /// <summary>
        /// Black and White have no icon; for them this logs an error and returns None.
        /// </summary>
        public TooltipIcon GetIcon() {
            switch (layer) {
                case Layer.BlueSandstone:
                    return TooltipIcon.Sandstone;
                case Layer.CyanShale:
                    return TooltipIcon.Shale;
                case Layer.GreenLimestone:
                    return TooltipIcon.Limestone;
                case Layer.MagentaVolcanics:
                    return TooltipIcon.Volcanics;
                case Layer.RedSalt:
                    return TooltipIcon.Salt;
                case Layer.YellowChalk:
                    return TooltipIcon.Chalck;
                default:
                    Debug.LogError("Ni ni ni no Layer Found") ;
                    return TooltipIcon.None;
            }
        }
    }
    /// <summary>
    /// Target alpha per AlphaLayer index 0 to 5. A pixel matches a target only if its alpha lies
    /// strictly within 10 of it, so 28 covers 19 to 37, and gaps such as 38 to 51 give Nothing.
    /// </summary>
    private readonly int[] alphaValues = new int[] { 28, 61, 100, 143, 191, 242 }; /*uint max =255*/
    /// <summary>
    /// Starts empty so the array exists before SetStaticData fills its eight Layer-indexed entries.
    /// </summary>
    private static  StrataLayer[] strataInformation = new StrataLayer[0];
    /// <summary>
    /// Two pattern textures, chosen by lookupPatternIndexFromLayer: 0 holds Sandstone, Limestone
    /// and Shale, and 1 holds Salt, Volcanics and Chalk.
    /// </summary>
    public Texture2D[] layerTextures;
    private Color32[][] layerPixels;
    private static Color32[] lookupRGBFromLayer;
    private static Color32[] lookupColorFromLayer;
    private void Start() {
        
    }
    /// <summary>
    /// A full edge is opaque black. The neighbour across a colour change gets the half-transparent
    /// variant.
    /// </summary>
    private readonly Color32 edgeColor = new Color32(0, 0, 0, 255);
    private readonly Color32 halfEdgeColor = new Color32(0, 0, 0, 125);
    public Texture2D edgeTexture;
    private Color32[] edgePixels;
    /// <summary>
    /// Set only at the end of BuildLayerTextures and cleared by CalculateLayers and CleanupData.
    /// The UV queries check it because their arrays are incomplete before then.
    /// </summary>
    internal bool isPrepared;
    void Update() {
    }
    /// <summary>
    /// Deadline shared by BuildLayerTextures and ProcessImage. Each reset puts it maxWorkTime after
    /// the current time.
    /// </summary>
    float nextUpdate;
    /// <summary>
    /// Equality compares only r, g and b and ignores alpha.
    /// </summary>
    private class ColorRegion : IEqualityComparer <Color32> {
        internal List<int> pixelIndexs = new List<int>();
        public bool Equals(Color32 x, Color32 y) {
            return x.r == y.r &&
                x.g == y.g &&
                x.b == y.b;
        }

        public int GetHashCode(Color32 obj) {
            int hash = obj.r << 8;
            hash |= obj.g << 8;
            hash |= obj.b << 8;
            return hash;
        }
    }
    /// <summary>
    /// Must be called before CalculateLayers: PreLoad loads from this path, and ProcessImage reads
    /// the static tables built here.
    /// </summary>
    public void SetData(string dataPathName) {
        textureDataPath = dataPathName;
        SetStaticData();

    }
    void SetStaticData() {
        // The static tables are shared by every instance, so they are built only once; this array
        // being non-null marks the build as done.
        if (lookupRGBFromAlphaLayer != null) {
            return;
        }
        // One entry per AlphaLayer value. All four reservoir values share one colour, so they look
        // alike in the reservoir texture until BlurReservoir lowers their alpha.
        lookupRGBFromAlphaLayer = new Color32[7];
        lookupRGBFromAlphaLayer[(int)AlphaLayer.Caps] = new Color32(66, 182, 255, 255);
        lookupRGBFromAlphaLayer[(int)AlphaLayer.Traps] = new Color32(255, 191, 0, 255);

        Color32 col = new Color32(1, 77, 100, 255);
        lookupRGBFromAlphaLayer[(int)AlphaLayer.PossibleReservoir] = col;
        lookupRGBFromAlphaLayer[(int)AlphaLayer.ReservoirLow] = col;
        lookupRGBFromAlphaLayer[(int)AlphaLayer.ReservoirMedium] = col;
        lookupRGBFromAlphaLayer[(int)AlphaLayer.ReservoirHigh] = col;
        lookupRGBFromAlphaLayer[(int)AlphaLayer.Nothing] = Color.black;

        lookupAlphaLayerFromColor32 = new AlphaLayer[256];
        Color32 allNone = new Color32(0, 0, 0, 0);
        // Precomputes the AlphaLayer for every alpha byte. GetAlphaLayerFromColor reads only
        // alpha, so RGB stays zero.
        for (int i = 0; i < lookupAlphaLayerFromColor32.Length; i++) {
            allNone.a = (byte)i;
            lookupAlphaLayerFromColor32[i] = GetAlphaLayerFromColor(ref allNone);
        }

        // Eight entries, one per 3-bit Layer mask. lookupColorFromLayer holds the Layer's own mask
        // colour. lookupRGBFromLayer holds the colour written into its pattern texture, where each
        // layer of a group uses its own channel, so Shale and Salt are both red but in different
        // textures.
        lookupPatternIndexFromLayer = new int[8];
        lookupRGBFromLayer = new Color32[8];
        lookupColorFromLayer = new Color32[8];
        for (int i = 0; i < lookupRGBFromLayer.Length; i++) {
            lookupPatternIndexFromLayer[i] = GetPatternIndexFromLayer((Layer)i);
            lookupColorFromLayer[i] = GetColorFromLayer((Layer)i);
            lookupRGBFromLayer[i] = GetRGBFromLayer((Layer)i);
        }

        // Indexed by Layer. Black and White get blank text, so tooltips over unclassified black or
        // white pixels show blanks.
        strataInformation = new StrataLayer[8];
        string med = GUIString.LayerMedium;
        string high = GUIString.LayerHigh;
        string tight = GUIString.LayerTight;
        string low = GUIString.LayerLow;

        strataInformation[(int)Layer.BlueSandstone] = new StrataLayer(Layer.BlueSandstone, GUIString.LayerSandstone, med, high);
        strataInformation[(int)Layer.CyanShale] = new StrataLayer(Layer.CyanShale, GUIString.LayerShale, low, tight);
        strataInformation[(int)Layer.GreenLimestone] = new StrataLayer(Layer.GreenLimestone, GUIString.LayerLimestone, med, med);
        strataInformation[(int)Layer.YellowChalk] = new StrataLayer(Layer.YellowChalk, GUIString.LayerChalk, high, low);
        strataInformation[(int)Layer.RedSalt] = new StrataLayer(Layer.RedSalt, GUIString.LayerSalt, tight, tight);
        strataInformation[(int)Layer.MagentaVolcanics] = new StrataLayer(Layer.MagentaVolcanics, GUIString.LayerVolcanics, tight, tight);

        strataInformation[(int)Layer.Black] = new StrataLayer(Layer.Black, " ", " ", " ");

        strataInformation[(int)Layer.White] = new StrataLayer(Layer.White, " ", " ", " ");


    }

    #region CleanUp
    public void CleanupData() {
        // allPixels is only set by PreLoad, which creates the other arrays right after it. So this
        // guard skips cleanup when nothing was loaded and makes a second call return at once.
        if (allPixels == null) {
            return;
        }
        allPixels = null;
        DestroyImmediate(capTexture);
        DestroyImmediate(trapTexture);
        DestroyImmediate(reservoirTexture);
        isPrepared = false;


        baseData = null;
        capTexture = null;
        trapTexture = null;
        reservoirTexture = null;

        DestroyImmediate(edgeTexture);
        edgeTexture = null;
        edgePixels = null;

        for (int i = 0; i < layerTextures.Length; i++) {
            Destroy(layerTextures[i]);
            layerTextures[i] = null;
            layerPixels[i] = null;
        }
        layerTextures = null;
        layerPixels = null;
        // BuildLayerTextures has already cleared these slots, so this loop mainly drops the pixel
        // arrays; the alpha textures themselves are destroyed above through the three public
        // fields.
        for (int i = 0; i < alphaLayerTextures.Length; i++) {
            Destroy(alphaLayerTextures[i]);
            alphaLayerTextures[i] = null;
            alphaLayerPixels[i] = null;
        }
        alphaLayerTextures = null;
        alphaLayerPixels = null;




        alphaLookup = null;
        GC.Collect();
    }
    #endregion

    #region Data Acces
    /// <summary>
    /// use te color at the texture
    /// </summary>
    /// <param name="texcoord"></param>
    /// <returns></returns>
    public StrataLayer GetLayerFromUv(Vector2 texcoord) {
        // Before the build finishes, this returns a fresh placeholder instead of reading
        // incomplete arrays.
        if (!isPrepared) {
            return new StrataLayer(Layer.White, "Loading..", "..", "..");
        }

        // UV 0 to 1 is scaled to pixel coordinates and rounded. On a 200 × 100 map, (0.5, 0.25)
        // gives u = 100 and v = 25, so the index is 25 * 200 + 100 = 5100. The clamp then keeps
        // the index non-negative and inside allPixels.
        int u = Mathf.RoundToInt(texcoord.x * width);
        int v = Mathf.RoundToInt(texcoord.y * height);
        int index = v * width + u;
        index = Mathf.Min((width - 1) * (height - 1), Mathf.Max(0, index));
        // By now allPixels holds pure Layer colours, so GetLayerFromColor gives back the Layer
        // that ProcessImage assigned.
        Color32 pixel = allPixels[index] ;
        Layer layer = GetLayerFromColor(pixel);
        return strataInformation[(int)layer];

    }

    /// <summary>
    /// use the alpha layer to 
    /// </summary>
    /// <param name="texcoord"></param>
    /// <returns></returns>
    public AlphaLayer GetReservoirLayerFromUv(Vector2 texcoord) {
        if (!isPrepared) {
            return AlphaLayer.Nothing;
        }


        int u = Mathf.RoundToInt(texcoord.x * width);
        int v = Mathf.RoundToInt(texcoord.y * height);
        int index = GetPixelIndex(u, v);

        if (IsRealReservoir(alphaLookup[index])) {
            return alphaLookup[index];
        }
        // When the exact pixel isn't a graded reservoir, this probes a 3 × 3 grid spaced 5 pixels
        // apart (offsets -5, 0 and 5 on each axis, the centre included) and returns the first
        // graded reservoir found. Otherwise the last probe, at (u + 5, v + 5), decides the result,
        // so a nearby PossibleReservoir, Trap, Cap or Nothing can come back.
        for (int i = -5; i <= 5; i+= 5) {
            for (int j = -5; j <= 5; j += 5) {
                index = GetPixelIndex(u + i, v + j);
                if (IsRealReservoir(alphaLookup[index])) {
                    return alphaLookup[index];
                }
            }
        }
        return alphaLookup[index];
    }
    /// <summary>
    /// Row-major index clamped to the range 0 to width * height - 1. An x outside 0 to width - 1
    /// spills into the next row: with width 100, (-5, 10) gives 995, which is x 95 in row 9.
    /// </summary>
    private int GetPixelIndex(int x, int y) {
        int index = y * width + x;
        index = Mathf.Min(width * height - 1, Mathf.Max(0, index));
        return index;
    }
    /// <summary>
    /// PossibleReservoir does not count here; only the three graded values do.
    /// </summary>
    public static bool IsRealReservoir(AlphaLayer alphaLayer) {
        return alphaLayer == AlphaLayer.ReservoirLow ||
            alphaLayer == AlphaLayer.ReservoirHigh ||
            alphaLayer == AlphaLayer.ReservoirMedium;
    }
    #endregion

    #region Process Image
    /// <summary>
    /// takes the baseData and creates all necersery work for us.
    /// process the base pixels and create modified versions. This is for displaying on HUD instead of shader.
    /// 
    /// </summary>
    public void CalculateLayers() {
        // Readers see the map as not prepared from here until the coroutine finishes. PreLoad runs
        // synchronously, so its arrays exist before the first coroutine step.
        isPrepared = false;
        PreLoad();
        StartCoroutine(BuildLayerTextures());
    }


    internal void PreLoad() {
        // When Resources.Load finds nothing at the path it returns null, and the method stops with
        // the per-map arrays unset.
        baseData = UnityEngine.Resources.Load<Texture2D>(textureDataPath);
        if (baseData == null) {
            Debug.LogWarning("baseData was null from " + textureDataPath);
            return;
        }
        width = baseData.width;
        height = baseData.height;
        allPixels = baseData.GetPixels32();
        Debug.Log(" PreLoad "+textureDataPath + " "+ baseData + " " + width +" x "+height);
        Color32 none = new Color32(0, 0, 0, 0);
        // Edge pixels start fully transparent, so only detected edges are drawn.
        edgePixels = new Color32[width * height];
        for (int i = 0; i < edgePixels.Length; i++) {
            edgePixels[i] = none;
        }

        // Each pixel is written into only one of the two pattern arrays. The other keeps its
        // zeroed, transparent default at that pixel.
        layerTextures = new Texture2D[2];
        layerPixels = new Color32[2][];
        for (int i = 0; i < layerPixels.Length; i++) {
            layerPixels[i] = new Color32[width * height];
        }

        // Alpha layer pixels start as transparent white. ProcessImage paints only pixels whose
        // AlphaLayer has a texture.
        Color32 alphaNone = (Color32)new Color(1, 1, 1, 0);
        alphaLayerTextures = new Texture2D[3];
        alphaLayerPixels = new Color32[3][];
        for (int i = 0; i < alphaLayerPixels.Length; i++) {
            alphaLayerPixels[i] = new Color32[width * height];
            for (int j = 0; j < alphaLayerPixels[i].Length; j++) {
                alphaLayerPixels[i][j] = alphaNone;
            }
        }

        alphaLookup = new AlphaLayer[width * height];
    }
    /// <summary>
    /// Classifies the map's pixels, then builds its edge, layer and alpha textures, spread over frames.
    /// </summary>
    /// <returns></returns>
    internal IEnumerator BuildLayerTextures() {
        if (allPixels == null) {
            Debug.LogWarning("allPixels null");
        }
        // Yields once, so CalculateLayers returns before any pixel work starts.
        yield return 0;
        DateTime t1 = DateTime.Now;
        nextUpdate = Time.realtimeSinceStartup + maxWorkTime;

        // The order matters. ProcessImage fills allPixels, alphaLookup and the pixel arrays that
        // EdgeDetect, BlurReservoir and texture creation then read.
        yield return StartCoroutine(ProcessImage());
        // After each step the coroutine yields for a frame only if the budget is spent, then
        // starts a new budget.
        if (Time.realtimeSinceStartup > nextUpdate) {
            yield return 0;
            nextUpdate = Time.realtimeSinceStartup + maxWorkTime;
        }
        
        EdgeDetect();
        if (Time.realtimeSinceStartup > nextUpdate) {
            yield return 0;
            nextUpdate = Time.realtimeSinceStartup + maxWorkTime;
        }
        edgeTexture = CreateTexture(edgePixels, "edgeTexture");
        if (Time.realtimeSinceStartup > nextUpdate) {
            yield return 0;
            nextUpdate = Time.realtimeSinceStartup + maxWorkTime;
        }
        for (int i = 0; i < layerPixels.Length; i++) {
            layerTextures[i] = CreateTexture(layerPixels[i], "testMap" + i);
            if (Time.realtimeSinceStartup > nextUpdate) {
                yield return 0;
                nextUpdate = Time.realtimeSinceStartup + maxWorkTime;
            }
        }
        // BlurReservoir must edit alphaLayerPixels before the alpha textures are created, because
        // each texture takes its pixels when it is created.
        BlurReservoir();
        if (Time.realtimeSinceStartup > nextUpdate) {
            yield return 0;
            nextUpdate = Time.realtimeSinceStartup + maxWorkTime;
        }
        for (int i = 0; i < alphaLayerPixels.Length; i++) {
            alphaLayerTextures[i] = CreateTexture(alphaLayerPixels[i], "testAlpha" + i + " " + (AlphaLayer)i);
            if (Time.realtimeSinceStartup > nextUpdate) {
                yield return 0;
                nextUpdate = Time.realtimeSinceStartup + maxWorkTime;
            }
        }
       
       
        
        // Picks textures by AlphaLayer value, then clears the array slots, so the public fields
        // are the only holders and CleanupData destroys them there.
        trapTexture = alphaLayerTextures[(int)AlphaLayer.Traps];
        capTexture = alphaLayerTextures[(int)AlphaLayer.Caps];
        reservoirTexture = alphaLayerTextures[(int)AlphaLayer.PossibleReservoir];
        for (int i = 0; i < alphaLayerTextures.Length; i++) {
            alphaLayerTextures[i] = null;
            
        }
        
        Debug.Log("calc took " + (DateTime.Now - t1));
        isPrepared = true;
    }

    private static int[] lookupPatternIndexFromLayer;

    private IEnumerator ProcessImage() {
        yield return 0;
        nextUpdate =  Time.realtimeSinceStartup + maxWorkTime;
        // patternMap and previousValidPixel carry over from the last rock pixel, even across
        // columns. So a black or white pixel is filled with the colour of the layer just before it
        // in the walk, in that layer's pattern map. Both are set only from the six rock layers, so
        // patternMap stays 0 or 1.
        int patternMap = 0;

        Color32 previousValidPixel = (Color32)Color.black;
        int pixelIndex = 0;
        // Walks column by column (x outer) and checks the time budget after each column. The
        // row-major index keeps the array layout independent of this walk order.
        for (int x = 0; x < width; x ++) {
            for (int y = 0; y < height; y ++) {
                 pixelIndex = y * width + x; /* value from the emiter */
                #region Alpha
                Color32 pixel = allPixels[pixelIndex];
                // The alpha byte indexes the precomputed table; for example, a = 145 gives
                // ReservoirLow because it is within 10 of 143.
                AlphaLayer alphaLayer = lookupAlphaLayerFromColor32[pixel.a];
                
                alphaLookup[pixelIndex] = alphaLayer;
                int alphaIndex = (int)alphaLayer;

                // Every reservoir grade is painted into the single PossibleReservoir array, and
                // Traps and Caps go to their own slot. Nothing (6) is past the three arrays, so it
                // is skipped.
                if (alphaLayer == AlphaLayer.PossibleReservoir ||
                    alphaLayer == AlphaLayer.ReservoirLow ||
                    alphaLayer == AlphaLayer.ReservoirMedium ||
                    alphaLayer == AlphaLayer.ReservoirHigh) {
                    alphaLayerPixels[(int)AlphaLayer.PossibleReservoir][pixelIndex] = lookupRGBFromAlphaLayer[alphaIndex];
                } else if (alphaIndex < alphaLayerPixels.Length) {
                    alphaLayerPixels[alphaIndex][pixelIndex] = lookupRGBFromAlphaLayer[alphaIndex];
                }
                #endregion

                #region Sub Layer

                // 3-bit mask with a threshold of 127 per channel: for example, (200, 30, 220)
                // gives 4 | 0 | 1 = 5, which is MagentaVolcanics.
                int bitmask = (pixel.r > 127 ? 1 : 0) << 2;
                bitmask |= (pixel.g > 127 ? 1 : 0) << 1;
                bitmask |= (pixel.b > 127 ? 1 : 0);
                Layer layer = (Layer)bitmask;
                int layerIndex = (int)layer;
                // Replaces the pixel with its Layer's pure colour, which the later stages compare
                // exactly.
                pixel = lookupColorFromLayer[layerIndex];
                
                switch (layer) {
                    case Layer.Black:
                    case Layer.White:
                        allPixels[pixelIndex] = pixel;

                        layerPixels[patternMap][pixelIndex] = previousValidPixel; 
                        continue;
                 
                }
                // A rock layer writes its channel colour into its pattern map, and that colour
                // becomes the fill for the black or white pixels that follow.
                allPixels[pixelIndex] = pixel;
                patternMap = lookupPatternIndexFromLayer[layerIndex];
                layerPixels[patternMap][pixelIndex] = lookupRGBFromLayer[layerIndex];
                previousValidPixel = lookupRGBFromLayer[layerIndex];

                #endregion
            }
            if (Time.realtimeSinceStartup > nextUpdate) {
                yield return 0;
                nextUpdate = Time.realtimeSinceStartup + maxWorkTime;
            }
        }
    }



    /// <summary>
    /// Compares each pixel with its right, next-row and diagonal neighbours, in that order, and
    /// stops at the first case found. A black pixel or black neighbour marks only this pixel; a
    /// colour change also marks the neighbour as a half edge. The last column and row are never the
    /// centre pixel, so neighbour indices stay in range, but they can still receive half edges.
    /// </summary>
    private void EdgeDetect() {
        Color32 col = (Color32)Color.black;
        int pixelIndex = 0;
        for (int x = 0; x < width - 1; x++)
        {
            for (int y = 0; y < height - 1; y++)
            {
                pixelIndex = y * width + x; /* value from the emiter */
                Color32 pixel = allPixels[pixelIndex];
                if (pixel.r == col.r && pixel.g == col.g && pixel.b == col.b) {
                    edgePixels[pixelIndex] = edgeColor;
                    continue;
                }
                Color32 otherPixel = allPixels[pixelIndex + 1 ];
                if (otherPixel.r == col.r && otherPixel.g == col.g && otherPixel.b == col.b)
                {
                    edgePixels[pixelIndex] = edgeColor;
                    continue;
                }
                if (pixel.r != otherPixel.r || pixel.g != otherPixel.g || pixel.b != otherPixel.b) {
                    edgePixels[pixelIndex] = edgeColor;
                    // A half edge set here may later be overwritten by a full edge when the walk
                    // reaches that neighbour.
                    edgePixels[pixelIndex + 1] = halfEdgeColor;
                    continue;
                }
                otherPixel = allPixels[pixelIndex + width];
                if (otherPixel.r == col.r && otherPixel.g == col.g && otherPixel.b == col.b)
                {
                    edgePixels[pixelIndex] = edgeColor;
                    continue;
                }
                if (pixel.r != otherPixel.r || pixel.g != otherPixel.g || pixel.b != otherPixel.b)
                {
                    edgePixels[pixelIndex] = edgeColor;
                    edgePixels[pixelIndex + width] = halfEdgeColor;
                    continue;
                }
                
                otherPixel = allPixels[pixelIndex + 1 + width];
                if (otherPixel.r == col.r && otherPixel.g == col.g && otherPixel.b == col.b)
                {
                    edgePixels[pixelIndex] = edgeColor;
                    continue;
                }
                if (pixel.r != otherPixel.r || pixel.g != otherPixel.g || pixel.b != otherPixel.b) {
                    edgePixels[pixelIndex] = edgeColor;
                    edgePixels[pixelIndex + 1 + width] = halfEdgeColor;
                    continue;
                }
            }
        }
    }

    /// <summary>
    /// takes all Reservoir Pixels in column where there is a lower or caps pixel directly below.
    /// counts the amount of pixels for the column and decreases its left alpha pixels
    /// </summary>
    private void BlurReservoir() {
        // Finds the bottom of each reservoir run: an interior pixel whose AlphaLayer is a
        // reservoir value and differs from the pixel one row below (index - width). From there it
        // counts upward, at most 100 rows, until a Nothing, Trap or Cap pixel, and fades the
        // PossibleReservoir alpha over that run, most strongly at the bottom.
        for (int x = 1; x < width - 1; x++) {
            for (int y = 1; y < height - 1; y++) {
                int pixelIndex = y * width + x;
                AlphaLayer alphaLayer = alphaLookup[pixelIndex];
                if (alphaLayer == AlphaLayer.Nothing ||
                    alphaLayer == AlphaLayer.Traps||
                    alphaLayer == AlphaLayer.Caps) {
                    continue;
                }
                AlphaLayer alphaLayerBelow = alphaLookup[pixelIndex - width];
                if (alphaLayer == alphaLayerBelow) {
                    continue;
                }
                float colPixels = 100;
                
                int subIndex = 0;
                // Step 0 is the start pixel itself, which is a reservoir, so colPixels is at least
                // 1. If no stop appears, it stays 100, and the loops below are bounded by the map
                // height.
                for (int i = 0; i < 100 && y + i < height; i++) {
                    subIndex = pixelIndex + width * i;
                    alphaLayerBelow = alphaLookup[subIndex];
                    if (alphaLayerBelow == AlphaLayer.Nothing||
                        alphaLayerBelow == AlphaLayer.Traps ||
                        alphaLayerBelow == AlphaLayer.Caps) {
                        colPixels = i;
                        break;
                    }
                }
                // Example for a run of 3: step = 1 / 5 = 0.2, so the amounts subtracted are 255 *
                // 0.6 = 153, then 102, then 51 for i = 0, 1, 2, turning alpha 255 into 102, 153
                // and 204. A change of grade inside a run starts a new, overlapping fade.
                float step = (1f / (colPixels + 2f));
                for (int i = 0; i < colPixels && y + i < height; i++) {
                    subIndex = pixelIndex + width * i;
                    float alpha = (alphaLayerPixels[(int)AlphaLayer.PossibleReservoir]
                        [subIndex].a);
                    alpha -= 255f *((colPixels - i)*step );
                    if (alpha < 0) {
                        alpha = 0;
                    }
                    alphaLayerPixels[(int)AlphaLayer.PossibleReservoir]
                        [subIndex].a = (byte)(alpha);
                }
            }
        }
        
    }
    /// <summary>
    /// find 
    /// </summary>
    /// <param name="c"></param>
    /// <returns></returns>
    private AlphaLayer GetAlphaLayerFromColor(ref Color32 c) {
        // The first match wins. The windows never overlap, because the targets are at least 33
        // apart.
        for (int i = 0; i < alphaValues.Length; i++) {
            if (c.a > alphaValues[i] - 10 && c.a < alphaValues[i] + 10) {
                return (AlphaLayer)i;
            }
        }
        return AlphaLayer.Nothing;
    }
    /// <summary>
    /// Same mask as in ProcessImage, applied here to the already-normalised allPixels.
    /// </summary>
    private Layer GetLayerFromColor(Color32 c) {
        int bitmask = (c.r > 127 ? 1 : 0) << 2;
        bitmask |= (c.g > 127 ? 1 : 0) << 1;
        bitmask |= (c.b > 127 ? 1 : 0);
        return (Layer)bitmask;
    }
    /// <summary>
    /// Returns the colour whose channels match the Layer's own bit pattern; ProcessImage stores it
    /// back into allPixels.
    /// </summary>
    private Color32 GetColorFromLayer(Layer layer) {
        switch (layer) {
            case Layer.Black:
                 return new Color32(0, 0, 0, 255);
            case Layer.BlueSandstone:
               return new Color32(0, 0, 255, 255);
            case Layer.GreenLimestone:
               return new Color32(0, 255, 0, 255);
            case Layer.CyanShale:
               return new Color32(0, 255, 255, 255);
            case Layer.RedSalt:
               return new Color32(255, 0, 0, 255);
            case Layer.MagentaVolcanics:
                return new Color32(255, 0, 255, 255);
            case Layer.YellowChalk:
                return new Color32(255, 255, 0, 255);
            case Layer.White:
                return new Color32(255, 255, 255, 255);
            default:
                Debug.LogWarning("Unknown layer:" + layer);
                return new Color32(0, 0, 0, 0);
        }
    }
    /// <summary>
    /// Black and White map to 2, but ProcessImage never takes a pattern index from them, so only 0
    /// and 1 are used with the two layer arrays.
    /// </summary>
    private int GetPatternIndexFromLayer(Layer layer) {
        switch (layer) {
            case Layer.Black:
                 return 2;
            case Layer.BlueSandstone:
            case Layer.GreenLimestone:
            case Layer.CyanShale:
                return 0;
            case Layer.RedSalt:
            case Layer.MagentaVolcanics:
            case Layer.YellowChalk:
                return 1;
            case Layer.White:
                return 2;
            default:
                Debug.LogWarning("Unknown layer:" + layer);
                return 2;
        }
    }
    /// <summary>
    /// Channel used in the layer's pattern texture. In map 0, Sandstone is blue, Limestone green
    /// and Shale red; in map 1, Salt is red, Volcanics green and Chalk blue.
    /// </summary>
    private Color32 GetRGBFromLayer(Layer layer) {
        switch (layer) {
            case Layer.Black:
               return new Color32(0, 0, 0, 255);
            case Layer.BlueSandstone:
                return new Color32(0, 0, 255, 255);
            case Layer.GreenLimestone:
               return new Color32(0, 255, 0, 255);
            case Layer.CyanShale:
               return new Color32(255, 0, 0, 255);
            case Layer.RedSalt:
               return new Color32(255, 0, 0, 255);
            case Layer.MagentaVolcanics:
               return new Color32(0, 255, 0, 255);
            case Layer.YellowChalk:
               return new Color32(0, 0, 255, 255);
            case Layer.White:
               return new Color32(255, 255, 255, 255);
            default:
                Debug.LogWarning("Unknown layer:" + layer);
                return new Color32(0, 0, 0, 0);
        }
    }

    #endregion


    #region Create map from color using maskArray
    /// <summary>
    /// Builds a map-sized texture filled with transparent black and paints the listed pixel indices
    /// in color; each index must be below width * height.
    /// </summary>
    private Texture2D CreateTexture(int size, int[] pixels,
      Color32 color, string name) {
        return CreateTexture(size, pixels, new Color32(0, 0, 0, 0), color, name);
    }

    private Texture2D CreateTexture(int size, int[] pixels,
       Color32 bgColor, Color32 color, string name) {
        Texture2D texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
        Color32[] c = new Color32[width * height];
        for (int i = 0; i < c.Length; i++) {
            c[i] = bgColor;
        }
        
        for (int i = 0; i < pixels.Length; i++) {
            c[pixels[i]] = color;
        }
        
        texture.SetPixels32(c);
        texture.Apply();
        CreateTexture(texture, name);
        return texture;
    }

    /// <summary>
    /// The texture has the map's size, so pixels must hold width * height entries. Apply uploads
    /// them.
    /// </summary>
    private Texture2D CreateTexture(Color32[] pixels,   string name) {
        Texture2D texture = new Texture2D(width, height, TextureFormat.ARGB32, false);

        texture.SetPixels32(pixels);
        texture.Apply();
        CreateTexture(texture, name);
        return texture;
    }


    private void CreateTexture(Texture2D tex, string name) {
    }
    #endregion

    /// <summary>
    /// Maps a map number to a Resources path and size class by hundreds: for example, 150 gives
    /// "_Low/Seismic Map 150" with Low. Values of 400 and up log a warning and keep the unprefixed
    /// "Seismic Map" path with None.
    /// </summary>
    public static string FromIntToStringPath(int i, out Reservoir.PotentialSize size) {
        string path = "Seismic Map " + i;
        if (i < 99) {
            path = "_New/" + path;
            size = Reservoir.PotentialSize.None;
        } else if (i < 200) {
            path = "_Low/" + path;
            size = Reservoir.PotentialSize.Low;
        } else if (i < 300) {
            path = "_Medium/" + path;
            size = Reservoir.PotentialSize.Medium;
        } else if (i < 400) {
            path = "_High/" + path;
            size = Reservoir.PotentialSize.High;
        } else {
            Debug.LogWarning(" no path difficulty for :" + i);
            size = Reservoir.PotentialSize.None;
        }
        return path;
    }
}
