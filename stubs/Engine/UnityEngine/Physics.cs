// Stand-in for UnityEngine.Physics, RaycastHit and the Collider types (Unity engine): each collider is a sphere around its transform; rays hit them nearest first.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		// Stand-in: the collider is a sphere of this radius around transform.position.
		public float radius = 1f;
	}

	public class BoxCollider : Collider
	{
	}

	public struct RaycastHit
	{
		internal Collider hitCollider;
		public float distance { get; set; }
		public Transform transform { get { return hitCollider == null ? null : hitCollider.transform; } }
	}

	public static class Physics
	{
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
		{
			return RaycastAll(new Ray(origin, direction), maxDistance);
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 d = ray.direction;
			foreach (GameObject go in EngineLoop.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components)
				{
					if (!(c is Collider col) || col.destroyed) continue;
					Vector3 p = col.transform.position;
					float along = Vector3.Dot(p - ray.origin, d);
					float off = (p - (ray.origin + d * along)).sqrMagnitude;
					float r2 = col.radius * col.radius;
					if (off > r2) continue;
					float dist = along - (float)Math.Sqrt(r2 - off);
					if (dist < 0f) dist = along + (float)Math.Sqrt(r2 - off) < 0f ? -1f : 0f;
					if (dist < 0f || dist > maxDistance) continue;
					hits.Add(new RaycastHit { hitCollider = col, distance = dist });
				}
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

	}
}
