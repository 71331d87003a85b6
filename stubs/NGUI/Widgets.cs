// Stand-in for NGUI's widgets and panels (UIRect, UILabel, UI2DSprite, UIPanel, UIRoot): data only, nothing is drawn.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public UIRect parent
	{
		get
		{
			for (var t = transform.parent; t != null; t = t.parent)
			{
				var rect = t.GetComponent<UIRect>();
				if (rect != null) return rect;
			}
			return null;
		}
	}
}

public class UILabel : UIRect
{
	[SerializeField] string mText = "";

	public string text { get { return mText; } set { mText = value; } }
}

public class UI2DSprite : UIRect
{
	[SerializeField] Sprite mSprite;

	public Sprite sprite2D { get { return mSprite; } set { mSprite = value; } }
}

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth;

	public float alpha { get { return mAlpha; } set { mAlpha = value; } }

	public int depth { get { return mDepth; } set { mDepth = value; } }
}

public class UIRoot : MonoBehaviour { }
