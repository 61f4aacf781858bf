// Stand-in for NGUI's widgets: they keep their state (text, sprite names, colour, alpha, size, depth); nothing is drawn.
using UnityEngine;

public class UIRect : MonoBehaviour
{
	public virtual float alpha { get; set; } = 1f;
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth;

	public Pivot pivot { get; set; } = Pivot.Center;
	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
	/// <summary>
	/// Any width or height is kept here; NGUI's widget raises values below its minimum size.
	/// </summary>
	public virtual int width { get { return mWidth; } set { mWidth = value; } }
	public virtual int height { get { return mHeight; } set { mHeight = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }
	/// <summary>
	/// Only the widget's own alpha counts here; NGUI's also weighs its parents' alpha and the
	/// panel's clipping.
	/// </summary>
	public bool isVisible { get { return enabled && gameObject.activeInHierarchy && mColor.a > 0.001f; } }

	public void SetDimensions(int w, int h)
	{
		mWidth = w;
		mHeight = h;
	}

	public virtual void MakePixelPerfect() { }
	public void MarkAsChanged() { }
}

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }
	public enum Effect { None, Shadow, Outline, Outline8 }

	[SerializeField] private string mText = string.Empty;

	public string text { get { return mText; } set { mText = value ?? string.Empty; } }
	public int fontSize { get; set; } = 16;
	public int spacingX { get; set; }
	public int spacingY { get; set; }
	public int maxLineCount { get; set; }
	public bool supportEncoding { get; set; } = true;
	public Overflow overflowMethod { get; set; }
	public Effect effectStyle { get; set; }
	public Color effectColor { get; set; } = Color.black;
	public Color gradientTop { get; set; } = Color.white;
	public Color gradientBottom { get; set; } = Color.white;
}

public class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
	public enum Flip { Nothing, Horizontally, Vertically, Both }

	public Type type { get; set; }
	public Flip flip { get; set; }
	public float fillAmount { get; set; } = 1f;
	public bool invert { get; set; }
}

public class UISprite : UIBasicSprite
{
	[SerializeField] private string mSpriteName = string.Empty;

	public UIAtlas atlas { get; set; }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}

public class UI2DSprite : UIBasicSprite
{
	public Sprite sprite2D { get; set; }
	public Sprite nextSprite { get { return sprite2D; } set { sprite2D = value; } }

	public override void MakePixelPerfect()
	{
		if (sprite2D != null) SetDimensions((int)sprite2D.rect.width, (int)sprite2D.rect.height);
	}
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture { get; set; }
}

public class UIAtlas : MonoBehaviour
{
}

public class UIFont : MonoBehaviour
{
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight { get; set; } = 720;
}

public class UIWidgetContainer : MonoBehaviour
{
}
