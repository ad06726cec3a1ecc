/*
 * Plays a sprite-sheet animation on a skinned mesh by shifting the texture offset of each of its
 * materials every frame. Start gives the renderer its own material copies and sets the sheet
 * texture to repeat. Update turns real time into a frame index, then turns that index into a UV
 * offset.
 */
using UnityEngine;

public class AnimatedTexture_Skinned : MonoBehaviour
{
    public enum AnimationMode
    {
        FORWARD,
        BACKWARD,
        PINGPONG
    }

    public AnimationMode animationMode;

    private SkinnedMeshRenderer meshRenderer;

    public string textureName = "_MainTex";
    public Vector2 tiles = new Vector2(1, 1);

    public float framesPerSec = 30;

    void Start()
    {
        meshRenderer = GetComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;

        if (meshRenderer)
        {
            // Reading materials returns per-renderer copies, so writing them back means later
            // offset changes touch only this renderer and not the shared assets.
            meshRenderer.materials = meshRenderer.materials;  // Force a material clone

            foreach (Material m in meshRenderer.sharedMaterials)
            {
                if (m.HasProperty(textureName))
                    m.GetTexture(textureName).wrapMode = TextureWrapMode.Repeat;
                else
                    Debug.LogWarning(m.name + " doesn't have a texture property named " + textureName);
            }

        }
        else
        {
            Debug.LogError("No MeshRenderer attached", this);
            this.enabled = false;
        }
    }

    void Update()
    {
        float tile_count = tiles.x * tiles.y;

        foreach (Material m in meshRenderer.sharedMaterials)
        {
            // Calculate index
            float index = 0;
            switch (animationMode)
            {
                case AnimationMode.FORWARD:
                    // Real time keeps the animation playing when Time.timeScale is 0. Example: at
                    // 30 fps with 4x4 tiles, 1.0 s gives floor(30) % 16 = 14.
                    index = Mathf.Floor(framesPerSec * Time.realtimeSinceStartup) % tile_count;
                    break;

                case AnimationMode.BACKWARD:
                    // C# % keeps the dividend's sign, so this index runs from 0 down to
                    // -(tile_count - 1).
                    index = Mathf.Floor(-framesPerSec * Time.realtimeSinceStartup) % tile_count;
                    break;

                case AnimationMode.PINGPONG:
                    {
                        float t1 = framesPerSec / tile_count * Time.realtimeSinceStartup % 1;

                        float t2 = framesPerSec / tile_count * Time.realtimeSinceStartup % 2;
                        // floor(t2) is 0 on the first pass, which gives t4 = t1. It is 1 on the
                        // second pass, which gives t4 = 1 - t1. So the index climbs and then
                        // falls.
                        float t4 = t2 - t1 * (Mathf.Floor(t2)) * 2;
                        index = Mathf.Floor(t4 * tile_count);
                        break;
                    }
                default:
                    Debug.LogError("Unknown AnimationMode [" + animationMode + "] in AnimatedTexture_Skinned", this);
                    break;
            }

            // Index 14 on a 4x4 sheet gives u = 2/4 = 0.5 and v = 1 - ceil(15/4)/4 = 0, the bottom
            // row. Index 0 gives v = 0.75, so frames run from the top row down.
            float u = (index % tiles.x) / tiles.x;

            float v = 1 - Mathf.Ceil((index + 1) / tiles.x) / tiles.y;

            m.SetTextureOffset(textureName, new Vector2(u, v));
        }
    }
}
