// Stand-in for the NGUI user-interface library: widgets, panels and buttons hold what is set (no
// drawing, no touch handling: a tap is the player's part); UITable lays out its children, UIScrollView
// returns to its start, and the UITweeners advance with the frame loop.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public int width { get; set; } = 100;
	public int height { get; set; } = 100;
	public float aspectRatio { get; set; } = 1f;
	public int depth { get; set; }
	public float alpha { get; set; } = 1f;

	public void SetDimensions(int w, int h)
	{
		this.width = w;
		this.height = h;
	}
}

public class UITexture : UIWidget
{
	public Texture mainTexture { get; set; }
	public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
}

public class UILabel : UIWidget
{
	public string text { get; set; } = "";
}

public class UISprite : UIWidget
{
}

public class UIPanel : MonoBehaviour
{
	float panelWidth;
	float panelHeight;

	public float alpha { get; set; } = 1f;

	/// <summary>The panel's size in layout units (2048 high); unset, the whole screen.</summary>
	public float width
	{
		get { return this.panelWidth > 0f ? this.panelWidth : (Screen.height > 0 ? Screen.width * 2048f / Screen.height : 0f); }
		set { this.panelWidth = value; }
	}

	public float height
	{
		get { return this.panelHeight > 0f ? this.panelHeight : 2048f; }
		set { this.panelHeight = value; }
	}
}

public class UIButton : MonoBehaviour
{
	/// <summary>A disabled button takes no taps.</summary>
	public bool isEnabled { get; set; } = true;
	public string normalSprite { get; set; }
}

/// <summary>Lays out its active children in a grid, in child order: left to right, then down.</summary>
public class UITable : MonoBehaviour
{
	/// <summary>Children per row; 0 puts all of them on one row.</summary>
	public int columns;
	public Vector2 padding;

	public void Reposition()
	{
		var items = new System.Collections.Generic.List<Transform>();
		float cellWidth = 0f, cellHeight = 0f;
		foreach (Transform child in this.transform)
		{
			if (!child.gameObject.activeSelf)
				continue;
			items.Add(child);
			UIWidget widget = child.GetComponent<UIWidget>();
			if (widget != null)
			{
				cellWidth = Mathf.Max(cellWidth, widget.width);
				cellHeight = Mathf.Max(cellHeight, widget.height);
			}
		}
		for (int i = 0; i < items.Count; i++)
		{
			int col = this.columns > 0 ? i % this.columns : i;
			int row = this.columns > 0 ? i / this.columns : 0;
			Vector3 pos = items[i].localPosition;
			items[i].localPosition = new Vector3(col * (cellWidth + this.padding.x), -row * (cellHeight + this.padding.y), pos.z);
		}
	}
}

/// <summary>ResetPosition puts the scrolled content back where it was when the view woke.</summary>
public class UIScrollView : MonoBehaviour
{
	bool hasStart;
	Vector3 startPosition;

	void Awake()
	{
		this.hasStart = true;
		this.startPosition = this.transform.localPosition;
	}

	public void ResetPosition()
	{
		if (!this.hasStart)
			this.Awake();
		this.transform.localPosition = this.startPosition;
	}
}

public static class NGUITools
{
	/// <summary>Colliders only size touch areas, which the stand-in does not test: nothing to do.</summary>
	public static void UpdateWidgetCollider(GameObject go)
	{
	}
}

/// <summary>Runs from 0 to 1 over duration (after Begin), then disables itself.</summary>
public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, BounceIn }

	public Method method = Method.Linear;
	public float duration = 1f;
	float factor;

	protected abstract void OnUpdate(float value);

	void Update()
	{
		this.factor = this.duration > 0f ? Mathf.Clamp01(this.factor + Time.deltaTime / this.duration) : 1f;
		this.OnUpdate(this.method == Method.BounceIn ? 1f - BounceOut(1f - this.factor) : this.factor);
		if (this.factor >= 1f)
			this.enabled = false;
	}

	/// <summary>A ball dropped on the floor: a fall then three shrinking hops, ending at 1.</summary>
	internal static float BounceOut(float t)
	{
		const float k = 7.5625f, d = 2.75f;
		if (t < 1f / d) return k * t * t;
		if (t < 2f / d) { t -= 1.5f / d; return k * t * t + 0.75f; }
		if (t < 2.5f / d) { t -= 2.25f / d; return k * t * t + 0.9375f; }
		t -= 2.625f / d;
		return k * t * t + 0.984375f;
	}

	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T tween = go.GetComponent<T>();
		if (tween == null)
			tween = go.AddComponent<T>();
		tween.duration = duration;
		tween.factor = 0f;
		tween.enabled = true;
		return tween;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float value)
	{
		this.transform.localScale = this.from + (this.to - this.from) * value;
	}

	/// <summary>Scales go from its current scale to scale.</summary>
	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale tween = UITweener.Begin<TweenScale>(go, duration);
		tween.from = go.transform.localScale;
		tween.to = scale;
		return tween;
	}
}

/// <summary>src only declares a field of this type.</summary>
public class TweenPosition : UITweener
{
	protected override void OnUpdate(float value)
	{
	}
}
