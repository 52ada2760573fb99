// Replaces the NGUI UI toolkit: a small working set of the widgets the scripts call (nothing is drawn; a click arrives as the OnClick message).
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = new Color(1f, 1f, 1f, 1f);
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIButton : MonoBehaviour { }

public class UIToggle : MonoBehaviour
{
	public bool value;

	public void Set(bool state, bool notify = true) { value = state; }

	// A click switches it over, as a checkbox does (no groups: the settings' sound toggles need the off state).
	void OnClick() { value = !value; }
}

public class UIInput : MonoBehaviour
{
	public UILabel label;
	public string value = string.Empty;
}

public class UIPanel : MonoBehaviour
{
	public int depth;

	public void Refresh() { }
}

// Lays the active children out in a column, in their order.
public class UIGrid : MonoBehaviour
{
	public bool repositionNow;

	public void Reposition()
	{
		float y = 0f;
		for (int i = 0; i < transform.childCount; i++) {
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			t.localPosition = new Vector3(0f, y, 0f);
			y -= 100f;
		}
	}

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}
}

public class UIScrollView : MonoBehaviour
{
	public void ResetPosition() { }
	public void UpdatePosition() { }
}

public class UIProgressBar : MonoBehaviour
{
	public float value;
}

public class UITextList : MonoBehaviour
{
	public UIProgressBar scrollBar;
	public List<string> lines = new List<string>();

	public void Add(string text) { lines.Add(text); }
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public VoidDelegate onClick;

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener l = go.GetComponent<UIEventListener>();
		return l != null ? l : go.AddComponent<UIEventListener>();
	}

	void OnClick()
	{
		if (onClick != null) onClick(gameObject);
	}
}

public static class NGUITools
{
	// Takes the object off its parent at once (grid clearing loops on childCount), then destroys it at the end of the frame.
	public static void Destroy(Object obj)
	{
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		if (obj != null) Object.Destroy(obj);
	}

	public static void DestroyImmediate(Object obj)
	{
		if (obj != null) Object.DestroyImmediate(obj);
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go != null ? go.transform : null; t != null; t = t.parent) {
			T c = t.GetComponent<T>();
			if (c != null) return c;
		}
		return null;
	}
}
