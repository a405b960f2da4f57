// Stands in for NGUI (Tasharen Entertainment's "Next-Gen UI" for Unity 3.x): the widgets, tweens, grid, events,
// helpers and the global Localization table that the game calls. Nothing is drawn: widgets keep their rectangle,
// colour, alpha and text in the UI's pixel space (1 unit = 1 pixel, origin at the middle of the parent), anchors
// follow their targets, tweens play over frames and the grid lays out its children.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>The base of widgets and panels: a rectangle with an alpha and four anchors.</summary>
public abstract class UIRect : MonoBehaviour
{
	/// <summary>One side's anchor: the side sits at <c>relative</c> (0 = the target's left/bottom, 1 = its right/top)
	/// of the target's rectangle, plus <c>absolute</c> pixels.</summary>
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		/// <summary>The target's rectangle, found by ResetAnchors (null when the target has none).</summary>
		[NonSerialized] public UIRect rect;
		/// <summary>The target's camera, found by ResetAnchors: a camera's rectangle is the screen.</summary>
		[NonSerialized] public Camera targetCam;

		public AnchorPoint()
		{
		}

		public AnchorPoint(float relative)
		{
			this.relative = relative;
		}

		public void Set(float relative, float absolute)
		{
			this.relative = relative;
			this.absolute = Mathf.FloorToInt(absolute + 0.5f);
		}

		public void Set(Transform target, float relative, float absolute)
		{
			this.target = target;
			Set(relative, absolute);
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	[NonSerialized] bool m_anchorsReset;

	public abstract float alpha { get; set; }

	/// <summary>The alpha as seen on screen: this rectangle's alpha times the alphas of the rectangles above it.</summary>
	public float finalAlpha
	{
		get
		{
			float a = alpha;
			for (Transform t = transform.parent; t != null; t = t.parent)
			{
				UIRect r = t.GetComponent<UIRect>();
				if (r != null)
				{
					a *= r.alpha;
				}
			}
			return a;
		}
	}

	/// <summary>The four corners in this rectangle's own local space: bottom-left, top-left, top-right, bottom-right.</summary>
	public abstract Vector3[] localCorners { get; }

	/// <summary>True when at least one side follows a target.</summary>
	public bool isAnchored
	{
		get
		{
			return leftAnchor.target != null || rightAnchor.target != null || bottomAnchor.target != null || topAnchor.target != null;
		}
	}

	/// <summary>Anchors all four sides to the object, stretched over its whole rectangle.</summary>
	public void SetAnchor(GameObject go)
	{
		SetAnchor(go != null ? go.transform : null);
	}

	/// <summary>Anchors all four sides to the transform, stretched over its whole rectangle (relative 0/1, absolute 0).</summary>
	public void SetAnchor(Transform t)
	{
		leftAnchor.Set(t, 0f, 0f);
		rightAnchor.Set(t, 1f, 0f);
		bottomAnchor.Set(t, 0f, 0f);
		topAnchor.Set(t, 1f, 0f);
		ResetAnchors();
		UpdateAnchors();
	}

	/// <summary>Finds again what each anchor's target is (a rectangle, a camera or a plain point).</summary>
	public void ResetAnchors()
	{
		m_anchorsReset = true;
		ResetAnchor(leftAnchor);
		ResetAnchor(rightAnchor);
		ResetAnchor(bottomAnchor);
		ResetAnchor(topAnchor);
	}

	void ResetAnchor(AnchorPoint ap)
	{
		ap.rect = null;
		ap.targetCam = null;
		if (ap.target == null || ap.target == transform)
		{
			return;
		}
		ap.rect = ap.target.GetComponent<UIRect>();
		if (ap.rect == null)
		{
			ap.targetCam = ap.target.GetComponent<Camera>();
		}
	}

	/// <summary>Moves and sizes the rectangle so that each anchored side sits where its anchor says.</summary>
	public void UpdateAnchors()
	{
		if (!isAnchored)
		{
			return;
		}
		if (!m_anchorsReset)
		{
			ResetAnchors();
		}
		Transform space = transform.parent;
		Vector3[] own = localCorners;
		Vector3 pos = transform.localPosition;
		Vector3 scale = transform.localScale;
		float left = pos.x + own[0].x * scale.x;
		float bottom = pos.y + own[0].y * scale.y;
		float right = pos.x + own[2].x * scale.x;
		float top = pos.y + own[2].y * scale.y;

		Rect r;
		if (GetTargetRect(leftAnchor, space, out r))
		{
			left = Mathf.Lerp(r.xMin, r.xMax, leftAnchor.relative) + leftAnchor.absolute;
		}
		if (GetTargetRect(rightAnchor, space, out r))
		{
			right = Mathf.Lerp(r.xMin, r.xMax, rightAnchor.relative) + rightAnchor.absolute;
		}
		if (GetTargetRect(bottomAnchor, space, out r))
		{
			bottom = Mathf.Lerp(r.yMin, r.yMax, bottomAnchor.relative) + bottomAnchor.absolute;
		}
		if (GetTargetRect(topAnchor, space, out r))
		{
			top = Mathf.Lerp(r.yMin, r.yMax, topAnchor.relative) + topAnchor.absolute;
		}
		OnAnchor(left, bottom, right, top);
	}

	/// <summary>Applies the anchored sides, given in the parent's space.</summary>
	protected abstract void OnAnchor(float left, float bottom, float right, float top);

	/// <summary>The anchor's target rectangle in the given space (null: world space).</summary>
	bool GetTargetRect(AnchorPoint ap, Transform space, out Rect result)
	{
		result = new Rect(0f, 0f, 0f, 0f);
		if (ap.target == null || ap.target == transform)
		{
			return false;
		}
		Vector3[] corners;
		Transform from = ap.target;
		if (ap.rect != null)
		{
			corners = ap.rect.localCorners;
		}
		else if (ap.targetCam != null)
		{
			float hw = Screen.width * 0.5f;
			float hh = Screen.height * 0.5f;
			corners = new Vector3[] { new Vector3(-hw, -hh, 0f), new Vector3(-hw, hh, 0f), new Vector3(hw, hh, 0f), new Vector3(hw, -hh, 0f) };
		}
		else
		{
			corners = new Vector3[] { Vector3.zero };
		}
		float xMin = float.MaxValue, yMin = float.MaxValue, xMax = float.MinValue, yMax = float.MinValue;
		for (int i = 0; i < corners.Length; i++)
		{
			Vector3 world = from.TransformPoint(corners[i]);
			Vector3 p = space != null ? space.InverseTransformPoint(world) : world;
			xMin = Mathf.Min(xMin, p.x);
			yMin = Mathf.Min(yMin, p.y);
			xMax = Mathf.Max(xMax, p.x);
			yMax = Mathf.Max(yMax, p.y);
		}
		result = Rect.MinMaxRect(xMin, yMin, xMax, yMax);
		return true;
	}

	protected virtual void Start()
	{
		if (isAnchored)
		{
			ResetAnchors();
			UpdateAnchors();
		}
	}

	/// <summary>Anchored rectangles follow their targets every frame.</summary>
	protected virtual void Update()
	{
		if (isAnchored)
		{
			UpdateAnchors();
		}
	}
}

/// <summary>A rectangle of the UI with a colour, a size and a depth, centred on its transform.</summary>
public class UIWidget : UIRect
{
	[SerializeField] Color m_color = Color.white;
	[SerializeField] int m_width = 100;
	[SerializeField] int m_height = 100;
	[SerializeField] int m_depth;

