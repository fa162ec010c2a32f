// Stand-in for NGUI's EventDelegate: a callback kept in the onClick / onChange / onFinished lists of widgets and tweens.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	Callback mCallback;
	// A prefab's call: a method of its own component by name, so that a copy calls its copy's.
	MonoBehaviour mTarget;
	string mMethodName;

	/// <summary>Removed from its list after the first run.</summary>
	public bool oneShot = false;

	public EventDelegate() { }
	public EventDelegate(Callback call) { mCallback = call; }
	public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }

	public bool isValid { get { return mCallback != null; } }

	public bool Execute()
	{
		if (mTarget != null) Lifecycle.CallByName(mTarget, mMethodName, null);
		else if (mCallback == null) return false;
		else mCallback();
		return true;
	}

	/// <summary>Runs every delegate of the list, in order; one-shot delegates are removed after they ran.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray())
		{
			if (del == null) continue;
			del.Execute();
			if (del.oneShot) list.Remove(del);
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		foreach (EventDelegate del in list)
			if (del != null && del.mCallback == callback) return del;
		EventDelegate added = new EventDelegate(callback);
		added.oneShot = oneShot;
		list.Add(added);
		return added;
	}

	/// <summary>Replaces the whole list with this one callback.</summary>
	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		list.Clear();
		return Add(list, callback);
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		return list.RemoveAll(del => del != null && del.mCallback == callback) > 0;
	}
}
