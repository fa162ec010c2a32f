// Stand-in for UnityEngine.Events.UnityEvent and UnityAction (Unity engine): the persistent calls and the listeners, run by Invoke.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[System.Serializable]
	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		// The calls a prefab sets: a method of its own component by name, so that a copy calls its copy's.
		List<PersistentCall> calls = new List<PersistentCall>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		internal void AddPersistent(Component target, string method) { calls.Add(new PersistentCall { target = target, method = method }); }
		public void Invoke()
		{
			foreach (PersistentCall c in calls.ToArray()) Lifecycle.CallByName(c.target, c.method, null);
			foreach (UnityAction a in listeners.ToArray()) a();
		}
	}

	[System.Serializable]
	class PersistentCall
	{
		public Component target;
		public string method;
	}
}
