// Stand-in for NGUI's NGUITools: adding prefab children under UI objects, destroying them, the UI sound volume.
using UnityEngine;

public static class NGUITools
{
	static float mGlobalVolume = 1f;

	/// <summary>Volume of NGUI's UI sounds (0..1). Nothing is heard; the value is only held.</summary>
	public static float soundVolume
	{
		get { return mGlobalVolume; }
		set { mGlobalVolume = value; }
	}

	/// <summary>Instantiates the prefab as a child of parent, at the parent's origin with unit scale and the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			go.name = prefab.name;
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>Destroys the object; a game object leaves its parent at once so the parent's child count drops now.</summary>
	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	/// <summary>Tells widgets under the object that their parent changed. Nothing is drawn, so there is nothing to rebuild.</summary>
	public static void MarkParentAsChanged(GameObject go)
	{
	}

	/// <summary>The first component of type T on the object or one of its parents.</summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}
}
