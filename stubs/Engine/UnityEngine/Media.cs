// Stand-in for UnityEngine.AudioSource, Animation, AnimationState, ParticleSystem and Renderer (Unity engine): hold what the scripts set; nothing is heard or drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		float startedAt;
		bool playing;

		public AudioClip clip;
		public float volume = 1f;
		public bool loop;

		public bool isPlaying
		{
			get
			{
				if (playing && !loop && clip != null && clip.length > 0f && Time.time - startedAt >= clip.length) playing = false;
				return playing;
			}
		}
		public void Play() { playing = clip != null; startedAt = Time.time; }
		public void Stop() { playing = false; }
	}

	public sealed class AnimationState
	{
		internal float startedAt;
		internal bool playing;

		// Stand-in: every clip lasts one second.
		const float Length = 1f;

		public string name { get; internal set; }

		// Clips play once.
		internal bool Playing
		{
			get
			{
				if (playing && Elapsed >= Length) playing = false;
				return playing;
			}
		}
		float Elapsed { get { return Time.time - startedAt; } }

		public float normalizedTime { get { return Playing ? Elapsed / Length : 0f; } }

		internal void Start() { playing = true; startedAt = Time.time; }
	}

	public class Animation : Behaviour
	{
		[System.NonSerialized] Dictionary<string, AnimationState> states;

		public AnimationState this[string name]
		{
			get
			{
				if (states == null) states = new Dictionary<string, AnimationState>();
				if (!states.TryGetValue(name, out AnimationState s))
					states[name] = s = new AnimationState { name = name };
				return s;
			}
		}

		// Stand-in: the name of the clip last started by Play/CrossFade while it still plays (null if none).
		public string playingClipName
		{
			get
			{
				if (states != null) foreach (AnimationState s in states.Values) if (s.Playing) return s.name;
				return null;
			}
		}

		public bool IsPlaying(string name) { return states != null && states.TryGetValue(name, out AnimationState s) && s.Playing; }

		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			StopOthers(s);
			if (!s.Playing) s.Start();
			return true;
		}
		public void CrossFade(string animation) { CrossFade(animation, 0.3f); }
		public void CrossFade(string animation, float fadeLength)
		{
			AnimationState s = this[animation];
			StopOthers(s);
			if (!s.Playing) s.Start();
		}
		public void Stop()
		{
			if (states != null) foreach (AnimationState s in states.Values) s.playing = false;
		}
		void StopOthers(AnimationState keep)
		{
			foreach (AnimationState s in states.Values) if (s != keep) s.playing = false;
		}
	}

	// Nothing is drawn and nothing asks whether it plays, so Play and Stop hold nothing.
	public class ParticleSystem : Component
	{
		[System.Obsolete("startRotation property is deprecated.")] public float startRotation { get; set; }
		public void Play() { }
		public void Play(bool withChildren) { }
		public void Stop() { }
	}

	public class Renderer : Component
	{
		Material own;
		public Material material
		{
			get { if (own == null) own = new Material(); return own; }
			set { own = value; }
		}
	}
}
