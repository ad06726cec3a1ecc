// Stand-in for Unity's rendering classes: Camera (real projection maths for rays and viewport/screen/world points),
// Light, Renderer family, Material (named colours/floats/textures/vectors/matrices), Shader, MeshFilter, Projector,
// LOD/LODGroup, RenderSettings, GL, Graphics, ParticleSystem. They hold state; nothing is drawn.

namespace UnityEngine
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Camera places a frustum in front of its transform, with half height tan(fieldOfView/2) times
    /// distance, or orthographicSize when orthographic. pixelRect scales rect by the target
    /// texture's size, or by Screen's size when there is none. Renderer and MeshFilter keep shared
    /// assets until material, materials or mesh is read, and then put copies in their place.
    /// </summary>
    public enum DepthTextureMode
    {
        None = 0,
    }

    public enum RenderingPath
    {
        UsePlayerSettings = -1,
        VertexLit = 0,
        Forward = 1,
    }

    public enum LightType
    {
        Directional = 1,
        Point = 2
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
        public DepthTextureMode depthTextureMode;
        public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;
        public RenderTexture targetTexture;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        [SerializeField] private float m_Aspect = -1f;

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
                // Unity's Camera.main is null when no enabled camera is tagged MainCamera. This
                // stub instead falls back to the first enabled camera, or to any camera, even a
                // disabled one.
                return ReferenceEquals(firstEnabled, null) ? first : firstEnabled;
            }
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

        /// <summary>
        /// Does nothing here, whereas Unity's Camera.Render draws the camera's view into its
        /// target.
        /// </summary>
        public void Render()
        {
        }
    }

    public sealed class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float intensity = 1f;
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials = new Material[0];
        [NonSerialized] private bool instanced;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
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
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] private Vector3[] m_Positions = new Vector3[0];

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
        public Material material;
    }

    public struct LOD
    {
        /// <summary>
        /// The arguments are dropped and the LODGroup methods are empty, so unlike Unity no
        /// level-of-detail switching ever happens.
        /// </summary>
        public LOD(float screenRelativeTransitionHeight, Renderer[] renderers)
        {
        }
    }

    public class LODGroup : Component
    {
        public void SetLODS(LOD[] lods)
        {
        }

        public void RecalculateBounds()
        {
        }
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            Shader s;
            if (name == null)
            {
                return null;
            }
            // Unity's Shader.Find gives null for a name that no loaded shader has. Here any
            // non-null name yields a Shader, cached so the same name returns the same object.
            if (!shaders.TryGetValue(name, out s))
            {
                s = new Shader { name = name };
                shaders[name] = s;
            }
            return s;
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

        public Vector2 mainTextureScale
        {
            get { return GetTextureScale("_MainTex"); }
            set { SetTextureScale("_MainTex", value); }
        }

        public int passCount
        {
            // Fixed at 1 whatever the shader, and SetPass only checks the index. Unity reports the
            // shader's own pass count and activates the pass for drawing.
            get { return 1; }
        }

        public bool SetPass(int pass)
        {
            return pass >= 0 && pass < passCount;
        }

        public bool HasProperty(string propertyName)
        {
            // Unity answers from the shader's declared properties. Here only names set earlier
            // through SetColor, SetFloat, SetTexture, SetVector or SetMatrix count, and a texture
            // offset or scale alone does not.
            return colors.ContainsKey(propertyName) || floats.ContainsKey(propertyName) || textures.ContainsKey(propertyName)
                || vectors.ContainsKey(propertyName) || matrices.ContainsKey(propertyName);
        }

        public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
        public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : Color.white; }
        public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
        public float GetFloat(string propertyName) { float f; return floats.TryGetValue(propertyName, out f) ? f : 0f; }
        public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
        public Texture GetTexture(string propertyName) { Texture t; return textures.TryGetValue(propertyName, out t) ? t : null; }
        public void SetVector(string propertyName, Vector4 vector) { vectors[propertyName] = vector; }
        public void SetMatrix(string propertyName, Matrix4x4 matrix) { matrices[propertyName] = matrix; }
        public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
        public void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }
        public Vector2 GetTextureScale(string propertyName) { Vector2 v; return scales.TryGetValue(propertyName, out v) ? v : Vector2.one; }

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
    }

    public static class RenderSettings
    {
        public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static bool fog;
        public static Color fogColor = Color.gray;
        public static float fogDensity = 0.01f;
        public static Material skybox = new Material(Shader.Find("RenderFX/Skybox")) { name = "Default-Skybox" };
    }

    public static class GL
    {
        public const int QUADS = 7;

        /// <summary>
        /// Every GL call is empty here, while Unity issues immediate-mode drawing commands.
        /// </summary>
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void TexCoord2(float x, float y) { }
        public static void Vertex(Vector3 v) { }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
            Copy(source, dest);
        }

        private static void Copy(Texture source, RenderTexture dest)
        {
            // Unity draws the source through a material and treats a null dest as the screen. This
            // stub only copies pixels from a Texture2D or RenderTexture into a live dest, and
            // otherwise does nothing.
            if (source is Texture2D t2 && Object.IsAlive(dest))
            {
                dest.SetContents(t2.GetPixels(), t2.width, t2.height);
            }
            else if (source is RenderTexture rt && Object.IsAlive(dest))
            {
                dest.SetContents(rt.GetContents(), rt.width, rt.height);
            }
        }
    }

    public sealed class ParticleSystem : Component
    {
        public float emissionRate = 10f;
        public float startLifetime = 5f;

        public void Pause()
        {
            Pause(true);
        }

        /// <summary>
        /// Pause and Emit ignore their arguments and do nothing, unlike Unity, which pauses the
        /// simulation or spawns particles.
        /// </summary>
        public void Pause(bool withChildren)
        {
        }

        public void Emit(int count)
        {
        }
    }
}
