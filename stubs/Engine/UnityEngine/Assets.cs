// Stand-in for UnityEngine.Resources and the asset types AudioClip, Texture, Texture2D, Material (Unity engine): placeholder files under the Resources folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		// Stand-in: seconds a source plays it for; 0 = until stopped.
		public float length { get; set; }
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public class Texture2D : Texture
	{
		/// <summary>
		/// Only the size is stored. Unlike Unity, no pixel data is allocated, so the texture has no
		/// contents to read or write.
		/// </summary>
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		internal Texture2D() { }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Material() { }
		public Material(Material source)
		{
			name = source.name; mainTexture = source.mainTexture; renderQueue = source.renderQueue;
			foreach (var kv in source.colors) colors[kv.Key] = kv.Value;
		}
		public Texture mainTexture { get; set; }
		public int renderQueue { get; set; } = 2000;
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
		public Color GetColor(string propertyName) { return colors.TryGetValue(propertyName, out Color c) ? c : Color.white; }
	}

	public static class Resources
	{
		static string root;
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		// GAME_RESOURCES, else the first "Resources" folder without .cs files walking up from the working and the program folder.
		internal static string Root
		{
			get
			{
				if (root != null) return root;
				string env = Environment.GetEnvironmentVariable("GAME_RESOURCES");
				if (!string.IsNullOrEmpty(env)) return root = env;
				foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
					for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
					{
						string candidate = Path.Combine(d.FullName, "Resources");
						if (Directory.Exists(candidate) && !Directory.EnumerateFiles(candidate, "*.cs", SearchOption.AllDirectories).Any())
							return root = candidate;
					}
				return root = "";
			}
		}

		public static Object Load(string path)
		{
			if (loaded.TryGetValue(path, out Object cached) && cached != null) return cached;
			string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
			string file = Path.GetFileName(path);
			if (Root.Length == 0 || !Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir, file + ".*"))
			{
				Object asset = LoadFile(f, file);
				if (asset != null) return loaded[path] = asset;
			}
			return null;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o = Load(path);
			if (o is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
			return systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		/// <summary>
		/// Nothing is freed, and the operation returned is already done. Unity unloads unreferenced
		/// assets asynchronously. The loaded-asset cache here also keeps every asset it has
		/// returned.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true }; }

		static Object LoadFile(string file, string name)
		{
			Object asset;
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".prefab": return Prefab(File.ReadAllLines(file), name);
				// Audio files are not decoded, so a loaded clip's length stays 0. In Unity, length
				// is the clip's duration.
				case ".wav": case ".ogg": case ".mp3": asset = new AudioClip(); break;
				case ".mat": asset = new Material(); break;
				// Image files are not read, so a loaded texture keeps width and height 0. Unity
				// reports the image's real size.
				case ".png": case ".jpg": asset = new Texture2D(); break;
				default: return null;
			}
			asset.name = name;
			return asset;
		}

		// First line: the root's components ("-" for none); then "Child/Path: Type1 Type2". A line may
		// also place its object ("at=x,y,z", local) and link its click ("click=RootType.Method": the
		// object's UIButton onClick, or the UnityEvent field of its script, calls that method of the
		// root's component).
		static GameObject Prefab(string[] lines, string name)
		{
			GameObject rootObject = new GameObject(name, false);
			List<(GameObject button, string call)> clicks = new List<(GameObject, string)>();
			bool first = true;
			foreach (string raw in lines)
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				GameObject target = rootObject;
				string list = line;
				if (!first)
				{
					int colon = line.IndexOf(':');
					string childPath = colon < 0 ? line : line.Substring(0, colon).Trim();
					list = colon < 0 ? "" : line.Substring(colon + 1);
					foreach (string part in childPath.Split('/'))
					{
						Transform child = target.transform.Find(part);
						if (child == null)
						{
							child = new GameObject(part, false).transform;
							child.SetParentSilently(target.transform);
						}
						target = child.gameObject;
					}
				}
				first = false;
				foreach (string typeName in list.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
				{
					if (typeName == "-" || typeName == "Transform") continue;
					if (typeName.StartsWith("at="))
					{
						float[] v = typeName.Substring(3).Split(',').Select(n => float.Parse(n, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
						target.transform.localPosition = new Vector3(v[0], v[1], v[2]);
						continue;
					}
					if (typeName.StartsWith("click=")) { clicks.Add((target, typeName.Substring(6))); continue; }
					Type t = ComponentType(typeName);
					if (t == null) Debug.LogError("Prefab '" + name + "': unknown component type " + typeName);
					else if (target.GetComponents(t).All(c => c.GetType() != t)) target.AddComponent(t);
				}
			}
			foreach (var (button, call) in clicks)
			{
				string[] parts = call.Split('.');
				MonoBehaviour owner = rootObject.GetComponent(ComponentType(parts[0])) as MonoBehaviour;
				UIButton ui = button.GetComponent<UIButton>();
				if (ui != null) { ui.onClick.Add(new EventDelegate(owner, parts[1])); continue; }
				foreach (Component c in button.components)
					foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
						if (f.FieldType == typeof(Events.UnityEvent))
						{
							if (f.GetValue(c) == null) f.SetValue(c, new Events.UnityEvent());
							((Events.UnityEvent)f.GetValue(c)).AddPersistent(owner, parts[1]);
						}
			}
			return rootObject;
		}

		internal static Type ComponentType(string name)
		{
			lock (types)
			{
				if (types.TryGetValue(name, out Type t)) return t;
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] all;
					try { all = a.GetTypes(); } catch (ReflectionTypeLoadException ex) { all = ex.Types.Where(x => x != null).ToArray(); }
					foreach (Type x in all)
						if (x.Name == name && typeof(Component).IsAssignableFrom(x) && !x.IsAbstract) { t = x; break; }
					if (t != null) break;
				}
				if (t != null) types[name] = t;
				return t;
			}
		}
	}
}
