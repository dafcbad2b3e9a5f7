// Stand-in for NGUI's widgets and tools (UIRect, UIWidget, UILabel, UITexture, UISprite, UIPanel,
// UIRoot, UIInput, UIPopupList, UIProgressBar, NGUITools, UICamera, BetterList): nothing is drawn,
// the widgets keep the state the scripts read and write.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[SerializeField] protected Transform anchorTarget;
	[SerializeField] protected int anchorLeft, anchorBottom, anchorRight, anchorTop;

	public abstract float alpha { get; set; }

	// Every side follows go's rectangle with these pixel offsets (kept up to date each frame).
	public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
	{
		anchorTarget = go ? go.transform : null;
		anchorLeft = left; anchorBottom = bottom; anchorRight = right; anchorTop = top;
		Update();
	}

	protected void Update()
	{
		if (!anchorTarget) return;
		transform.position = anchorTarget.position;
		transform.localPosition += new Vector3((anchorLeft + anchorRight) / 2f, (anchorBottom + anchorTop) / 2f, 0);
		var self = this as UIWidget;
		var target = anchorTarget.GetComponent<UIWidget>();
		if (self && target)
		{
			self.width = target.width + anchorRight - anchorLeft;
			self.height = target.height + anchorTop - anchorBottom;
		}
	}
}

public class UIWidget : UIRect
{
	public enum AspectRatioSource { Free }

	public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
	public float aspectRatio = 1f;
	public Color color = Color.white;
	[SerializeField] protected int mWidth = 100, mHeight = 100;

	public int width { get => mWidth; set => mWidth = value; }
	public int height { get => mHeight; set => mHeight = value; }
	public Vector2 localSize => new Vector2(mWidth, mHeight);
	public override float alpha { get => color.a; set => color.a = value; }
}

public class UILabel : UIWidget
{
	public const int LineHeight = 20;
	[SerializeField] protected string mText = "";

	// The label grows to LineHeight per text line.
	public string text
	{
		get => mText;
		set { mText = value ?? ""; mHeight = LineHeight * mText.Split('\n').Length; }
	}
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
	[SerializeField] protected float mFillAmount = 1f;

	public float fillAmount { get => mFillAmount; set => mFillAmount = Mathf.Clamp01(value); }

	// The widget takes the texture's size.
	public void MakePixelPerfect()
	{
		if (!mainTexture) return;
		mWidth = mainTexture.width;
		mHeight = mainTexture.height;
	}
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UIPanel : UIRect
{
	[SerializeField] protected float mAlpha = 1f;
	public Vector2 clipOffset;

	public override float alpha { get => mAlpha; set => mAlpha = Mathf.Clamp01(value); }
	// No clip region is set: the region is the screen, centred on the panel, moved by clipOffset.
	public float width => Screen.width;
	public float height => Screen.height;
	public Vector4 finalClipRegion => new Vector4(clipOffset.x, clipOffset.y, width, height);
}

public class UIRoot : MonoBehaviour { }

public class UIInput : MonoBehaviour
{
	public string value = "";
}

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public string value;

	protected void Start()
	{
		if (string.IsNullOrEmpty(value) && items.Count > 0) value = items[0];
	}
}

public class UIProgressBar : MonoBehaviour
{
	[SerializeField] protected float mValue = 1f;

	public float value { get => mValue; set => mValue = Mathf.Clamp01(value); }
}

public static class NGUITools
{
	// A copy of prefab under parent, on its layer, at the parent's origin with unit scale.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		var go = parent ? UnityEngine.Object.Instantiate(prefab, parent.transform) : UnityEngine.Object.Instantiate(prefab);
		if (!parent) return go;
		var t = go.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}
}

public class UICamera : MonoBehaviour
{
	// The touch being handled; the host sets it before it sends OnPress/OnDrag/OnClick.
	public class MouseOrTouch
	{
		public Vector2 delta;
	}

	public static BetterList<UICamera> list = new BetterList<UICamera>();
	public static MouseOrTouch currentTouch;

	public bool useMouse = true, useTouch = true, useKeyboard = true, useController = true;

	// NGUI passes taps on unless every live UI camera has both touch and mouse input off.
	public static bool TapsAllowed
	{
		get
		{
			bool any = false;
			for (int i = 0; i < list.size; i++)
			{
				var c = list.buffer[i];
				if (!c) continue;
				if (c.useTouch || c.useMouse) return true;
				any = true;
			}
			return !any;
		}
	}

	protected void OnEnable() => list.Add(this);
	protected void OnDisable() => list.Remove(this);
}

public class BetterList<T>
{
	public T[] buffer = new T[8];
	public int size;

	public void Add(T item)
	{
		if (size == buffer.Length) Array.Resize(ref buffer, size * 2);
		buffer[size++] = item;
	}

	public bool Remove(T item)
	{
		int i = Array.IndexOf(buffer, item, 0, size);
		if (i < 0) return false;
		Array.Copy(buffer, i + 1, buffer, i, --size - i);
		buffer[size] = default;
		return true;
	}
}