	public Color color
	{
		get { return m_color; }
		set { m_color = value; }
	}

	public override float alpha
	{
		get { return m_color.a; }
		set { m_color.a = value; }
	}

	public int width
	{
		get { return m_width; }
		set { m_width = Math.Max(0, value); }
	}

	public int height
	{
		get { return m_height; }
		set { m_height = Math.Max(0, value); }
	}

	public int depth
	{
		get { return m_depth; }
		set { m_depth = value; }
	}

	public override Vector3[] localCorners
	{
		get
		{
			float hw = m_width * 0.5f;
			float hh = m_height * 0.5f;
			return new Vector3[] { new Vector3(-hw, -hh, 0f), new Vector3(-hw, hh, 0f), new Vector3(hw, hh, 0f), new Vector3(hw, -hh, 0f) };
		}
	}

	protected override void OnAnchor(float left, float bottom, float right, float top)
	{
		Vector3 scale = transform.localScale;
		float sx = Mathf.Approximately(scale.x, 0f) ? 1f : scale.x;
		float sy = Mathf.Approximately(scale.y, 0f) ? 1f : scale.y;
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3((left + right) * 0.5f, (bottom + top) * 0.5f, pos.z);
		width = Mathf.RoundToInt((right - left) / sx);
		height = Mathf.RoundToInt((top - bottom) / sy);
	}
}

/// <summary>A widget that shows a text.</summary>
public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Shadow,
		Outline,
	}

	[SerializeField] string m_text = string.Empty;
	[SerializeField] UIFont m_bitmapFont;
	[SerializeField] Font m_trueTypeFont;
	[SerializeField] int m_fontSize = 16;
	[SerializeField] Effect m_effectStyle = Effect.None;
	[SerializeField] Color m_effectColor = Color.black;
	[SerializeField] Vector2 m_effectDistance = Vector2.one;
	[SerializeField] int m_spacingX;

	public string text
	{
		get { return m_text; }
		set { m_text = value ?? string.Empty; }
	}

	/// <summary>The bitmap font; setting one clears the true-type font (a label draws with one font).</summary>
	public UIFont bitmapFont
	{
		get { return m_bitmapFont; }
		set
		{
			m_bitmapFont = value;
			if (value != null)
			{
				m_trueTypeFont = null;
			}
		}
	}

	/// <summary>The true-type font; setting one clears the bitmap font.</summary>
	public Font trueTypeFont
	{
		get { return m_trueTypeFont; }
		set
		{
			m_trueTypeFont = value;
			if (value != null)
			{
				m_bitmapFont = null;
			}
		}
	}

	public int fontSize
	{
		get { return m_fontSize; }
		set { m_fontSize = Math.Max(0, value); }
	}

	public Effect effectStyle
	{
		get { return m_effectStyle; }
		set { m_effectStyle = value; }
	}

	public Color effectColor
	{
		get { return m_effectColor; }
		set { m_effectColor = value; }
	}

	public Vector2 effectDistance
	{
		get { return m_effectDistance; }
		set { m_effectDistance = value; }
	}

	public int spacingX
	{
		get { return m_spacingX; }
		set { m_spacingX = value; }
	}
}

