// Stand-in for Unity's script lifecycle (Unity engine): Awake/OnEnable/Start/Update/OnDisable/OnDestroy, messages by name, scene reference filling.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Lifecycle
	{
		const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();
		static readonly Dictionary<(Type, string), MethodInfo[]> namedCache = new Dictionary<(Type, string), MethodInfo[]>();

		#region Reflection
		// The most-derived parameterless method of that name, any visibility (null if none).
		internal static MethodInfo Message(Type type, string name)
		{
			lock (messageCache)
			{
				if (messageCache.TryGetValue((type, name), out MethodInfo m)) return m;
				m = null;
				for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
					foreach (MethodInfo mi in t.GetMethods(AnyInstance))
						if (mi.Name == name && mi.GetParameters().Length == 0) { m = mi; break; }
				return messageCache[(type, name)] = m;
			}
		}

		// Methods of that name with 0 or 1 parameters, most-derived first.
		static MethodInfo[] Named(Type type, string name)
		{
			lock (namedCache)
			{
				if (namedCache.TryGetValue((type, name), out MethodInfo[] ms)) return ms;
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (MethodInfo mi in t.GetMethods(AnyInstance))
						if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition) list.Add(mi);
				return namedCache[(type, name)] = list.ToArray();
			}
		}

		static MethodInfo Pick(Type type, string name, object value)
		{
			MethodInfo[] ms = Named(type, name);
			if (value == null)
				foreach (MethodInfo m in ms)
					if (m.GetParameters().Length == 0) return m;
			if (value != null)
				foreach (MethodInfo m in ms)
				{
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(value)) return m;
				}
			return ms.Length > 0 ? ms[0] : null;
		}

		static object[] Args(MethodInfo m, object value)
		{
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 0) return null;
			Type pt = ps[0].ParameterType;
			if (value == null) return new[] { pt.IsValueType ? Activator.CreateInstance(pt) : null };
			if (!pt.IsInstanceOfType(value) && value is IConvertible && typeof(IConvertible).IsAssignableFrom(pt) && !pt.IsEnum)
				value = Convert.ChangeType(value, pt);
			return new[] { value };
		}

		// Calls a method and prints its exception like Unity's console; returns the result.
		internal static object Invoke(MethodInfo m, object target, object[] args)
		{
			try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
			catch (Exception ex) { Debug.LogException(ex); return null; }
		}

		internal static object CallMessage(Component c, string name)
		{
			MethodInfo m = Message(c.GetType(), name);
			return m == null ? null : Invoke(m, c, null);
		}

		internal static object CallByName(Component c, string name, object value)
		{
			MethodInfo m = Pick(c.GetType(), name, value);
			if (m == null) { Debug.LogError("Method '" + name + "' not found on " + c.GetType().Name); return null; }
			return Invoke(m, c, Args(m, value));
		}
		#endregion

		#region Messages
		internal static void Send(GameObject go, string name, object value, SendMessageOptions options)
		{
			int received = 0;
			if (go.Live)
				foreach (Component c in go.components.ToArray())
				{
					if (!(c is MonoBehaviour) || c.destroyed) continue;
					MethodInfo m = Pick(c.GetType(), name, value);
					if (m == null) continue;
					received++;
					Invoke(m, c, Args(m, value));
				}
			if (received == 0 && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		internal static void Broadcast(GameObject go, string name, object value, SendMessageOptions options)
		{
			List<GameObject> all = new List<GameObject>();
			Gather(go, all);
			int before = 0;
			foreach (GameObject g in all)
			{
				if (!g.Live) continue;
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour && !c.destroyed && Pick(c.GetType(), name, value) != null) before++;
				Send(g, name, value, SendMessageOptions.DontRequireReceiver);
			}
			if (before == 0 && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + name + " has no receiver!");
		}

		static void Gather(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform t in go.transform.children.ToArray()) Gather(t.gameObject, list);
		}
		#endregion

		#region Activation
		// Awake (with scene reference filling) once, then OnEnable when enabled.
		internal static void Wake(Component c)
		{
			if (c.destroyed) return;
			if (!c.awakened)
			{
				c.awakened = true;
				if (c is MonoBehaviour)
				{
					SceneReferences.Fill(c);
					CallMessage(c, "Awake");
				}
			}
			if (c is Behaviour b && b.enabled && !c.enableCalled && !c.destroyed && c.owner.Live)
			{
				c.enableCalled = true;
				if (c is MonoBehaviour) CallMessage(c, "OnEnable");
			}
		}

		static void Disable(Component c)
		{
			if (!c.enableCalled) return;
			c.enableCalled = false;
			if (c is MonoBehaviour) CallMessage(c, "OnDisable");
		}

		// The object became live (active in a scene) or stopped being live.
		internal static void LiveChanged(GameObject go, bool live)
		{
			if (live) Activate(go); else Deactivate(go);
		}

		static void Activate(GameObject go)
		{
			if (!go.Live) return;
			foreach (Component c in go.components.ToArray())
			{
				if (!go.Live) return;
				Wake(c);
			}
			foreach (Transform t in go.transform.children.ToArray())
				if (t.gameObject.activeSelf) Activate(t.gameObject);
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				Disable(c);
				Coroutines.StopAll(c);
			}
			foreach (Transform t in go.transform.children.ToArray())
				if (t.gameObject.activeSelf) Deactivate(t.gameObject);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.enabled) Wake(b); else Disable(b);
		}

		// A new hierarchy (clone or template) joins the scene and wakes if active.
		internal static void EnterScene(GameObject root)
		{
			MarkInScene(root);
			if (root.Live) Activate(root);
		}

		static void MarkInScene(GameObject go)
		{
			if (!go.inScene) EngineLoop.Register(go);
			foreach (Transform t in go.transform.children) MarkInScene(t.gameObject);
		}
		#endregion

		#region Destroy
		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				Transform parent = go.transform.parent;
				DestroyTree(go);
				if (parent != null) parent.children.Remove(go.transform);
			}
			else if (obj is Transform)
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
			else if (obj is Component c)
			{
				DestroyComponent(c);
				c.owner.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			if (go.destroyed) return;
			foreach (Component c in go.components.ToArray()) DestroyComponent(c);
			foreach (Transform t in go.transform.children.ToArray()) DestroyTree(t.gameObject);
			go.transform.destroyed = true;
			go.destroyed = true;
			EngineLoop.Unregister(go);
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			Disable(c);
			Coroutines.StopAll(c);
			if (c.awakened && c is MonoBehaviour) CallMessage(c, "OnDestroy");
			c.destroyed = true;
		}
		#endregion
	}

	// Fills the references a scene would hold: null serialized fields of engine object types get the child named after the field, or a blank child, carrying that type.
	static class SceneReferences
	{
		/// <summary>
		/// Fill calls nested through components made below stop at four levels, and deeper fields
		/// stay null.
		/// </summary>
		const int MaxDepth = 4;
		static readonly List<Type> chain = new List<Type>();

		/// <summary>
		/// Unity leaves an unassigned serialized reference null, but this stub fills each null
		/// field or null array element before Awake, so script code gets a reference where Unity
		/// would give null. An array element gets the field name plus its index, so element 2 of
		/// slots looks for a child named slots2.
		/// </summary>
		internal static void Fill(Component c)
		{
			if (chain.Count >= MaxDepth) return;
			chain.Add(c.GetType());
			try
			{
				for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (!Serialized.IsSerialized(f)) continue;
						Type ft = f.FieldType;
						if (typeof(Object).IsAssignableFrom(ft))
						{
							if (f.GetValue(c) == null)
								f.SetValue(c, Make(c, ft, f.Name));
						}
						else if (ft.IsArray && typeof(Object).IsAssignableFrom(ft.GetElementType()) && f.GetValue(c) is Array arr)
						{
							for (int i = 0; i < arr.Length; i++)
								if (arr.GetValue(i) == null) arr.SetValue(Make(c, ft.GetElementType(), f.Name + i), i);
						}
					}
			}
			finally { chain.RemoveAt(chain.Count - 1); }
		}

		/// <summary>
		/// An abstract type, Object, Component or a type already in the chain of nested Fill calls
		/// gives null. Other non-component types become a bare instance named after the field, and
		/// a component already on a child of that name is reused, or added to that child when
		/// missing.
		/// </summary>
		static Object Make(Component c, Type type, string name)
		{
			if (type.IsAbstract || type == typeof(Object) || type == typeof(Component) || chain.Contains(type)) return null;
			if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
			{
				Object asset = (Object)Activator.CreateInstance(type, true);
				asset.name = name;
				return asset;
			}
			Transform existing = c.transform.Find(name);
			if (existing != null)
			{
				if (type == typeof(GameObject)) return existing.gameObject;
				if (type == typeof(Transform)) return existing;
				return existing.GetComponent(type) ?? existing.gameObject.AddComponent(type);
			}
			GameObject child = new GameObject(name, false);
			child.transform.SetParentSilently(c.transform);
			Lifecycle.EnterScene(child);
			if (type == typeof(GameObject)) return child;
			if (type == typeof(Transform)) return child.transform;
			return child.AddComponent(type);
		}
	}
}
