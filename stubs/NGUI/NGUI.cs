// Stand-in for the NGUI widgets, which are not rebuilt: only what src/ calls, plus the handler that a
// scene wires to a button (in NGUI the onClick list set in the scene). Nothing is drawn.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public float absolute;

		public void Set(Transform target, float relative, float absolute)
		{
			this.target = target;
			this.relative = relative;
			this.absolute = absolute;
		}
	}

	public AnchorPoint topAnchor = new AnchorPoint();
}

public class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled }

	public Type type;
}

public class UISprite : UIBasicSprite
{
	public string spriteName;
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISlider : MonoBehaviour
{
	public float value;
}

public class UIButton : MonoBehaviour
{
	public Action onClick;

	void OnClick()
	{
		onClick();
	}
}

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state)
	{
		go.SetActive(state);
	}
}