/// <summary>A widget that shows a texture.</summary>
public class UITexture : UIWidget
{
	[SerializeField] Texture m_texture;

	public Texture mainTexture
	{
		get { return m_texture; }
		set { m_texture = value; }
	}
}

/// <summary>A bitmap font (a prefab with this component in NGUI).</summary>
public class UIFont : MonoBehaviour
{
}

/// <summary>The area widgets are drawn in: an alpha for all of them, a depth and a view (clip) rectangle.</summary>
public class UIPanel : UIRect
{
	[SerializeField] float m_alpha = 1f;
	[SerializeField] int m_depth;

	/// <summary>The view rectangle: centre (x, y) and size (z, w) in the panel's space; a size of 0 means the whole screen.</summary>
	public Vector4 baseClipRegion = new Vector4(0f, 0f, 0f, 0f);
	/// <summary>Moves the view with the contents: scrolling moves the panel one way and the clip offset the other.</summary>
	public Vector2 clipOffset = Vector2.zero;

	public override float alpha
	{
		get { return m_alpha; }
		set { m_alpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return m_depth; }
		set { m_depth = value; }
	}

	/// <summary>The view's width: the clip region's, or the screen's when the panel does not clip.</summary>
	public float width
	{
		get { return baseClipRegion.z > 0f ? baseClipRegion.z : Screen.width; }
	}

	public float height
	{
		get { return baseClipRegion.w > 0f ? baseClipRegion.w : Screen.height; }
	}

	/// <summary>The centre of the view in the panel's space.</summary>
	public Vector2 viewCenter
	{
		get { return new Vector2(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y); }
	}

	public override Vector3[] localCorners
	{
		get
		{
			Vector2 c = viewCenter;
			float hw = width * 0.5f;
			float hh = height * 0.5f;
			return new Vector3[] { new Vector3(c.x - hw, c.y - hh, 0f), new Vector3(c.x - hw, c.y + hh, 0f), new Vector3(c.x + hw, c.y + hh, 0f), new Vector3(c.x + hw, c.y - hh, 0f) };
		}
	}

	protected override void OnAnchor(float left, float bottom, float right, float top)
	{
		Vector3 pos = transform.localPosition;
		baseClipRegion = new Vector4((left + right) * 0.5f - pos.x - clipOffset.x, (bottom + top) * 0.5f - pos.y - clipOffset.y, right - left, top - bottom);
	}
}

/// <summary>The base of NGUI's interactive controls.</summary>
public class UIWidgetContainer : MonoBehaviour
{
}

/// <summary>A bar whose value goes from 0 to 1, optionally in steps; onChange runs when the value changes.</summary>
public class UIProgressBar : UIWidgetContainer
{
	/// <summary>The bar whose onChange is running.</summary>
	public static UIProgressBar current;

	public UIWidget foregroundWidget;
	public UIWidget backgroundWidget;
	/// <summary>0 or 1: any value; 2 or more: the value snaps to that many evenly spaced steps.</summary>
	public int numberOfSteps;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] float m_value = 1f;

	public float value
	{
		get { return m_value; }
		set
		{
			float v = Snap(Mathf.Clamp01(value));
			if (v == m_value)
			{
				return;
			}
			m_value = v;
			UIProgressBar previous = current;
			current = this;
			try
			{
				EventDelegate.Execute(onChange);
			}
			finally
			{
				current = previous;
			}
		}
	}

	float Snap(float v)
	{
		if (numberOfSteps > 1)
		{
			float steps = numberOfSteps - 1;
			return Mathf.Round(v * steps) / steps;
		}
		return v;
	}
}

