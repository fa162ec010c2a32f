// Stand-in for NGUI's layout and movement helpers (UIGrid, UIScrollView, UICenterOnChild, SpringPosition, UIDragDropItem, UIDragDropContainer): positions change at once, nothing animates.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>Lays its children out in one row of cells, ordered by name.</summary>
public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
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

	/// <summary>Places the children, sorted by name (the hierarchy order is left as it is), cell by cell along x.</summary>
	public virtual void Reposition()
	{
		repositionNow = false;
		int x = 0;
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++) children.Add(transform.GetChild(i));
		foreach (Transform child in children.OrderBy(c => c.name, System.StringComparer.Ordinal))
			child.localPosition = new Vector3(cellWidth * x++, 0f, child.localPosition.z);
	}
}

/// <summary>A scrolled area: its transform moves, carrying the content; the panel's centre stays where the view started.</summary>
public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
	}

	public Movement movement = Movement.Horizontal;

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

	/// <summary>A mouse-wheel turn: moves the content by delta * 0.25 (NGUI's scrollWheelFactor) along the movement axis.</summary>
	public void Scroll(float delta)
	{
		if (!enabled || !gameObject.activeInHierarchy) return;
		float amount = delta * 0.25f;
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

/// <summary>Brings its object to the local position target at the next Update, then disables itself.</summary>
public class SpringPosition : MonoBehaviour
{
	public Vector3 target = Vector3.zero;

	protected virtual void Update()
	{
		transform.localPosition = target;
		enabled = false;
	}
}

/// <summary>
/// An item the player drags. The drag arrives as the UICamera messages OnDragStart and OnDragEnd (nothing
/// ray-casts here: a test or the start sends them); on release the item goes under the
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
