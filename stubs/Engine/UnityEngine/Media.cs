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
		// Stand-in: the clip last given to PlayOneShot.
		public AudioClip lastOneShot { get; private set; }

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
		public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { lastOneShot = clip; }
	}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public sealed class AnimationState
	{
		internal float startedAt, stoppedTime;
		internal bool playing;

		public string name { get; internal set; }
		// Stand-in: seconds the clip lasts (1 by default).
		public float length { get; set; } = 1f;
		public float speed { get; set; } = 1f;
		public WrapMode wrapMode { get; set; } = WrapMode.Once;
		public bool enabled { get { return Playing; } }

		internal bool Playing
		{
			get
			{
				if (playing && (wrapMode == WrapMode.Once || wrapMode == WrapMode.Default) && Elapsed >= length) { playing = false; stoppedTime = 0f; }
				return playing;
			}
		}
		float Elapsed { get { return (Time.time - startedAt) * speed; } }

		public float time
		{
			get { if (!Playing) return stoppedTime; float e = Elapsed; return wrapMode == WrapMode.ClampForever && e > length ? length : e; }
			set { startedAt = Time.time - value / (speed == 0f ? 1f : speed); stoppedTime = value; }
		}
		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		internal void Start() { playing = true; startedAt = Time.time; }
	}

	public class Animation : Behaviour
	{
		[System.NonSerialized] Dictionary<string, AnimationState> states;
		public WrapMode wrapMode = WrapMode.Once;

		public AnimationState this[string name]
		{
			get
			{
				if (states == null) states = new Dictionary<string, AnimationState>();
				if (!states.TryGetValue(name, out AnimationState s))
					states[name] = s = new AnimationState { name = name, wrapMode = wrapMode };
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

		public bool isPlaying { get { return playingClipName != null; } }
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
			if (states != null) foreach (AnimationState s in states.Values) { s.playing = false; s.stoppedTime = 0f; }
		}
		public void Stop(string name)
		{
			if (states != null && states.TryGetValue(name, out AnimationState s)) { s.playing = false; s.stoppedTime = 0f; }
		}
		void StopOthers(AnimationState keep)
		{
			foreach (AnimationState s in states.Values) if (s != keep) { s.playing = false; s.stoppedTime = 0f; }
		}
	}

	public class ParticleSystem : Component
	{
		bool playing;
		[System.Obsolete("startRotation property is deprecated.")] public float startRotation { get; set; }
		public bool isPlaying { get { return playing; } }
		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			playing = true;
			if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.playing = true;
		}
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren)
		{
			playing = false;
			if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.playing = false;
		}
	}

	public class Renderer : Component
	{
		Material own;
		public bool enabled = true;
		public Material material
		{
			get { if (own == null) own = new Material(); return own; }
			set { own = value; }
		}
	}
}