/// <summary>A progress bar the player drags.</summary>
public class UISlider : UIProgressBar
{
}

/// <summary>Colours a widget by state: the default colour, or the hover colour while hovered.</summary>
public class UIButtonColor : UIWidgetContainer
{
	/// <summary>The object whose widget is coloured (this one when none).</summary>
	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);

	[NonSerialized] bool m_initDone;
	[NonSerialized] Color m_defaultColor = Color.white;
	[NonSerialized] UIWidget m_widget;
	[NonSerialized] bool m_hovered;

	/// <summary>The colour when neither hovered nor pressed; the widget's own colour until set.</summary>
	public Color defaultColor
	{
		get
		{
			Init();
			return m_defaultColor;
		}
		set
		{
			Init();
			m_defaultColor = value;
			ApplyState();
		}
	}

	void Init()
	{
		if (m_initDone)
		{
			return;
		}
		m_initDone = true;
		GameObject target = tweenTarget != null ? tweenTarget : gameObject;
		m_widget = target.GetComponent<UIWidget>();
		if (m_widget != null)
		{
			m_defaultColor = m_widget.color;
		}
	}

	void ApplyState()
	{
		if (m_widget != null)
		{
			m_widget.color = m_hovered ? hover : m_defaultColor;
		}
	}

	protected virtual void OnHover(bool isOver)
	{
		if (!enabled)
		{
			return;
		}
		Init();
		m_hovered = isOver;
		ApplyState();
	}
}

/// <summary>A button: onClick runs when it is clicked (the OnClick message).</summary>
public class UIButton : UIButtonColor
{
	/// <summary>The button whose onClick is running.</summary>
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	protected virtual void OnClick()
	{
		if (!enabled)
		{
			return;
		}
		UIButton previous = current;
		current = this;
		try
		{
			EventDelegate.Execute(onClick);
		}
		finally
		{
			current = previous;
		}
	}
}

/// <summary>Lays its children out in cells, in a row or a column (wrapping after maxPerLine when it is above 0).</summary>
public class UIGrid : UIWidgetContainer
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public enum Sorting
	{
		None,
		Alphabetic,
		Horizontal,
		Vertical,
		Custom,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	/// <summary>Cells per row (horizontal) or column (vertical); 0: one line only.</summary>
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	/// <summary>Inactive children take no cell.</summary>
	public bool hideInactive = true;
	/// <summary>Set to lay the children out again on the next Update.</summary>
	public bool repositionNow;
	/// <summary>The order used with Sorting.Custom.</summary>
	public Comparison<Transform> onCustomSort;

	protected virtual void Start()
	{
		Reposition();
	}

	protected virtual void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	/// <summary>The children that take a cell, in layout order.</summary>
	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf)
			{
				list.Add(t);
			}
		}
		Comparison<Transform> order = null;
		switch (sorting)
		{
			case Sorting.Alphabetic:
				order = (a, b) => string.CompareOrdinal(a.name, b.name);
				break;
			case Sorting.Horizontal:
				order = (a, b) => a.localPosition.x.CompareTo(b.localPosition.x);
				break;
			case Sorting.Vertical:
				order = (a, b) => b.localPosition.y.CompareTo(a.localPosition.y);
				break;
			case Sorting.Custom:
				order = onCustomSort;
				break;
		}
		if (order != null)
		{
			StableSort(list, order);
		}
		return list;
	}

	static void StableSort(List<Transform> list, Comparison<Transform> order)
	{
		List<KeyValuePair<int, Transform>> indexed = new List<KeyValuePair<int, Transform>>();
		for (int i = 0; i < list.Count; i++)
		{
			indexed.Add(new KeyValuePair<int, Transform>(i, list[i]));
		}
		indexed.Sort((a, b) =>
		{
			int c = order(a.Value, b.Value);
			return c != 0 ? c : a.Key.CompareTo(b.Key);
		});
		for (int i = 0; i < list.Count; i++)
		{
			list[i] = indexed[i].Value;
		}
	}

	/// <summary>Puts each child that takes a cell at its cell's local position (the first cell at 0,0; rows go down).</summary>
	public void Reposition()
	{
		List<Transform> list = GetChildList();
		for (int i = 0; i < list.Count; i++)
		{
			int line = maxPerLine > 0 ? i / maxPerLine : 0;
			int along = maxPerLine > 0 ? i % maxPerLine : i;
			float x;
			float y;
			if (arrangement == Arrangement.Horizontal)
			{
				x = along * cellWidth;
				y = -line * cellHeight;
			}
			else
			{
				x = line * cellWidth;
				y = -along * cellHeight;
			}
			Transform t = list[i];
			t.localPosition = new Vector3(x, y, t.localPosition.z);
		}
	}
}

