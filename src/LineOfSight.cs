/*
 * Keeps a fog-of-war alpha mask for the map in an Alpha8 texture, shown through a Projector or
 * else a MeshRenderer. Every updateInterval seconds, UpdateTexture fades previously seen pixels
 * toward fogOfWarAlpha and then stamps a small sight texture around each enabled unit of the local
 * player. The pixels are uploaded only when a stamp raised at least one of them. The pixels and
 * pixelMask arrays are shared by the update pass, DarkenPixels, AddLosToPixels and IsUnitVisible.
 * Passes begin with the GamePreStarted event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LineOfSight : MonoBehaviour
{
    /// <summary>
    /// A previously seen pixel keeps fading only while its alpha is above this value.
    /// </summary>
    public float fogOfWarAlpha = 0.4f;
    public float fogOfWarFadeAmount = 0.1f;

    public bool useFogOfWar = true;
    
    public float viewDistance = 40;
    /// <summary>
    /// Mask resolution; it is halved on low-quality devices before the texture is made, so 1024
    /// becomes 512.
    /// </summary>
    public int res = 1024;
    
    public Texture2D losTex;
    public Texture2D lowLosTex;
    Texture2D tex;
    Color[] losColors;
    static LineOfSight instance;
    readonly Color color = new Color(0, 0, 0, 0);
    Color[] pixels;
    /// <summary>
    /// Marks every pixel that a unit's sight has ever covered. It is set only by stamping and never
    /// cleared, so pixels that are not marked stay fully dark.
    /// </summary>
    bool[] pixelMask;
    /// <summary>
    /// MaxValue keeps Update from starting passes until UpdateTexture has run once and set a real
    /// time.
    /// </summary>
    float nextUpdate = float.MaxValue;
    public float updateInterval = 0.2f;
    List<BaseUnit> units;
    /// <summary>
    /// Buildings already stamped; each building is stamped only in the first pass that sees it.
    /// </summary>
    List<BaseUnit> buildings;
    MeshRenderer mr;
    Projector pr;
    float size;
    bool update;
    int losTexWidth;
    int losTexHeight;
    int texWidth;
    int texHeight;
    private bool textureUpdateRequired;
    public static LineOfSight get
    {
        get
        {
            if (instance == null)
            {
                instance = (LineOfSight)FindObjectOfType(typeof(LineOfSight));
                if (instance == null)
                {
                    Debug.LogError(string.Format("No LineOfSight found in scene"));
                }
            }
            return instance;
        }
    }

    void Awake()
    {
        mr = GetComponent<MeshRenderer>();
        pr = GetComponent<Projector>();

        MainGame game = MainGame.Instance;
        size = game.size;

        // The quality check runs before the texture is created, so res, the pixel arrays and the
        // texture all agree in size.
        if (DevicePerformance.Instance.level <= GameSettings.Qual.DQ)
            res /= 2;

        tex = new Texture2D(res, res, TextureFormat.Alpha8, false);        
        tex.wrapMode = TextureWrapMode.Clamp;

        pixels = new Color[res * res];
        pixelMask = new bool[res * res];
        for (int i = 0; i < pixels.Length; i++)
        {
            pixels[i] = color;
            pixelMask[i] = false;
        }

        losColors = losTex.GetPixels();

        losTexWidth = losTex.width;
        losTexHeight = losTex.height;

        texWidth = tex.width;
        texHeight = tex.height;

        // Low-quality devices use the smaller sight stamp.
        if (DevicePerformance.Instance.level <= GameSettings.Qual.DQ)
        {
            losColors = lowLosTex.GetPixels();
            losTexWidth = lowLosTex.width;
            losTexHeight = lowLosTex.height;

            texWidth = tex.width;
            texHeight = tex.height;
        }

        tex.SetPixels(pixels);
        tex.Apply();
    }

    void Start()
    {
        if (pr != null)
        {
            pr.material.SetTexture("_ShadowTex", tex);
        }
        else
        {
            mr.sharedMaterial.mainTexture = tex;
            mr.enabled = true;
        }
        renderer.enabled = true;

        EventManager.Instance.SubscribeTo(EventManager.Event.GamePreStarted, OnGamePreStarted);
    }

    void Update()
    {
        // UpdateTexture sets nextUpdate before its first yield, so starting a pass pushes the next
        // one a full interval ahead.
        if (update || Time.realtimeSinceStartup > nextUpdate)
        {
            StartCoroutine(UpdateTexture());
            update = false;
        }

        // With cheats enabled, the 4 key toggles the overlay on and off.
        if (MainGame.Instance.canCheat && Input.GetKeyUp(KeyCode.Alpha4))
        {
            renderer.enabled = !renderer.enabled;
        }
    }

    void OnDestroy()
    {
        if (EventManager.Present)
        {
            EventManager.Instance.UnSubscribeToNow(EventManager.Event.GamePreStarted, OnGamePreStarted);
        }
    }

    void OnGamePreStarted()
    {
        units = LocalPlayer.Instance.unitController.allUnits;
        buildings = new List<BaseUnit>();

        StartCoroutine(UpdateTexture());
    }

    /// <summary>
    /// Reads the mask at the unit's own position: the map-centered position is shifted by half the
    /// map, scaled to pixels, and counts as visible when alpha is above 0.75. With size 1000 and
    /// res 1024, a unit at (0,0) reads pixel (512,512).
    /// </summary>
    public bool IsUnitVisible(BaseUnit unit)
    {
        float inc = res/size;
        Vector2 halfMapSize   = new Vector2(size * 0.5f, size * 0.5f);
        Vector2 particlePos = unit.pos2D + halfMapSize;
        particlePos *= inc;

        int uvX = Mathf.RoundToInt(particlePos.x);
        int uvY = Mathf.RoundToInt(particlePos.y);
        float mask = pixels[uvY * res + uvX].a;

        return mask > 0.75f;
    }
    
    IEnumerator UpdateTexture()
    {
        nextUpdate = Time.realtimeSinceStartup + updateInterval;
        yield return 0;

        // Positions are shifted by half the map, scaled to pixels, and then moved back by half the
        // stamp so that the stamp is centered on the unit.
        float inc = res/size;
        Vector2 halfMapSize   = new Vector2(size * 0.5f, size * 0.5f);
        Vector2 halfSmallTexSize = new Vector2(Mathf.RoundToInt(losTexWidth * 0.5f), Mathf.RoundToInt(losTexHeight * 0.5f));

        // Fading runs before stamping, so pixels under a unit are restored within the same pass.
        if(useFogOfWar)
            DarkenPixels();

        yield return 0;

        // Works on a copy, so changes to the unit list while the coroutine yields do not disturb
        // the loop.
        units = new List<BaseUnit>(LocalPlayer.Instance.unitController.allUnits);
        textureUpdateRequired = false;

        foreach (BaseUnit u in units)
        {
            if(!u.enabled)
                continue;


            if (u.IsBuilding())
            {
                // A building already stamped is skipped, so its area keeps only what other units'
                // stamps and the fade leave.
                if (buildings.Contains(u))
                    continue;
                buildings.Add(u);
            }
            Vector2 upos = u.pos2D + halfMapSize;
            upos *= inc;
            upos -= halfSmallTexSize;

            int uvX = Mathf.RoundToInt(upos.x);
            int uvY = Mathf.RoundToInt(upos.y);

            AddLosToPixels(uvX, uvY);
            // Yields after each unit, so a pass over n units spans at least n frames.
            yield return 0;
        }

        // SetPixels and Apply run only when some stamp raised a pixel.
        if (textureUpdateRequired)
        {
            tex.SetPixels(pixels);
            yield return 0;
            tex.Apply(false);
        }
    }


    /// <summary>
    /// Builds nine random fade steps between 0.009 and 0.02 and seven random picks among them.
    /// Pixel i uses pick i % 7, so the same steps repeat every seven pixels within a pass, and new
    /// steps are drawn for each pass.
    /// </summary>
    void DarkenPixels()
    {
        float[] randomArray = new float[]
                                  {
                                      UnityEngine.Random.Range(0.009f, 0.02f), UnityEngine.Random.Range(0.009f, 0.02f), UnityEngine.Random.Range(0.009f, 0.02f),
                                      UnityEngine.Random.Range(0.009f, 0.02f), UnityEngine.Random.Range(0.009f, 0.02f), UnityEngine.Random.Range(0.009f, 0.02f),
                                      UnityEngine.Random.Range(0.009f, 0.02f), UnityEngine.Random.Range(0.009f, 0.02f), UnityEngine.Random.Range(0.009f, 0.02f)
                                  };
        int[] randomPick = new int[]
                               {
                                   UnityEngine.Random.Range(0, randomArray.Length), UnityEngine.Random.Range(0, randomArray.Length), UnityEngine.Random.Range(0, randomArray.Length),
                                   UnityEngine.Random.Range(0, randomArray.Length), 
                                   UnityEngine.Random.Range(0, randomArray.Length), UnityEngine.Random.Range(0, randomArray.Length), UnityEngine.Random.Range(0, randomArray.Length)
                               };
        for (int i = 0; i < pixels.Length; i++)
        {
            //Pixel contains probably active map info - better to change the color
            if (pixelMask[i])
            {
                //here we are darkerning the pixel (pixel which have shown some territory before)
                if (pixels[i].a > fogOfWarAlpha)
                {
                    float randomValue = randomArray[randomPick[(i % randomPick.Length)] % randomArray.Length];

                    pixels[i].a -= randomValue;
                }
            }
            else
            {
                //This pixels will be completely black, as it is not active
                pixels[i].a = 0;
            }
        }                 
    }

    /// <summary>
    /// Copies the stamp's red channel into the mask's alpha wherever the stamp is brighter, adding
    /// 0.08. stepX and stepY skip stamp columns and rows that fall left of or below the texture,
    /// and aa and bb stop at its right and top edges.
    /// </summary>
    void AddLosToPixels(int uvX, int uvY)
    {
        int stepX = uvX >= 0 ? 0 : -uvX;
        int stepY = uvY >= 0 ? 0 : -uvY;


        int aa = Mathf.Min(texWidth - uvX, losTexWidth);
        int bb = Mathf.Min(texHeight - uvY, losTexHeight);

        for (int i = stepX; i < aa; i++)
        {
            for (int j = stepY; j < bb; j++)
            {
                // The stamp index uses losTexHeight as its row stride, while the mask index uses
                // res.
                int ah = j * losTexHeight;
                int bh = i + ah;
                
                int a = uvX + uvY * res;
                
                a += i + j * res;

                // A pixel with alpha 0.3 under a stamp value of 0.9 becomes 0.98; a pixel that is
                // already brighter keeps its value but is still marked as seen.
                if (pixels[a].a < losColors[bh].r)
                {
                    pixels[a].a = losColors[bh].r + 0.08f;
                    textureUpdateRequired = true;
                }
                pixelMask[a] = true;
            }
        }
    }       

}
