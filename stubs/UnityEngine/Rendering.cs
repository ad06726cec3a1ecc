// Stand-in for Unity's rendering classes: Camera (real projection maths for rays and viewport/screen/world points),
// Light, Renderer family, Material (named colours/floats/textures/vectors/matrices), Shader, MeshFilter, Projector,
// LOD/LODGroup, RenderSettings, GL, Graphics, ParticleSystem. They hold state; nothing is drawn.

namespace UnityEngine
{
    using System;
    using System.Collections.Generic;

    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1,
        DepthNormals = 2
    }

    public enum RenderingPath
    {
        UsePlayerSettings = -1,
        VertexLit = 0,
        Forward = 1,
        DeferredLighting = 2,
        DeferredShading = 3
    }

    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public enum LightType
    {
        Spot = 0,
        Directional = 1,
        Point = 2,
        Area = 3
    }

    public enum LightShadows
    {
        None = 0,
        Hard = 1,
        Soft = 2
    }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public int cullingMask = -1;
        public float depth;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public DepthTextureMode depthTextureMode;
        public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;
        public RenderTexture targetTexture;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public bool useOcclusionCulling = true;
        public bool hdr;
        public float[] layerCullDistances = new float[32];
        [SerializeField] private float m_Aspect = -1f;

        public static Camera current { get; internal set; }

        public static Camera main
        {
            get
            {
                // The first enabled camera tagged MainCamera, else the first enabled camera, else the first camera.
                Camera firstEnabled = null, first = null;
                foreach (Camera c in EngineHost.Active(EngineHost.cameras))
                {
                    if (c.enabled && c.go.tagName == "MainCamera")
                    {
                        return c;
                    }
                    if (c.enabled && ReferenceEquals(firstEnabled, null))
                    {
                        firstEnabled = c;
                    }
                    if (ReferenceEquals(first, null))
                    {
                        first = c;
                    }
                }
                return ReferenceEquals(firstEnabled, null) ? first : firstEnabled;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                return EngineHost.Active(EngineHost.cameras).FindAll(c => c.enabled).ToArray();
            }
        }

        public static int allCamerasCount
        {
            get { return allCameras.Length; }
        }

        public Rect pixelRect
        {
            get
            {
                float w = ReferenceEquals(targetTexture, null) ? Screen.width : targetTexture.width;
                float h = ReferenceEquals(targetTexture, null) ? Screen.height : targetTexture.height;
                return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
            }
            set
            {
                float w = ReferenceEquals(targetTexture, null) ? Screen.width : targetTexture.width;
                float h = ReferenceEquals(targetTexture, null) ? Screen.height : targetTexture.height;
                rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
            }
        }

        public int pixelWidth
        {
            get { return (int)pixelRect.width; }
        }

        public int pixelHeight
        {
            get { return (int)pixelRect.height; }
        }

        public float aspect
        {
            get
            {
                if (m_Aspect > 0f)
                {
                    return m_Aspect;
                }
                Rect r = pixelRect;
                return r.height > 0f ? r.width / r.height : 1f;
            }
            set { m_Aspect = value; }
        }

        public void ResetAspect()
        {
            m_Aspect = -1f;
        }

        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                Matrix4x4 flip = Matrix4x4.Scale(new Vector3(1f, 1f, -1f));
                return flip * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
            }
        }

        public Matrix4x4 cameraToWorldMatrix
        {
            get { return worldToCameraMatrix.inverse; }
        }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (orthographic)
                {
                    float hw = orthographicSize * aspect;
                    return Matrix4x4.Ortho(-hw, hw, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane);
                }
                return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
            }
            set { }
        }

        public void ResetProjectionMatrix()
        {
        }

        private float HalfHeightAt(float distance)
        {
            return orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f) * distance;
        }

        // Viewport (0..1, z = distance along the view direction) to world.
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float hh = HalfHeightAt(v.z);
            float hw = hh * aspect;
            Vector3 local = new Vector3((v.x - 0.5f) * 2f * hw, (v.y - 0.5f) * 2f * hh, v.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float hh = HalfHeightAt(local.z);
            if (Math.Abs(hh) < 1e-12f)
            {
                return new Vector3(0.5f, 0.5f, local.z);
            }
            float hw = hh * aspect;
            return new Vector3(local.x / (2f * hw) + 0.5f, local.y / (2f * hh) + 0.5f, local.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 v)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 s)
        {
            Rect r = pixelRect;
            return new Vector3(r.width == 0f ? 0f : (s.x - r.x) / r.width, r.height == 0f ? 0f : (s.y - r.y) / r.height, s.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(p));
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(s));
        }

        public Ray ViewportPointToRay(Vector3 v)
        {
            if (orthographic)
            {
                return new Ray(ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)), transform.forward);
            }
            Vector3 near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            return new Ray(near, near - transform.position);
        }

        public Ray ScreenPointToRay(Vector3 s)
        {
            return ViewportPointToRay(ScreenToViewportPoint(s));
        }

        public void Render()
        {
        }

        public void RenderWithShader(Shader shader, string replacementTag)
        {
        }

        public void SetReplacementShader(Shader shader, string replacementTag)
        {
        }

        public void ResetReplacementShader()
        {
        }

        public void CopyFrom(Camera other)
        {
            fieldOfView = other.fieldOfView;
            nearClipPlane = other.nearClipPlane;
            farClipPlane = other.farClipPlane;
            orthographic = other.orthographic;
            orthographicSize = other.orthographicSize;
            backgroundColor = other.backgroundColor;
            cullingMask = other.cullingMask;
            depth = other.depth;
            clearFlags = other.clearFlags;
            rect = other.rect;
            m_Aspect = other.m_Aspect;
            transform.position = other.transform.position;
            transform.rotation = other.transform.rotation;
        }
    }

    public sealed class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float intensity = 1f;
        public float range = 10f;
        public float spotAngle = 30f;
        public LightShadows shadows;
        public float shadowStrength = 1f;
        public int cullingMask = -1;
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials = new Material[0];
        [NonSerialized] private bool instanced;
        public bool castShadows = true;
        public bool receiveShadows = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public int lightmapIndex = -1;
        public bool useLightProbes;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool isVisible
        {
            get { return m_Enabled && !ReferenceEquals(go, null) && go.activeInHierarchy; }
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0)
                {
                    m_Materials = new Material[1];
                }
                m_Materials[0] = value;
                instanced = false;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set
            {
                m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
                instanced = false;
            }
        }

        // Like Unity, the first access gives the renderer copies of its materials of its own.
        public Material material
        {
            get
            {
                Instance();
                if (m_Materials.Length == 0)
                {
                    m_Materials = new[] { new Material(Shader.Find("Diffuse")) { name = "Default-Material (Instance)" } };
                }
                return m_Materials[0];
            }
            set
            {
                sharedMaterial = value;
                instanced = true;
            }
        }

        public Material[] materials
        {
            get
            {
                Instance();
                return (Material[])m_Materials.Clone();
            }
            set
            {
                sharedMaterials = value;
                instanced = true;
            }
        }

        private void Instance()
        {
            if (instanced)
            {
                return;
            }
            instanced = true;
            for (int i = 0; i < m_Materials.Length; i++)
            {
                if (Object.IsAlive(m_Materials[i]))
                {
                    Material copy = new Material(m_Materials[i]);
                    copy.name = m_Materials[i].name + " (Instance)";
                    m_Materials[i] = copy;
                }
            }
        }

        public virtual Bounds bounds
        {
            get
            {
                MeshFilter filter = ReferenceEquals(go, null) ? null : go.GetComponent<MeshFilter>();
                if (ReferenceEquals(filter, null) || ReferenceEquals(filter.sharedMesh, null))
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                return Physics.TransformBounds(filter.sharedMesh.bounds, transform.localToWorldMatrix);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform[] bones = new Transform[0];
        public Transform rootBone;
        public bool updateWhenOffscreen;

        public override Bounds bounds
        {
            get
            {
                return ReferenceEquals(sharedMesh, null) ? new Bounds(transform.position, Vector3.zero) : Physics.TransformBounds(sharedMesh.bounds, transform.localToWorldMatrix);
            }
        }
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] private Vector3[] m_Positions = new Vector3[0];
        public bool useWorldSpace = true;
        public float startWidth = 1f;
        public float endWidth = 1f;
        public Color startColor = Color.white;
        public Color endColor = Color.white;

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { Array.Resize(ref m_Positions, Math.Max(0, value)); }
        }

        public void SetVertexCount(int count)
        {
            positionCount = count;
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length)
            {
                throw new UnityException("LineRenderer.SetPosition index out of bounds!");
            }
            m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return m_Positions[index];
        }

        public void SetPositions(Vector3[] positions)
        {
            m_Positions = (Vector3[])positions.Clone();
        }

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }

        public void SetColors(Color start, Color end)
        {
            startColor = start;
            endColor = end;
        }
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
        public float startWidth = 1f;
        public float endWidth = 1f;
    }

    public sealed class MeshFilter : Component
    {
        [SerializeField] private Mesh m_Mesh;
        [NonSerialized] private bool instanced;

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set
            {
                m_Mesh = value;
                instanced = false;
            }
        }

        // Like Unity, the first access gives the filter a copy of its mesh of its own (or a new mesh).
        public Mesh mesh
        {
            get
            {
                if (!instanced)
                {
                    instanced = true;
                    m_Mesh = Object.IsAlive(m_Mesh) ? (Mesh)m_Mesh.CloneAsset() : new Mesh();
                }
                return m_Mesh;
            }
            set
            {
                m_Mesh = value;
                instanced = true;
            }
        }
    }

    public sealed class Projector : Behaviour
    {
        public float nearClipPlane = 0.1f;
        public float farClipPlane = 100f;
        public float fieldOfView = 30f;
        public float aspectRatio = 1f;
        public bool orthographic;
        public float orthographicSize = 10f;
        public int ignoreLayers;
        public Material material;
    }

    public struct LOD
    {
        public float screenRelativeTransitionHeight;
        public Renderer[] renderers;

        public LOD(float screenRelativeTransitionHeight, Renderer[] renderers)
        {
            this.screenRelativeTransitionHeight = screenRelativeTransitionHeight;
            this.renderers = renderers;
        }
    }

    public class LODGroup : Component
    {
        [SerializeField] private LOD[] m_LODs = new LOD[0];
        public bool enabled = true;
        public Vector3 localReferencePoint;
        public float size = 1f;

        public int lodCount
        {
            get { return m_LODs.Length; }
        }

        public void SetLODS(LOD[] lods)
        {
            m_LODs = lods == null ? new LOD[0] : (LOD[])lods.Clone();
        }

        public void SetLODs(LOD[] lods)
        {
            SetLODS(lods);
        }

        public LOD[] GetLODs()
        {
            return (LOD[])m_LODs.Clone();
        }

        public void RecalculateBounds()
        {
            Bounds b = new Bounds(transform.position, Vector3.zero);
            bool any = false;
            foreach (LOD lod in m_LODs)
            {
                foreach (Renderer r in lod.renderers ?? new Renderer[0])
                {
                    if (!Object.IsAlive(r))
                    {
                        continue;
                    }
                    if (any)
                    {
                        b.Encapsulate(r.bounds);
                    }
                    else
                    {
                        b = r.bounds;
                        any = true;
                    }
                }
            }
            localReferencePoint = transform.InverseTransformPoint(b.center);
            Vector3 s = b.size;
            size = Math.Max(s.x, Math.Max(s.y, s.z));
        }

        public void ForceLOD(int index)
        {
        }
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        public int maximumLOD = -1;

        public static Shader Find(string name)
        {
            Shader s;
            if (name == null)
            {
                return null;
            }
            if (!shaders.TryGetValue(name, out s))
            {
                s = new Shader { name = name };
                shaders[name] = s;
            }
            return s;
        }

        public bool isSupported
        {
            get { return true; }
        }

        public static int PropertyToID(string name)
        {
            return name.GetHashCode();
        }

        public static void SetGlobalColor(string name, Color color)
        {
        }

        public static void SetGlobalFloat(string name, float value)
        {
        }

        public static void SetGlobalTexture(string name, Texture tex)
        {
        }

        public static void SetGlobalVector(string name, Vector4 vec)
        {
        }
    }

    public class Material : Object
    {
        private Shader m_Shader;
        private Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private Dictionary<string, float> floats = new Dictionary<string, float>();
        private Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        private Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        private Dictionary<string, Matrix4x4> matrices = new Dictionary<string, Matrix4x4>();
        private Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        private Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
        public int renderQueue = 2000;
        public string[] shaderKeywords = new string[0];

        public Material(Shader shader)
        {
            m_Shader = shader;
            name = "";
        }

        public Material(Material source)
        {
            CopyPropertiesFromMaterial(source);
            m_Shader = source.m_Shader;
            name = source.name;
            renderQueue = source.renderQueue;
        }

        public Material(string contents)
        {
            m_Shader = Shader.Find(contents);
        }

        public Shader shader
        {
            get { return m_Shader; }
            set { m_Shader = value; }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        public Vector2 mainTextureScale
        {
            get { return GetTextureScale("_MainTex"); }
            set { SetTextureScale("_MainTex", value); }
        }

        public int passCount
        {
            get { return 1; }
        }

        public bool SetPass(int pass)
        {
            return pass >= 0 && pass < passCount;
        }

        public bool HasProperty(string propertyName)
        {
            return colors.ContainsKey(propertyName) || floats.ContainsKey(propertyName) || textures.ContainsKey(propertyName)
                || vectors.ContainsKey(propertyName) || matrices.ContainsKey(propertyName);
        }

        public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
        public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : Color.white; }
        public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
        public float GetFloat(string propertyName) { float f; return floats.TryGetValue(propertyName, out f) ? f : 0f; }
        public void SetInt(string propertyName, int value) { floats[propertyName] = value; }
        public int GetInt(string propertyName) { return (int)GetFloat(propertyName); }
        public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
        public Texture GetTexture(string propertyName) { Texture t; return textures.TryGetValue(propertyName, out t) ? t : null; }
        public void SetVector(string propertyName, Vector4 vector) { vectors[propertyName] = vector; }
        public Vector4 GetVector(string propertyName) { Vector4 v; return vectors.TryGetValue(propertyName, out v) ? v : Vector4.zero; }
        public void SetMatrix(string propertyName, Matrix4x4 matrix) { matrices[propertyName] = matrix; }
        public Matrix4x4 GetMatrix(string propertyName) { Matrix4x4 m; return matrices.TryGetValue(propertyName, out m) ? m : Matrix4x4.identity; }
        public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
        public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }
        public void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }
        public Vector2 GetTextureScale(string propertyName) { Vector2 v; return scales.TryGetValue(propertyName, out v) ? v : Vector2.one; }
        public void EnableKeyword(string keyword) { }
        public void DisableKeyword(string keyword) { }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            colors = new Dictionary<string, Color>(mat.colors);
            floats = new Dictionary<string, float>(mat.floats);
            textures = new Dictionary<string, Texture>(mat.textures);
            vectors = new Dictionary<string, Vector4>(mat.vectors);
            matrices = new Dictionary<string, Matrix4x4>(mat.matrices);
            offsets = new Dictionary<string, Vector2>(mat.offsets);
            scales = new Dictionary<string, Vector2>(mat.scales);
        }

        public void Lerp(Material start, Material end, float t)
        {
            foreach (KeyValuePair<string, Color> p in start.colors)
            {
                colors[p.Key] = Color.Lerp(p.Value, end.GetColor(p.Key), t);
            }
            foreach (KeyValuePair<string, float> p in start.floats)
            {
                floats[p.Key] = Mathf.Lerp(p.Value, end.GetFloat(p.Key), t);
            }
        }
    }

    public static class RenderSettings
    {
        public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static bool fog;
        public static Color fogColor = Color.gray;
        public static float fogDensity = 0.01f;
        public static float fogStartDistance;
        public static float fogEndDistance = 300f;
        public static FogMode fogMode = FogMode.ExponentialSquared;
        public static Material skybox = new Material(Shader.Find("RenderFX/Skybox")) { name = "Default-Skybox" };
        public static float haloStrength = 0.5f;
        public static float flareStrength = 1f;
    }

    public enum FogMode
    {
        Linear = 1,
        Exponential = 2,
        ExponentialSquared = 3
    }

    public static class GL
    {
        public const int TRIANGLES = 4;
        public const int TRIANGLE_STRIP = 5;
        public const int QUADS = 7;
        public const int LINES = 1;

        public static void Begin(int mode) { }
        public static void End() { }
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth) { }
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void LoadIdentity() { }
        public static void TexCoord2(float x, float y) { }
        public static void TexCoord(Vector3 v) { }
        public static void MultiTexCoord2(int unit, float x, float y) { }
        public static void Vertex(Vector3 v) { }
        public static void Vertex3(float x, float y, float z) { }
        public static void Color(Color c) { }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
            Copy(source, dest);
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
            Copy(source, dest);
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
        {
            Copy(source, dest);
        }

        public static void Blit(Texture source, Material mat)
        {
        }

        private static void Copy(Texture source, RenderTexture dest)
        {
            if (source is Texture2D t2 && Object.IsAlive(dest))
            {
                dest.SetContents(t2.GetPixels(), t2.width, t2.height);
            }
            else if (source is RenderTexture rt && Object.IsAlive(dest))
            {
                dest.SetContents(rt.GetContents(), rt.width, rt.height);
            }
        }

        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer)
        {
        }

        public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix)
        {
        }

        public static void DrawTexture(Rect screenRect, Texture texture)
        {
        }
    }

    public sealed class ParticleSystem : Component
    {
        public float emissionRate = 10f;
        public float startLifetime = 5f;
        public float startSpeed = 5f;
        public float startSize = 1f;
        public Color startColor = Color.white;
        public float duration = 5f;
        public bool loop = true;
        public bool playOnAwake = true;
        public bool enableEmission = true;
        public int maxParticles = 1000;
        public float playbackSpeed = 1f;
        public float gravityModifier;
        [SerializeField] private int m_Emitted;
        [NonSerialized] private float startTime = -1f;
        [NonSerialized] private bool paused;
        [NonSerialized] private bool stopped;

        public bool isPlaying
        {
            get { return !paused && !stopped && (playOnAwake || startTime >= 0f) && (loop || Time.time - Math.Max(0f, startTime) < duration); }
        }

        public bool isPaused
        {
            get { return paused; }
        }

        public bool isStopped
        {
            get { return !isPlaying && !paused; }
        }

        // Particles alive now: the ones emitted by rate over the last lifetime, plus explicit emits, capped.
        public int particleCount
        {
            get
            {
                int byRate = isPlaying && enableEmission ? (int)(emissionRate * Math.Min(startLifetime, Time.time - Math.Max(0f, startTime))) : 0;
                return Math.Min(maxParticles, Math.Max(0, byRate) + m_Emitted);
            }
        }

        public float time
        {
            get { return startTime < 0f ? 0f : Time.time - startTime; }
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            if (!paused)
            {
                startTime = Time.time;
            }
            paused = false;
            stopped = false;
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            stopped = true;
            paused = false;
        }

        public void Pause()
        {
            Pause(true);
        }

        public void Pause(bool withChildren)
        {
            paused = true;
        }

        public void Clear()
        {
            m_Emitted = 0;
        }

        public void Clear(bool withChildren)
        {
            Clear();
        }

        public void Emit(int count)
        {
            m_Emitted = Math.Min(maxParticles, m_Emitted + Math.Max(0, count));
        }

        public void Simulate(float t)
        {
            startTime = Time.time - t;
        }

        public bool IsAlive()
        {
            return isPlaying || m_Emitted > 0;
        }
    }
}