/// <summary>The UI camera: keeps the selected object and tells objects when they gain or lose the selection.</summary>
public class UICamera : MonoBehaviour
{
	static GameObject s_selected;

	/// <summary>Setting it sends OnSelect(false) to the old object and OnSelect(true) to the new one.</summary>
	public static GameObject selectedObject
	{
		get { return s_selected; }
		set
		{
			if (s_selected == value)
			{
				return;
			}
			GameObject old = s_selected;
			s_selected = value;
			if (old != null)
			{
				old.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
			}
			if (value != null && s_selected == value)
			{
				value.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}

/// <summary>Scrolls the panel above it so that a child sits in the middle of the panel's view.</summary>
public class UICenterOnChild : MonoBehaviour
{
	/// <summary>The object last centred on.</summary>
	[NonSerialized] public GameObject centeredObject;

	/// <summary>Moves the panel at once (and its clip offset the other way) so the target is at the view's centre.</summary>
	public void CenterOn(Transform target)
	{
		if (target == null)
		{
			return;
		}
		UIPanel panel = FindPanel();
		if (panel == null)
		{
			return;
		}
		Transform pt = panel.transform;
		Vector3 targetLocal = pt.InverseTransformPoint(target.position);
		Vector2 center = panel.viewCenter;
		Vector3 offset = new Vector3(targetLocal.x - center.x, targetLocal.y - center.y, 0f);
		Vector3 worldOffset = pt.TransformPoint(offset) - pt.TransformPoint(Vector3.zero);

		SpringPanel spring = panel.GetComponent<SpringPanel>();
		if (spring != null)
		{
			spring.enabled = false;
		}
		pt.position = pt.position - worldOffset;
		panel.clipOffset = panel.clipOffset + new Vector2(offset.x, offset.y);
		centeredObject = target.gameObject;
	}

	UIPanel FindPanel()
	{
		for (Transform t = transform; t != null; t = t.parent)
		{
			UIPanel p = t.GetComponent<UIPanel>();
			if (p != null)
			{
				return p;
			}
		}
		return null;
	}
}

/// <summary>Sets the UILabel on its object to the current language's text for its key: on Start, when enabled again
/// and when the language changes (while enabled). Setting the key alone does not change the label.</summary>
public class UILocalize : MonoBehaviour
{
	public string key;
	[NonSerialized] bool m_localized;

	void OnEnable()
	{
		Localization.onLocalize -= OnLocalize;
		Localization.onLocalize += OnLocalize;
		if (m_localized)
		{
			OnLocalize();
		}
	}

	void OnDisable()
	{
		Localization.onLocalize -= OnLocalize;
	}

	void OnDestroy()
	{
		Localization.onLocalize -= OnLocalize;
	}

	void Start()
	{
		m_localized = true;
		OnLocalize();
	}

	void OnLocalize()
	{
		if (this == null || string.IsNullOrEmpty(key))
		{
			return;
		}
		UILabel label = GetComponent<UILabel>();
		if (label != null)
		{
			label.text = Localization.Get(key);
		}
	}
}

/// <summary>Keeps its object at a side or corner of the container's rectangle (the screen when there is none),
/// moved by relativeOffset times the rectangle's size.</summary>
public class UIAnchor : MonoBehaviour
{
	public enum Side
	{
		BottomLeft,
		Left,
		TopLeft,
		Top,
		TopRight,
		Right,
		BottomRight,
		Bottom,
		Center,
	}

	public Side side = Side.Center;
	public Vector2 relativeOffset = Vector2.zero;
	/// <summary>The object whose rectangle is used; none: the screen, centred on the parent.</summary>
	public GameObject container;
	/// <summary>Place the object once (on Start) rather than every frame.</summary>
	public bool runOnlyOnce = true;

	void Start()
	{
		Place();
	}

	void Update()
	{
		if (!runOnlyOnce)
		{
			Place();
		}
	}

	void Place()
	{
		Transform parent = transform.parent;
		float xMin, yMin, xMax, yMax;
		UIRect rect = container != null ? container.GetComponent<UIRect>() : null;
		if (rect != null)
		{
			xMin = yMin = float.MaxValue;
			xMax = yMax = float.MinValue;
			foreach (Vector3 c in rect.localCorners)
			{
				Vector3 world = rect.transform.TransformPoint(c);
				Vector3 p = parent != null ? parent.InverseTransformPoint(world) : world;
				xMin = Mathf.Min(xMin, p.x);
				yMin = Mathf.Min(yMin, p.y);
				xMax = Mathf.Max(xMax, p.x);
				yMax = Mathf.Max(yMax, p.y);
			}
		}
		else
		{
			xMin = -Screen.width * 0.5f;
			xMax = Screen.width * 0.5f;
			yMin = -Screen.height * 0.5f;
			yMax = Screen.height * 0.5f;
		}
		float fx;
		float fy;
		switch (side)
		{
			case Side.BottomLeft: fx = 0f; fy = 0f; break;
			case Side.Left: fx = 0f; fy = 0.5f; break;
			case Side.TopLeft: fx = 0f; fy = 1f; break;
			case Side.Top: fx = 0.5f; fy = 1f; break;
			case Side.TopRight: fx = 1f; fy = 1f; break;
			case Side.Right: fx = 1f; fy = 0.5f; break;
			case Side.BottomRight: fx = 1f; fy = 0f; break;
			case Side.Bottom: fx = 0.5f; fy = 0f; break;
			default: fx = 0.5f; fy = 0.5f; break;
		}
		float w = xMax - xMin;
		float h = yMax - yMin;
		float x = xMin + fx * w + relativeOffset.x * w;
		float y = yMin + fy * h + relativeOffset.y * h;
		transform.localPosition = new Vector3(x, y, transform.localPosition.z);
	}
}

/// <summary>Springs its object's local position to a target over frames (real time), then disables itself.</summary>
public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	/// <summary>How fast it closes in: the gap shrinks by the factor exp(-strength × seconds).</summary>
	public float strength = 10f;
	/// <summary>Runs once the target is reached.</summary>
	public Action onFinished;

	/// <summary>Starts (or retargets) the spring on the object.</summary>
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null)
		{
			sp = go.AddComponent<SpringPanel>();
		}
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		float dt = Time.unscaledDeltaTime;
		Vector3 before = transform.localPosition;
		float k = 1f - Mathf.Exp(-Mathf.Max(0f, strength) * dt);
		Vector3 after = Vector3.LerpUnclamped(before, target, k);
		bool done = (after - target).sqrMagnitude < 0.0001f;
		if (done)
		{
			after = target;
		}
		transform.localPosition = after;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector3 moved = after - before;
			panel.clipOffset = panel.clipOffset - new Vector2(moved.x, moved.y);
		}
		if (done)
		{
			enabled = false;
			if (onFinished != null)
			{
				onFinished();
			}
		}
	}
}

