// Stand-in for NGUI's layout and movement helpers (UIGrid, UIScrollView, UICenterOnChild, SpringPosition, UIDragDropItem, UIDragDropContainer): positions change at once, nothing animates.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>Lays its children out in cells, ordered by name.</summary>
public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	/// <summary>Cells per line; 0 puts every child on one line.</summary>
	public int maxPerLine = 0;
	/// <summary>Leave inactive children out of the layout.</summary>
	public bool hideInactive = false;
	/// <summary>Move children with a SpringPosition instead of placing them directly.</summary>
	public bool animateSmoothly = false;
	/// <summary>Set to lay the children out again at the next Update.</summary>
	public bool repositionNow = false;

	protected virtual void Start()
	{
		Reposition();
	}

	protected virtual void Update()
	{
		if (repositionNow) Reposition();
	}

	/// <summary>The children taking part in the layout, sorted by name (the hierarchy order is left as it is).</summary>
	public List<Transform> GetChildList()
	{
		List<Transform> children = new List<Transform>();
		Transform t = transform;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (!hideInactive || child.gameObject.activeSelf) children.Add(child);
		}
		return children.OrderBy(c => c.name, System.StringComparer.Ordinal).ToList();
	}

	/// <summary>Places the children cell by cell: along x for Horizontal (y for Vertical), a new line every maxPerLine.</summary>
	public virtual void Reposition()
	{
		repositionNow = false;
		int x = 0, y = 0;
		foreach (Transform child in GetChildList())
		{
			float z = child.localPosition.z;
			Vector3 pos = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, z)
				: new Vector3(cellWidth * y, -cellHeight * x, z);

			if (animateSmoothly) SpringPosition.Begin(child.gameObject, pos, 15f);
			else child.localPosition = pos;

			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}

/// <summary>A scrolled area: its transform moves, carrying the content; the panel's centre stays where the view started.</summary>
public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
	}

	public Movement movement = Movement.Horizontal;
	public float scrollWheelFactor = 0.25f;

	UICenterOnChild mCenterOnChild;
	Vector3 mStartPosition;
	bool mStartKnown = false;

	/// <summary>The UICenterOnChild under this view (null without one).</summary>
	public UICenterOnChild centerOnChild
	{
		get
		{
			if (mCenterOnChild == null) mCenterOnChild = GetComponentInChildren<UICenterOnChild>();
			return mCenterOnChild;
		}
		set { mCenterOnChild = value; }
	}

	/// <summary>Local position the view started at (the panel's centre).</summary>
	public Vector3 startPosition
	{
		get
		{
			if (!mStartKnown)
			{
				mStartPosition = transform.localPosition;
				mStartKnown = true;
			}
			return mStartPosition;
		}
	}

	protected virtual void Awake()
	{
		_ = startPosition;
	}

	/// <summary>A mouse-wheel turn: moves the content by delta * scrollWheelFactor along the movement axis.</summary>
	public void Scroll(float delta)
	{
		if (!enabled || !gameObject.activeInHierarchy || scrollWheelFactor == 0f) return;
		float amount = delta * scrollWheelFactor;
		MoveRelative(movement == Movement.Vertical ? new Vector3(0f, amount, 0f) : new Vector3(amount, 0f, 0f));
	}

	/// <summary>Moves the content by a local offset, keeping only the axes the movement allows.</summary>
	public void MoveRelative(Vector3 relative)
	{
		_ = startPosition;
		if (movement == Movement.Horizontal) relative.y = 0f;
		else if (movement == Movement.Vertical) relative.x = 0f;
		relative.z = 0f;
		transform.localPosition = transform.localPosition + relative;
	}

	/// <summary>Moves the content back to where it started.</summary>
	public void ResetPosition()
	{
		transform.localPosition = startPosition;
	}
}

/// <summary>Centres its scroll view on a child.</summary>
public class UICenterOnChild : MonoBehaviour
{
	GameObject mCenteredObject;

	/// <summary>The object last centred on (null until CenterOn).</summary>
	public GameObject centeredObject { get { return mCenteredObject; } }

	/// <summary>Moves the scroll view above so the target sits at the panel's centre.</summary>
	public void CenterOn(Transform target)
	{
		if (target == null) return;
		mCenteredObject = target.gameObject;
		UIScrollView view = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (view == null) return;
		Transform vt = view.transform;
		Vector3 centre = vt.position + (view.startPosition - vt.localPosition);
		view.MoveRelative(centre - target.position);
	}
}

/// <summary>Brings its object to target (local, or world when worldSpace) at the next Update, then disables itself.</summary>
public class SpringPosition : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public bool worldSpace = false;
	public OnFinished onFinished;

	protected virtual void Update()
	{
		if (worldSpace) transform.position = target;
		else transform.localPosition = target;
		enabled = false;
		if (onFinished != null) onFinished();
	}

	public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = go.GetComponent<SpringPosition>();
		if (sp == null) sp = go.AddComponent<SpringPosition>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}

/// <summary>
/// An item the player drags. The drag arrives as the UICamera messages OnDragStart, OnDrag(Vector2 delta) and
/// OnDragEnd (nothing ray-casts here: a test or the start sends them); on release the item goes under the
/// UIDragDropContainer below UICamera.hoveredObject, or back to its parent.
/// </summary>
public class UIDragDropItem : MonoBehaviour
{
	protected Transform mTrans;
	protected Transform mParent;
	protected bool mDragging = false;

	protected virtual void OnDragStart()
	{
		if (!enabled) return;
		mDragging = true;
		OnDragDropStart();
	}

	protected virtual void OnDrag(Vector2 delta)
	{
		if (mDragging && enabled) OnDragDropMove(delta);
	}

	protected virtual void OnDragEnd()
	{
		if (!mDragging) return;
		mDragging = false;
		OnDragDropRelease(UICamera.hoveredObject);
	}

	/// <summary>The drag began: remembers the parent to return to.</summary>
	protected virtual void OnDragDropStart()
	{
		mTrans = transform;
		mParent = mTrans.parent;
	}

	/// <summary>The pointer moved by delta: the item follows.</summary>
	protected virtual void OnDragDropMove(Vector2 delta)
	{
		transform.localPosition = transform.localPosition + new Vector3(delta.x, delta.y, 0f);
	}

	/// <summary>Dropped on surface (may be null): reparents to the container found there, else back to the old parent, and asks a grid parent to re-lay.</summary>
	protected virtual void OnDragDropRelease(GameObject surface)
	{
		Transform t = transform;
		UIDragDropContainer container = surface != null ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;
		t.parent = container != null ? container.transform : mParent;
		Vector3 pos = t.localPosition;
		pos.z = 0f;
		t.localPosition = pos;
		NGUITools.MarkParentAsChanged(gameObject);
		UIGrid grid = t.parent != null ? t.parent.GetComponent<UIGrid>() : null;
		if (grid != null) grid.repositionNow = true;
	}
}

/// <summary>Marks an object that dragged items may be dropped into.</summary>
public class UIDragDropContainer : MonoBehaviour
{
}
