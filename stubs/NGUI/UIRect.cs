// Stand-in for NGUI's rects and widgets (UIRect, UIWidget, UIBasicSprite, UISprite, UITexture, UILabel, UIPanel, UIAtlas): they keep what is set; no layout or drawing.
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }
		public void Set(float relative, float absolute) { this.relative = relative; this.absolute = (int)Math.Floor(absolute + 0.5f); }
		public void Set(Transform target, float relative, float absolute) { this.target = target; Set(relative, absolute); }
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	public abstract float alpha { get; set; }

	public UIRect parent { get { Transform p = transform.parent; return p != null ? p.GetComponentInParent<UIRect>() : null; } }

	public bool isAnchored { get { return leftAnchor.target != null || rightAnchor.target != null || bottomAnchor.target != null || topAnchor.target != null; } }

	/// <summary>
	/// Both are empty here; in NGUI they look up the anchor targets and move the rect's edges to
	/// them, so rects here keep the size and place they were given.
	/// </summary>
	public void ResetAnchors() { }
	public void UpdateAnchors() { }
	public void ResetAndUpdateAnchors() { ResetAnchors(); UpdateAnchors(); }
}

public class UIWidget : UIRect
{
	public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth;

	public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
	public float aspectRatio = 1f;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public int width { get { return mWidth; } set { mWidth = value; } }
	public int height { get { return mHeight; } set { mHeight = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }
	public Vector3 worldCenter { get { return transform.position; } }
	public virtual Texture mainTexture { get { return null; } set { throw new NotImplementedException(GetType() + " has no mainTexture setter"); } }

	public void SetDimensions(int w, int h)
	{
		mWidth = w;
		mHeight = h;
		if (keepAspectRatio == AspectRatioSource.BasedOnWidth) mHeight = Mathf.RoundToInt(mWidth / aspectRatio);
		else if (keepAspectRatio == AspectRatioSource.BasedOnHeight) mWidth = Mathf.RoundToInt(mHeight * aspectRatio);
		else aspectRatio = mWidth / (float)mHeight;
	}

	/// <summary>
	/// Both are empty here; NGUI's widgets resize to their content and schedule a redraw.
	/// </summary>
	public virtual void MakePixelPerfect() { }
	public virtual void MarkAsChanged() { }
}

public abstract class UIBasicSprite : UIWidget
{
	public enum Flip { Nothing, Horizontally, Vertically, Both }

	[SerializeField] protected Flip mFlip = Flip.Nothing;
	[SerializeField] protected float mFillAmount = 1f;
	[SerializeField] protected bool mInvert;

	public Flip flip { get { return mFlip; } set { mFlip = value; } }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Math.Clamp(value, 0f, 1f); } }
	public bool invert { get { return mInvert; } set { mInvert = value; } }
}

public class UISprite : UIBasicSprite
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;

	public override Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";

	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth;
	[SerializeField] float mWidth = -1f, mHeight = -1f;

	public override float alpha { get { return mAlpha; } set { mAlpha = Math.Clamp(value, 0f, 1f); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public float width { get { return mWidth < 0f ? Screen.width : mWidth; } set { mWidth = value; } }
	public float height { get { return mHeight < 0f ? Screen.height : mHeight; } set { mHeight = value; } }

	/// <summary>
	/// Empty here; NGUI's panel rebuilds its draw calls.
	/// </summary>
	public void Refresh() { }
}

public class UIAtlas : MonoBehaviour { }
