// Stand-in for NGUI's UICamera: the UI event camera and what is under the pointer. Nothing is ray-cast: tests and the start set mRayHitObject (= hoveredObject).
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum ControlScheme
	{
		Mouse,
		Controller,
	}

	/// <summary>Every enabled UI camera; the first one handles the events.</summary>
	public static List<UICamera> list = new List<UICamera>();

	/// <summary>Input kind last used.</summary>
	public static ControlScheme currentScheme = ControlScheme.Mouse;

	/// <summary>The object the last UI ray hit, i.e. what is under the pointer (null: nothing). Set by tests and the start.</summary>
	public static GameObject mRayHitObject;

	/// <summary>The UI object under the pointer: the same as mRayHitObject here.</summary>
	public static GameObject hoveredObject
	{
		get { return mRayHitObject; }
		set { mRayHitObject = value; }
	}

	/// <summary>The camera of the first enabled UI camera, null without one.</summary>
	public static Camera mainCamera
	{
		get { return list.Count > 0 ? list[0].GetComponent<Camera>() : null; }
	}

	/// <summary>True when no widget is under the pointer: nothing hovered, or only a UI root.</summary>
	public static bool IsRoot()
	{
		return hoveredObject == null || hoveredObject.GetComponent<UIRoot>() != null;
	}

	/// <summary>Whether the object is the one under the pointer.</summary>
	public static bool IsHighlighted(GameObject go)
	{
		return go != null && hoveredObject == go;
	}

	protected virtual void OnEnable() { list.Add(this); }
	protected virtual void OnDisable() { list.Remove(this); }
}
