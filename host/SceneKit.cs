// Small helpers the scene builders use to make objects, add components and set what a scene holds.
using System;
using System.Reflection;
using UnityEngine;

public static class SceneKit
{
	const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	// A new scene object under parent (null = root), active or not. Build inactive, add components,
	// set references, then SetActive(true): the engine fills only the references still null.
	public static GameObject Make(string name, Transform parent, bool active)
	{
		GameObject go = new GameObject(name);
		if (!active) go.SetActive(false);
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	public static T Add<T>(GameObject go) where T : Component
	{
		return go.AddComponent<T>();
	}

	// A label with that text.
	public static UILabel Label(string name, Transform parent, string text = "")
	{
		UILabel label = Add<UILabel>(Make(name, parent, true));
		label.text = text;
		return label;
	}

	public static UILabel Label(string name, GameObject parent, string text = "") { return Label(name, parent.transform, text); }

	public static UISprite Sprite(string name, Transform parent, string spriteName = null)
	{
		UISprite sprite = Add<UISprite>(Make(name, parent, true));
		sprite.spriteName = spriteName;
		return sprite;
	}

	public static UISprite Sprite(string name, GameObject parent, string spriteName = null) { return Sprite(name, parent.transform, spriteName); }

	// An NGUI button whose click runs the handler.
	public static UIButton Button(string name, Transform parent, EventDelegate.Callback onClick = null)
	{
		GameObject go = Make(name, parent, true);
		Add<UISprite>(go);
		Add<BoxCollider>(go);
		UIButton button = Add<UIButton>(go);
		if (onClick != null) EventDelegate.Add(button.onClick, onClick);
		return button;
	}

	public static UIButton Button(string name, GameObject parent, EventDelegate.Callback onClick = null) { return Button(name, parent.transform, onClick); }

	// The window's own close (or OK) button.
	public static UIButton CloseButton(NGUIAnimWindow window, string name = "ButtonClose") { return Button(name, window.transform, window.WindowClose); }

	// Sets a field of any visibility (a [SerializeField] private one too), as the scene file would.
	public static void Set(object target, string field, object value)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, AnyInstance | BindingFlags.DeclaredOnly);
			if (f == null) continue;
			f.SetValue(target, value);
			return;
		}
		throw new MissingFieldException(target.GetType().Name, field);
	}

	// Reads a field of any visibility.
	public static object Get(object target, string field)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, AnyInstance | BindingFlags.DeclaredOnly);
			if (f != null) return f.GetValue(target);
		}
		throw new MissingFieldException(target.GetType().Name, field);
	}
}
