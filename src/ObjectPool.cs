using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pool of prefab copies. Free copies wait inactive under the pool's transform; a spawned copy is a
/// root object until it is recycled. The pool lives in the scene and is made on first use.
/// </summary>
public class ObjectPool : MonoBehaviour
{
	#region Public Variables

	public static ObjectPool instance;

	#endregion

	#region Private variables

	/// <summary>
	/// Free copies by prefab.
	/// </summary>
	private Dictionary<GameObject, List<GameObject>> pooledObjects = new Dictionary<GameObject, List<GameObject>>();

	/// <summary>
	/// Prefab of each copy in use.
	/// </summary>
	private Dictionary<GameObject, GameObject> spawnedObjects = new Dictionary<GameObject, GameObject>();

	private static ObjectPool Instance
	{
		get
		{
			if (instance == null)
			{
				new GameObject("ObjectPool").AddComponent<ObjectPool>();
			}
			return instance;
		}
	}

	#endregion

	#region Logic

	private void Awake()
	{
		instance = this;
	}

	#endregion

	#region Comunications

	/// <summary>
	/// Makes initialPoolSize free copies of prefab; a prefab already pooled keeps its pool.
	/// </summary>
	public static void CreatePool(GameObject prefab, int initialPoolSize)
	{
		ObjectPool pool = Instance;
		if (pool.pooledObjects.ContainsKey(prefab))
		{
			return;
		}
		List<GameObject> list = new List<GameObject>();
		pool.pooledObjects.Add(prefab, list);
		for (int i = 0; i < initialPoolSize; i++)
		{
			GameObject obj = Instantiate(prefab);
			obj.transform.parent = pool.transform;
			obj.SetActive(false);
			list.Add(obj);
		}
	}

	/// <summary>
	/// Takes a free copy, or makes a new one when none is left, and activates it at position.
	/// </summary>
	public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		ObjectPool pool = Instance;
		List<GameObject> list;
		if (!pool.pooledObjects.TryGetValue(prefab, out list))
		{
			list = new List<GameObject>();
			pool.pooledObjects.Add(prefab, list);
		}
		GameObject obj;
		if (list.Count > 0)
		{
			obj = list[list.Count - 1];
			list.RemoveAt(list.Count - 1);
			Transform trans = obj.transform;
			trans.parent = null;
			trans.position = position;
			trans.rotation = rotation;
			obj.SetActive(true);
		}
		else
		{
			obj = Instantiate(prefab, position, rotation);
		}
		pool.spawnedObjects[obj] = prefab;
		return obj;
	}

	/// <summary>
	/// Puts a spawned copy back; anything the pool did not spawn is destroyed.
	/// </summary>
	public static void Recycle(GameObject obj)
	{
		ObjectPool pool = Instance;
		GameObject prefab;
		if (pool.spawnedObjects.TryGetValue(obj, out prefab))
		{
			pool.spawnedObjects.Remove(obj);
			pool.pooledObjects[prefab].Add(obj);
			// Parented first, so OnDisable (Box) already finds the pool as its parent.
			obj.transform.parent = pool.transform;
			obj.SetActive(false);
		}
		else
		{
			Destroy(obj);
		}
	}

	#endregion
}
