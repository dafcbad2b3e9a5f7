// Stand-in for NGUI's scrolling and layout: UIScrollView, UICenterOnChild, UIGrid, UITable.
// Moving a scroll view shifts its transform one way and its panel's clip offset the other, as NGUI does.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	bool mPressed, mDragStarted;

	public UIPanel panel => GetComponent<UIPanel>();
	public bool isDragging => mPressed && mDragStarted;

	public void Press(bool pressed)
	{
		mPressed = pressed;
		if (!pressed) mDragStarted = false;
	}

	// Follows UICamera.currentTouch's delta on the axes where the content is larger than the panel.
	public void Drag()
	{
		mDragStarted = true;
		var touch = UICamera.currentTouch;
		if (touch == null || !Bounds(out var min, out var max)) return;
		var clip = panel.finalClipRegion;
		MoveRelative(new Vector3(max.x - min.x > clip.z ? touch.delta.x : 0, max.y - min.y > clip.w ? touch.delta.y : 0, 0));
	}

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		panel.clipOffset -= (Vector2)relative;
	}

	// The content's top-left corner back to the panel's top-left.
	public void ResetPosition() => SetDragAmount(0, 0, false);

	// x, y from 0 (left, top) to 1 (right, bottom) of the content; moves only the axes where the
	// content is larger than the panel.
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		if (!Bounds(out var min, out var max)) return;
		var clip = panel.finalClipRegion;
		float ox = Mathf.Lerp(min.x + clip.z / 2, max.x - clip.z / 2, x);
		float oy = Mathf.Lerp(max.y - clip.w / 2, min.y + clip.w / 2, y);
		MoveRelative(new Vector3(max.x - min.x > clip.z ? clip.x - ox : 0, max.y - min.y > clip.w ? clip.y - oy : 0, 0));
	}

	// The enabled widgets under the scroll view, in its local space.
	bool Bounds(out Vector2 min, out Vector2 max)
	{
		min = new Vector2(float.MaxValue, float.MaxValue);
		max = new Vector2(float.MinValue, float.MinValue);
		bool any = false;
		foreach (var w in GetComponentsInChildren<UIWidget>())
		{
			if (!w.enabled) continue;
			foreach (var corner in new[] { new Vector3(-w.width / 2f, -w.height / 2f, 0), new Vector3(w.width / 2f, w.height / 2f, 0) })
			{
				var p = transform.InverseTransformPoint(w.transform.TransformPoint(corner));
				min = new Vector2(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y));
				max = new Vector2(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y));
			}
			any = true;
		}
		return any;
	}
}

public class UICenterOnChild : MonoBehaviour
{
	// Moves the scroll view at once so that target sits at the centre of its panel.
	public void CenterOn(Transform target)
	{
		var sv = GetComponentInParent<UIScrollView>();
		if (!sv || !target) return;
		var clip = sv.panel.finalClipRegion;
		var p = sv.transform.InverseTransformPoint(target.position);
		sv.MoveRelative(new Vector3(clip.x - p.x, clip.y - p.y, 0));
	}
}

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f, cellHeight = 200f;

	protected void Start() => Reposition();

	// The active children in one line of cells from the grid's origin, rightwards or downwards.
	public void Reposition()
	{
		int i = 0;
		foreach (Transform t in transform)
		{
			if (!t.gameObject.activeSelf) continue;
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * i, 0, z) : new Vector3(0, -cellHeight * i, z);
			i++;
		}
	}
}

public class UITable : MonoBehaviour { }
