// Stand-in for UnityEngine.Coroutine, YieldInstruction, WaitForSeconds and AsyncOperation (Unity engine): resumable script routines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>
	/// Only isDone is offered, and it is set by the stub's engine loop or Resources. Unity's
	/// AsyncOperation also has progress, priority, allowSceneActivation and a completed event.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
		public bool isDone { get { return done; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour Owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitFor;
		internal float resumeAt;
		internal int lastFrame;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator root)
		{
			Owner = owner;
			stack.Push(root);
		}

		internal void Stop()
		{
			done = true;
			Owner.routines?.Remove(this);
			EngineLoop.coroutines.Remove(this);
		}

		internal bool Ready
		{
			get
			{
				if (waitFor == null) return true;
				if (waitFor is WaitForSeconds) return Time.time >= resumeAt;
				if (waitFor is Coroutine c) return c.done;
				if (waitFor is AsyncOperation op) return op.isDone;
				return true;
			}
		}

		// Runs until the next yield (or the end).
		internal void Step()
		{
			lastFrame = EngineLoop.frameCount;
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); Stop(); return; }
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0) { Stop(); return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				waitFor = y;
				if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
				return;
			}
		}
	}

	static class Coroutines
	{
		public static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.Live)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine);
			(owner.routines ??= new List<Coroutine>()).Add(c);
			EngineLoop.coroutines.Add(c);
			c.Step();
			return c;
		}

		// One pass per frame: resume each routine whose wait is over (not those stepped this frame).
		public static void Resume()
		{
			foreach (Coroutine c in EngineLoop.coroutines.ToArray())
			{
				if (c.done || c.lastFrame == EngineLoop.frameCount) continue;
				if (c.Owner.destroyed || !c.Owner.gameObject.Live) { c.Stop(); continue; }
				if (c.Ready) c.Step();
			}
		}

		public static void StopAll(Component owner)
		{
			if (owner.routines == null) return;
			foreach (Coroutine c in owner.routines.ToArray()) c.Stop();
		}
	}
}