/// <summary>The base of the tweens. While enabled it advances its factor from 0 to 1 (forward) or 1 to 0 (reverse)
/// over <c>duration</c> seconds after <c>delay</c>, in real time when ignoreTimeScale; a Once tween then stops,
/// disables itself and runs onFinished.</summary>
public abstract class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	/// <summary>The tween whose onFinished is running.</summary>
	public static UITweener current;

	public Style style = Style.Once;
	public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
	public bool ignoreTimeScale = true;
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	[NonSerialized] bool m_delayStarted;
	[NonSerialized] float m_startTime;
	[NonSerialized] float m_factor;
	[NonSerialized] float m_direction = 1f;

	/// <summary>The factor per second, signed by the direction.</summary>
	public float amountPerDelta
	{
		get { return (duration > 0f ? 1f / duration : 1000f) * m_direction; }
	}

	protected virtual void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		float time = ignoreTimeScale ? Time.unscaledTime : Time.time;
		if (!m_delayStarted)
		{
			m_delayStarted = true;
			m_startTime = time + delay;
		}
		if (time < m_startTime)
		{
			return;
		}
		m_factor += amountPerDelta * delta;

		if (style == Style.Loop)
		{
			if (m_factor > 1f)
			{
				m_factor -= Mathf.Floor(m_factor);
			}
			else if (m_factor < 0f)
			{
				m_factor -= Mathf.Floor(m_factor);
			}
		}
		else if (style == Style.PingPong)
		{
			if (m_factor > 1f)
			{
				m_factor = 1f - (m_factor - Mathf.Floor(m_factor));
				m_direction = -m_direction;
			}
			else if (m_factor < 0f)
			{
				m_factor = -m_factor;
				m_factor -= Mathf.Floor(m_factor);
				m_direction = -m_direction;
			}
		}

		if (style == Style.Once && (duration <= 0f || m_factor > 1f || m_factor < 0f))
		{
			m_factor = Mathf.Clamp01(m_factor);
			Sample(m_factor, true);
			enabled = false;
			UITweener previous = current;
			current = this;
			try
			{
				EventDelegate.Execute(onFinished);
			}
			finally
			{
				current = previous;
			}
		}
		else
		{
			Sample(m_factor, false);
		}
	}

	/// <summary>Applies the tween at the factor (through the animation curve).</summary>
	public void Sample(float factor, bool isFinished)
	{
		float f = Mathf.Clamp01(factor);
		float v = animationCurve != null && animationCurve.length > 0 ? animationCurve.Evaluate(f) : f;
		OnUpdate(v, isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	/// <summary>Plays towards the end (forward) or the beginning: enables the tweener.</summary>
	public void Play(bool forward)
	{
		m_direction = forward ? 1f : -1f;
		enabled = true;
	}

	/// <summary>Goes back to where the current direction starts (0 forward, 1 reverse), with the delay to wait again.</summary>
	public void ResetToBeginning()
	{
		m_delayStarted = false;
		m_factor = m_direction < 0f ? 1f : 0f;
		Sample(m_factor, false);
	}

	public void AddOnFinished(EventDelegate.Callback del)
	{
		EventDelegate.Add(onFinished, del);
	}
}

/// <summary>Tweens the alpha of the widget or panel on its object (or below it).</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	[NonSerialized] UIRect m_rect;
	[NonSerialized] float m_value = 1f;

	UIRect Target
	{
		get
		{
			if (m_rect == null)
			{
				m_rect = GetComponent<UIRect>();
				if (m_rect == null)
				{
					m_rect = GetComponentInChildren<UIRect>();
				}
			}
			return m_rect;
		}
	}

	/// <summary>The alpha now: the widget's or panel's (the last value set when the object has neither).</summary>
	public float value
	{
		get
		{
			UIRect r = Target;
			return r != null ? r.alpha : m_value;
		}
		set
		{
			m_value = value;
			UIRect r = Target;
			if (r != null)
			{
				r.alpha = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.Lerp(from, to, factor);
	}
}

/// <summary>Tweens the colour of the widget on its object (or below it).</summary>
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	[NonSerialized] UIWidget m_widget;
	[NonSerialized] Color m_value = Color.white;

	UIWidget Target
	{
		get
		{
			if (m_widget == null)
			{
				m_widget = GetComponent<UIWidget>();
				if (m_widget == null)
				{
					m_widget = GetComponentInChildren<UIWidget>();
				}
			}
			return m_widget;
		}
	}

	public Color value
	{
		get
		{
			UIWidget w = Target;
			return w != null ? w.color : m_value;
		}
		set
		{
			m_value = value;
			UIWidget w = Target;
			if (w != null)
			{
				w.color = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Color.Lerp(from, to, factor);
	}
}

/// <summary>Tweens the local position (the world position when worldSpace).</summary>
public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public bool worldSpace;

	public Vector3 value
	{
		get { return worldSpace ? transform.position : transform.localPosition; }
		set
		{
			if (worldSpace)
			{
				transform.position = value;
			}
			else
			{
				transform.localPosition = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from * (1f - factor) + to * factor;
	}
}

/// <summary>Tweens the local rotation between two sets of Euler angles (degrees).</summary>
public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Quaternion value
	{
		get { return transform.localRotation; }
		set { transform.localRotation = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Quaternion.Euler(from * (1f - factor) + to * factor);
	}
}

/// <summary>Tweens the local scale.</summary>
public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from * (1f - factor) + to * factor;
	}
}

/// <summary>NGUI's helpers for making and removing UI objects.</summary>
public static class NGUITools
{

	/// <summary>A copy of the prefab under the parent: local position zero, rotation identity, scale one, the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		Attach(go, parent);
		return go;
	}

	static void Attach(GameObject go, GameObject parent)
	{
		if (go == null || parent == null)
		{
			return;
		}
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	/// <summary>Destroys the object at the end of the frame; a GameObject leaves its parent at once, so it is no
	/// longer among the parent's children.</summary>
	public static void Destroy(Object obj)
	{
		if (obj == null)
		{
			return;
		}
		GameObject go = obj as GameObject;
		if (go != null)
		{
			go.transform.parent = null;
		}
		Object.Destroy(obj);
	}
}

/// <summary>A callback kept in NGUI's event lists (onClick, onChange, onFinished). A callback on a MonoBehaviour is
/// also kept as its target and method name, so a copied object's list calls the copy.</summary>
[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	/// <summary>Removed from its list after it has run once.</summary>
	public bool oneShot;

	[NonSerialized] Callback mCachedCallback;

	public EventDelegate()
	{
	}

	public EventDelegate(Callback call)
	{
		Set(call);
	}

	void Set(Callback call)
	{
		mCachedCallback = call;
		mTarget = null;
		mMethodName = null;
		if (call != null && call.Target is MonoBehaviour && !call.Method.IsStatic)
		{
			mTarget = (MonoBehaviour)call.Target;
			mMethodName = call.Method.Name;
		}
	}

	Callback GetCallback()
	{
		if (mCachedCallback != null)
		{
			if (mTarget == null || ReferenceEquals(mCachedCallback.Target, mTarget))
			{
				return mCachedCallback;
			}
		}
		if (mTarget == null || string.IsNullOrEmpty(mMethodName))
		{
			return mCachedCallback;
		}
		for (Type t = mTarget.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (m != null && m.ReturnType == typeof(void))
			{
				mCachedCallback = (Callback)Delegate.CreateDelegate(typeof(Callback), mTarget, m);
				return mCachedCallback;
			}
		}
		return null;
	}

	/// <summary>Calls the callback; false when there is none to call.</summary>
	public bool Execute()
	{
		Callback call = GetCallback();
		if (call == null)
		{
			return false;
		}
		call();
		return true;
	}

	public override bool Equals(object obj)
	{
		if (obj == null)
		{
			return false;
		}
		Callback other = obj as Callback;
		if (other != null)
		{
			Callback mine = GetCallback();
			if (mine != null)
			{
				return mine.Equals(other);
			}
			return other.Target is MonoBehaviour && ReferenceEquals(other.Target, mTarget) && other.Method.Name == mMethodName;
		}
		EventDelegate ed = obj as EventDelegate;
		if (ed != null)
		{
			if (ReferenceEquals(ed, this))
			{
				return true;
			}
			if (mTarget != null || ed.mTarget != null)
			{
				return ReferenceEquals(ed.mTarget, mTarget) && ed.mMethodName == mMethodName;
			}
			return Equals(ed.mCachedCallback, mCachedCallback);
		}
		return false;
	}

	public override int GetHashCode()
	{
		return mMethodName != null ? mMethodName.GetHashCode() : 0;
	}

	public override string ToString()
	{
		if (mTarget != null)
		{
			return mTarget.GetType().Name + "." + mMethodName;
		}
		return mCachedCallback != null ? mCachedCallback.Method.Name : "[delegate]";
	}

	/// <summary>Runs every callback of the list in order (one-shot ones are removed after running).</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
		{
			return;
		}
		EventDelegate[] copy = list.ToArray();
		for (int i = 0; i < copy.Length; i++)
		{
			EventDelegate del = copy[i];
			if (del == null)
			{
				continue;
			}
			del.Execute();
			if (del.oneShot)
			{
				list.Remove(del);
			}
		}
	}

	/// <summary>Adds the callback unless the list has it already.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		return Add(list, callback, false);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null || callback == null)
		{
			return null;
		}
		foreach (EventDelegate existing in list)
		{
			if (existing != null && existing.Equals(callback))
			{
				return existing;
			}
		}
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		list.Add(del);
		return del;
	}

	/// <summary>Removes the callback; false when the list did not have it.</summary>
	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null || callback == null)
		{
			return false;
		}
		for (int i = 0; i < list.Count; i++)
		{
			EventDelegate del = list[i];
			if (del != null && del.Equals(callback))
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}
}

