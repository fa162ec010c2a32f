// Stand-in for UnityEngine.Transform (Unity engine): parent/children, positions (world = parent world + local), rotation, scale, euler angles held as set.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentT;
		Vector3 localPos, localEuler, scale = Vector3.one;
		Quaternion localRot = Quaternion.identity;

		internal Transform() { }

		#region Hierarchy
		public Transform parent { get { return parentT; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 world = position;
			Quaternion worldRot = rotation;
			bool was = owner.Live;
			SetParentSilently(p);
			if (worldPositionStays) { position = world; rotation = worldRot; }
			if (was != owner.Live) Lifecycle.LiveChanged(owner, !was);
		}

		internal void SetParentSilently(Transform p)
		{
			parentT?.children.Remove(this);
			parentT = p;
			p?.children.Add(this);
		}

		// Child by name; "a/b" walks down.
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform found = null;
				foreach (Transform c in t.children)
					if (c.name == part) { found = c; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}
		public Transform FindChild(string path) { return Find(path); }

		internal void CopyLocal(Transform src)
		{
			localPos = src.localPos; localRot = src.localRot; localEuler = src.localEuler; scale = src.scale;
		}
		#endregion

		#region Position, rotation, scale
		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Vector3 position
		{
			// The world position is the parent's world position plus localPos, with no parent
			// rotation or scale applied. Unity transforms localPosition by both.
			get { return parentT == null ? localPos : parentT.position + localPos; }
			set { localPos = parentT == null ? value : value - parentT.position; }
		}

		public Quaternion localRotation
		{
			get { return localRot; }
			set { localRot = value; localEuler = value.eulerAngles; }
		}
		public Quaternion rotation
		{
			get { return parentT == null ? localRot : parentT.rotation * localRot; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public Vector3 localEulerAngles
		{
			get { return localEuler; }
			set { localEuler = value; localRot = Quaternion.Euler(value); }
		}
		public Vector3 eulerAngles
		{
			// At the root the angles come back as they were set, so -90 stays -90, whereas Unity
			// derives them from the rotation and gives 270.
			get { return parentT == null ? localEuler : rotation.eulerAngles; }
			set { if (parentT == null) localEulerAngles = value; else rotation = Quaternion.Euler(value); }
		}
		public Vector3 localScale { get { return scale; } set { scale = value; } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		#endregion

		#region Movement
		// In the object's own space.
		public void Translate(Vector3 translation) { position += rotation * translation; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }

		public void Rotate(Vector3 eulers) { localRotation = localRot * Quaternion.Euler(eulers); }
		public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 dir = worldPosition - position;
			if (dir != Vector3.zero) rotation = Quaternion.LookRotation(dir);
		}
		#endregion
	}
}
