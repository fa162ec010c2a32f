/*
 * Keeps a dictionary that Unity can serialize by storing it as two parallel lists, where each
 * value sits at the same index as its key. Lookups search the key list linearly, and Set appends a
 * new key or overwrites the value of an existing one.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


[Serializable]
public class SerializedDictionary<Key, Value>
{
	[SerializeField]
	private List<Key> keys = new List<Key>();
	
	[SerializeField]
	private List<Value> values = new List<Value>();
	
	public int Count
	{
		get { return keys.Count; }
	}
	
	public void Remove(Key key)
	{
		if (!keys.Contains(key)) return;
		int keyIndex = keys.IndexOf(key);
		keys.RemoveAt(keyIndex);
		values.RemoveAt(keyIndex);
	}
	
	public bool TryGetValue(Key key, out Value value)
	{
		// If the two lists ever differ in length, both are emptied and the lookup fails.
		if (keys.Count != values.Count)
		{
			keys.Clear();
			values.Clear();
			value = default(Value);
			return false;
		}
		
		if (!keys.Contains(key))
		{
			value = default(Value);
			return false;
		}
		
		int keyIndex = keys.IndexOf(key);
		value = values[keyIndex];
		return true;
	}
	
	public Value Get(Key key)
	{
		if (!keys.Contains(key))
			return default(Value);
		int keyIndex = keys.IndexOf(key);
		return values[keyIndex];
	}
	
	public void Set(Key key, Value value)
	{
		if (!keys.Contains(key))
		{
			keys.Add(key);
			values.Add(value);
			return;
		}
		int keyIndex = keys.IndexOf(key);
		values[keyIndex] = value;
	}
}

[Serializable]
public class GlyphDictionary : SerializedDictionary<int, TGlyph>  
{}

[Serializable]
public class KerningDictionary : SerializedDictionary<int, float>
{}
