// Stand-in for UnityEngine.GameObject (Unity engine): name, tag, layer, components, activation, Find, messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true, inScene, keepOnLoad;
		readonly Transform ownTransform;

		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			ownTransform = new Transform();
			Attach(ownTransform);
			if (inScene) EngineLoop.Register(this);
		}

		/// <summary>
		/// Any string is accepted as a tag here. Unity throws when the tag is not defined in the
		/// project.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// There is no range check here. Unity accepts only layers 0 to 31 and logs an error
		/// otherwise.
		/// </summary>
		public int layer { get; set; }
		public Transform transform { get { return ownTransform; } }
		public bool CompareTag(string tag) { return this.tag == tag; }

		#region Activation
		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy
		{
			get { return activeSelfFlag && (ownTransform.parent == null || ownTransform.parent.gameObject.activeInHierarchy); }
		}
		internal bool Live { get { return inScene && !destroyed && activeInHierarchy; } }

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			bool was = Live;
			activeSelfFlag = value;
			if (was != Live) Lifecycle.LiveChanged(this, !was);
		}
		#endregion

		#region Components
		internal void Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in rc.types)
					if (req != null && GetComponent(req) == null && !req.IsAbstract) AddComponent(req);
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (Live) Lifecycle.Wake(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.components)
				if (!c.destroyed && c is T t) list.Add(t);
			foreach (Transform child in go.ownTransform.children)
				Collect(child.gameObject, includeInactive, list);
		}

		#endregion

		#region Messages
		public void SendMessage(string methodName) { Lifecycle.Send(this, methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Lifecycle.Send(this, methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Lifecycle.Send(this, methodName, value, options); }

		public void BroadcastMessage(string methodName, SendMessageOptions options) { Lifecycle.Broadcast(this, methodName, null, options); }
		#endregion

		#region Find
		// Active scene objects by name; "a/b" walks children.
		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject go in EngineLoop.SceneObjects())
			{
				if (go.name != parts[0] || !go.activeInHierarchy) continue;
				if (parts.Length == 1) return go;
				Transform t = go.transform.Find(name.TrimStart('/').Substring(parts[0].Length + 1));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}

		#endregion
	}
}
