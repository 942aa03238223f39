using UnityEngine;
using System.Collections.Generic;

// A scroll area: dragging inside its boundary (its collider on screen; no collider: the whole screen) moves the
// content (the content transform, else its own). The scroll position is clamped to -size/2 .. size/2 (the lower
// y limit can be raised with SetSizeMinY); the content is moved from its start by the scroll position + offset.
public class MUI_Scroll : MonoBehaviour
{
	static List<MUI_Scroll> active = new List<MUI_Scroll>();

	public Transform content;
	public Vector2 size;
	Vector2 offset;
	Vector2 scroll;
	float minY;
	bool sizeSet;
	Transform moved;
	Vector3 contentStart;
	bool scrolling;

	void Awake()
	{
		if (!sizeSet)
			minY = -size.y / 2f;
		Apply();
	}

	void OnEnable()
	{
		if (!active.Contains(this))
			active.Add(this);
	}

	void OnDisable()
	{
		active.Remove(this);
		scrolling = false;
	}

	void Update()
	{
		scrolling = MUI_Input.drag && IsPointerInBoundary();
		if (!scrolling)
			return;
		float unitsPerPixel = GetUnitsPerPixel();
		scroll.x += MUI_Input.vDrag.x * unitsPerPixel;
		scroll.y += MUI_Input.vDrag.y * unitsPerPixel;
		Apply();
	}

	public void SetSize(Vector2 newSize)
	{
		size = newSize;
		sizeSet = true;
		minY = -size.y / 2f;
		Apply();
	}

	public void SetSizeMinY(float y)
	{
		minY = Mathf.Min(y, size.y / 2f);
		sizeSet = true;
		Apply();
	}

	public void SetOffset(Vector2 newOffset)
	{
		offset = newOffset;
		Apply();
	}

	public void ResetScroll()
	{
		scroll.x = 0f;
		scroll.y = minY;
		Apply();
	}

	public void ScrollToBottom()
	{
		scroll.y = size.y / 2f;
		Apply();
	}

	public static bool IsAnyScrollingInBoundary()
	{
		for (int i = 0; i < active.Count; i++)
		{
			if (active[i] != null && active[i].scrolling)
				return true;
		}
		return false;
	}

	void Apply()
	{
		scroll.x = Mathf.Clamp(scroll.x, -size.x / 2f, size.x / 2f);
		scroll.y = Mathf.Clamp(scroll.y, minY, size.y / 2f);
		Transform t = content != null ? content : transform;
		if (t != moved)
		{
			moved = t;
			contentStart = t.localPosition;
		}
		t.localPosition = contentStart + new Vector3(scroll.x + offset.x, scroll.y + offset.y, 0f);
	}

	bool IsPointerInBoundary()
	{
		Collider area = GetComponent<Collider>();
		Camera cam = Camera.main;
		if (area == null || cam == null)
			return true;
		Vector3 pointer = Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition;
		Bounds b = area.bounds;
		Vector3 a = cam.WorldToScreenPoint(b.min);
		Vector3 c = cam.WorldToScreenPoint(b.max);
		return pointer.x >= Mathf.Min(a.x, c.x) && pointer.x <= Mathf.Max(a.x, c.x)
			&& pointer.y >= Mathf.Min(a.y, c.y) && pointer.y <= Mathf.Max(a.y, c.y);
	}

	// Content units (its parent's local space) per screen pixel, so the content follows the finger.
	float GetUnitsPerPixel()
	{
		Camera cam = Camera.main;
		if (cam == null)
			return 0f;
		Transform t = content != null ? content : transform;
		Transform space = t.parent != null ? t.parent : t;
		Vector3 p0 = cam.WorldToScreenPoint(space.TransformPoint(Vector3.zero));
		Vector3 p1 = cam.WorldToScreenPoint(space.TransformPoint(Vector3.up));
		float pixels = (p1 - p0).magnitude;
		return pixels > 0.0001f ? 1f / pixels : 0f;
	}
}
