// Stand-in for UnityEngine.Object (Unity engine): Unity's null for destroyed objects, Instantiate, Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string assetName = "";

		/// <summary>
		/// Reading or setting the name of a destroyed object still works in this stub, whereas
		/// Unity throws.
		/// </summary>
		public virtual string name { get { return assetName; } set { assetName = value; } }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object other) { return other is Object o ? this == o : (other == null && destroyed); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		#region Instantiate
		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null, null); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, position, rotation, null); }
		#endregion

		#region Destroy
		public static void Destroy(Object obj) { if (obj) EngineLoop.QueueDestroy(obj); }
		public static void DestroyImmediate(Object obj) { if (obj) Lifecycle.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}
		#endregion

		#region Find
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in FindAll(type)) return o;
			return null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in FindAll(typeof(T))) list.Add((T)o);
			return list.ToArray();
		}

		static IEnumerable<Object> FindAll(Type type)
		{
			foreach (GameObject go in EngineLoop.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) { yield return go; continue; }
				foreach (Component c in go.components.ToArray())
					if (type.IsInstanceOfType(c) && !c.destroyed && (!(c is Behaviour b) || b.enabled)) yield return c;
			}
		}
		#endregion
	}

	// Copies a GameObject hierarchy (Instantiate).
	static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		public static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject go) return CloneTree(go, position, rotation, parent);
			if (original is Component c)
			{
				GameObject copy = CloneTree(c.gameObject, position, rotation, parent, out Dictionary<Object, Object> map);
				return map[c];
			}
			// assets: a plain copy
			Object asset = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, asset, new Dictionary<Object, Object>());
			asset.name = original.name + "(Clone)";
			return asset;
		}

		static GameObject CloneTree(GameObject original, Vector3? position, Quaternion? rotation, Transform parent)
		{
			return CloneTree(original, position, rotation, parent, out _);
		}

		static GameObject CloneTree(GameObject original, Vector3? position, Quaternion? rotation, Transform parent, out Dictionary<Object, Object> map)
		{
			map = new Dictionary<Object, Object>();
			List<(Component src, Component dst)> pairs = new List<(Component, Component)>();
			GameObject root = CopyObject(original, map, pairs);
			root.name = original.name + "(Clone)";
			foreach (var p in pairs) CopyFields(p.src, p.dst, map);
			Transform t = root.transform;
			if (parent != null) t.SetParentSilently(parent);
			if (position.HasValue) t.position = position.Value;
			if (rotation.HasValue) t.rotation = rotation.Value;
			Lifecycle.EnterScene(root);
			return root;
		}

		static GameObject CopyObject(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			GameObject dst = new GameObject(src.name, false);
			dst.tag = src.tag;
			dst.layer = src.layer;
			dst.activeSelfFlag = src.activeSelf;
			map[src] = dst;
			map[src.transform] = dst.transform;
			dst.transform.CopyLocal(src.transform);
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				dst.Attach(copy);
				map[c] = copy;
				pairs.Add((c, copy));
			}
			foreach (Transform child in src.transform.children)
			{
				GameObject cc = CopyObject(child.gameObject, map, pairs);
				cc.transform.SetParentSilently(dst.transform);
				cc.transform.CopyLocal(child);
			}
			return dst;
		}

		// Unity copies serialized fields; the engine's own stand-ins copy all their state.
		static FieldInfo[] Fields(Type type)
		{
			lock (fieldCache)
			{
				if (fieldCache.TryGetValue(type, out FieldInfo[] cached)) return cached;
				List<FieldInfo> list = new List<FieldInfo>();
				for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				{
					bool engineType = t.Assembly == typeof(Object).Assembly;
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
						if (engineType || Serialized.IsSerialized(f)) list.Add(f);
					}
				}
				return fieldCache[type] = list.ToArray();
			}
		}

		public static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(src.GetType()))
				f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
		}

		// Arrays, lists and [Serializable] class values are copied (as Unity's serialization does); references into the copied hierarchy are remapped.
		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (v == null || depth > 7) return v;
			if (v is Array arr)
			{
				Array copy = (Array)arr.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(copy.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in list) copy.Add(CopyValue(e, map, depth + 1));
				return copy;
			}
			Type t = v.GetType();
#pragma warning disable SYSLIB0050
			if (t.IsClass && (t.Attributes & TypeAttributes.Serializable) != 0 && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t))
#pragma warning restore SYSLIB0050
			{
				object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
					? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				foreach (FieldInfo f in Fields(t)) f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
				return copy;
			}
			// Values of any other type, such as a class without [Serializable], come back as the
			// same reference, so clone and original share one instance. Unity leaves such fields
			// out of its copy, so its clone keeps its own initial value.
			return v;
		}
	}

	// Which fields Unity would serialize (public or [SerializeField], not [NonSerialized]).
	static class Serialized
	{
		public static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
			Type t = f.FieldType;
			if (typeof(Delegate).IsAssignableFrom(t)) return false;
			if (t.IsGenericType && t.GetGenericTypeDefinition() != typeof(List<>)) return false;
			return true;
		}
	}
}