/// <summary>NGUI's localization table (global namespace): the dictionaries handed over per language, the selected
/// language, and the lookup of a key in it.</summary>
public static class Localization
{
	static readonly Dictionary<string, Dictionary<string, string>> s_languages = new Dictionary<string, Dictionary<string, string>>();
	static Dictionary<string, string> s_current;
	static string s_language;

	/// <summary>Runs when the language changes (UILocalize listens to refresh its label).</summary>
	public static event Action onLocalize;

	/// <summary>Keeps the dictionary for the language and selects that language.</summary>
	public static void Set(string languageName, Dictionary<string, string> dictionary)
	{
		if (languageName == null)
		{
			return;
		}
		Dictionary<string, string> dict = dictionary ?? new Dictionary<string, string>();
		s_languages[languageName] = dict;
		Select(languageName, dict);
	}

	static void Select(string languageName, Dictionary<string, string> dict)
	{
		s_language = languageName;
		s_current = dict;
		if (onLocalize != null)
		{
			onLocalize();
		}
	}

	/// <summary>The text of the key in the selected language, or the key itself when there is none.</summary>
	public static string Get(string key)
	{
		string value;
		if (key != null && s_current != null && s_current.TryGetValue(key, out value))
		{
			return value;
		}
		return key;
	}
}
