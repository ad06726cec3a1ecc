// Stand-in for NGUI's sprite widgets: UIBasicSprite (fill amount), UISprite (sprite name),
// UITexture (texture), and UIAtlas (the material holding the sprites, with replacement). Draws nothing.
using UnityEngine;

public class UIBasicSprite : UIWidget
{
    [SerializeField] protected float mFillAmount = 1f;

    // 0..1, the shown part of a filled sprite.
    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }
}

public class UISprite : UIBasicSprite
{
    [SerializeField] protected string mSpriteName;

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }
}

public class UITexture : UIBasicSprite
{
    [SerializeField] protected Texture mTexture;

    public Texture mainTexture
    {
        get { return mTexture; }
        set { mTexture = value; }
    }

    // Takes the texture's size.
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        if (mTexture == null) return;
        int w = mTexture.width, h = mTexture.height;
        if (mKeepAspect == AspectRatioSource.BasedOnHeight) height = h;
        else width = w;
        if (mKeepAspect == AspectRatioSource.Free) height = h;
    }
}

public class UIAtlas : MonoBehaviour
{
    [SerializeField] protected Material material;
    [System.NonSerialized] protected UIAtlas mReplacement;

    // With a replacement set, the atlas stands for it: material and texture come from the replacement.
    public UIAtlas replacement
    {
        get { return mReplacement; }
        set
        {
            UIAtlas rep = value;
            if (rep == this) rep = null;
            for (UIAtlas a = rep; a != null; a = a.mReplacement)
            {
                if (a == this)
                {
                    rep = null;
                    break;
                }
            }
            mReplacement = rep;
        }
    }

    public Material spriteMaterial
    {
        get { return mReplacement != null ? mReplacement.spriteMaterial : material; }
        set
        {
            if (mReplacement != null) mReplacement.spriteMaterial = value;
            else material = value;
        }
    }

    public Texture texture
    {
        get
        {
            Material mat = spriteMaterial;
            return mat != null ? mat.mainTexture : null;
        }
    }
}
