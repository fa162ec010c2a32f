using UnityEngine;

/// <summary>
/// Drag and drop of a deck card (PreBattleCart, CartLibraryPack) between the card grid and the
/// slots. The card itself decides where it ends: it hears OnMoved when the drag starts and
/// OnRelease after the drop (PreBattleCart's are private, so both go by SendMessage).
/// </summary>
public class UIDragDropCart : UIDragDropItem
{
	#region Logic

	protected override void OnDragDropStart()
	{
		base.OnDragDropStart();
		SendMessage("OnMoved");
	}

	/// <summary>
	/// The base puts the card into the slot it was dropped on, or back where it came from; the card
	/// then moves itself back to its grid if it is in no slot.
	/// </summary>
	protected override void OnDragDropRelease(GameObject surface)
	{
		base.OnDragDropRelease(surface);
		SendMessage("OnRelease");
	}

	#endregion

	#region Comunications

	/// <summary>
	/// After code moved the card to another parent (grid, slot, hidden by filters): the new parent
	/// becomes the one a failed drop returns to, and the widgets are told their parent changed.
	/// </summary>
	public void ChangeParent()
	{
		mTrans = transform;
		mParent = mTrans.parent;
		NGUITools.MarkParentAsChanged(gameObject);
	}

	#endregion
}
