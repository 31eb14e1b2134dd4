// Stand-in for UnityEngine's legacy Animation and AudioSource, written from the game's calls: named
// clips with a length and wrap mode whose time advances each frame, end, and send their events; audio
// clips that play for their length. No sound is made.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, ClampForever = 8 }

	/// <summary>A clip asset. Host hook: the builders make clips with a length, a wrap mode and events (time, method, argument or null).</summary>
	public sealed class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
		public List<(float time, string method, object value)> events = new List<(float, string, object)>();
		/// <summary>Host hook: the local position the clip puts its object at, by time (a position curve), or null.</summary>
		public Func<float, Vector3> position;
		public AnimationClip(string name, float length, WrapMode wrapMode) { this.name = name; this.length = length; this.wrapMode = wrapMode; }
	}

	public class TrackedReference
	{
		public static bool operator ==(TrackedReference x, TrackedReference y) { return ReferenceEquals(x, y); }
		public static bool operator !=(TrackedReference x, TrackedReference y) { return !ReferenceEquals(x, y); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
	}

	public sealed class AnimationState : TrackedReference
	{
		internal AnimationClip clip;
		/// <summary>Playing; public as a host hook, for the example to show.</summary>
		public bool enabled;
		public float time;
		public float speed = 1;
		public WrapMode wrapMode;
		public string name { get { return clip.name; } }
		public float length { get { return clip.length; } }
	}

	public sealed class Animation : Behaviour, IEnumerable, Host.IAdvancing
	{
		/// <summary>The default clip; the builders set it and add the others with AddClip.</summary>
		public AnimationClip clip { get; set; }
		public bool playAutomatically = true;
		public List<AnimationClip> clips = new List<AnimationClip>();
		[NonSerialized] List<AnimationState> states;

		List<AnimationState> States
		{
			get
			{
				if (states == null)
					states = clips.Concat(clip == null ? new AnimationClip[0] : new[] { clip }).Distinct()
						.Select(c => new AnimationState { clip = c, wrapMode = c.wrapMode }).ToList();
				return states;
			}
		}

		public void AddClip(AnimationClip c) { clips.Add(c); states = null; }

		public AnimationState this[string name] { get { return States.FirstOrDefault(s => s.name == name); } }
		public bool isPlaying { get { return States.Any(s => s.enabled); } }

		public bool Play() { return clip != null && Play(clip.name); }

		/// <summary>Stops the other clips; a clip that is already playing goes on from where it is.</summary>
		public bool Play(string animation)
		{
			var state = this[animation];
			if (state == null) return false;
			foreach (var s in States) if (s != state && s.enabled) { s.enabled = false; s.time = 0; }
			state.enabled = true;
			return true;
		}

		public void Stop() { foreach (var s in States) { s.enabled = false; s.time = 0; } }
		public void Rewind() { foreach (var s in States) s.time = 0; }
		public void Sample() { }

		internal override void Wake() { if (playAutomatically) Play(); }

		void Host.IAdvancing.Advance(float gameDelta, float realDelta)
		{
			if (!enabled) return;
			foreach (var s in States.Where(s => s.enabled).ToArray())
			{
				float from = s.time;
				s.time += gameDelta * s.speed;
				Send(s, from, s.time);
				if (s.time < s.length || s.length <= 0) continue;
				if (s.wrapMode == WrapMode.Loop) { s.time %= s.length; Send(s, -1, s.time); }
				else if (s.wrapMode == WrapMode.ClampForever) s.time = s.length;
				else { s.enabled = false; s.time = 0; }
			}
			foreach (var s in States.Where(s => s.enabled && s.clip.position != null)) transform.localPosition = s.clip.position(s.time);
		}

		void Send(AnimationState s, float from, float to)
		{
			foreach (var e in s.clip.events.ToArray())
				if (e.time > from && e.time <= Math.Min(to, s.length)) gameObject.SendMessage(e.method, e.value, SendMessageOptions.RequireReceiver);
		}

		public IEnumerator GetEnumerator() { return States.GetEnumerator(); }
	}

	/// <summary>A sound asset. Host hook: the builders make clips with a name and a length in seconds.</summary>
	public sealed class AudioClip : Object
	{
		public float length;
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1;
	}

	public sealed class AudioSource : Behaviour, Host.IAdvancing
	{
		/// <summary>Host hook: the clips started since the example last showed them.</summary>
		public static List<string> started = new List<string>();

		[NonSerialized] float time;
		[NonSerialized] bool playing;
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float pitch { get; set; } = 1;
		public bool playOnAwake { get; set; } = true;
		public int priority { get; set; } = 128;
		public float volume { get; set; } = 1;
		public bool isPlaying { get { return playing && enabled && gameObject.activeInHierarchy; } }

		public void Play()
		{
			if (clip == null) return;
			time = 0;
			playing = true;
			started.Add(clip.name + (loop ? " (loop)" : ""));
		}

		public void Stop() { playing = false; time = 0; }

		internal override void EnabledChanged() { if (!enabled) Stop(); }

		void Host.IAdvancing.Advance(float gameDelta, float realDelta)
		{
			if (!isPlaying) return;
			time += realDelta * Math.Abs(pitch);
			if (time < clip.length) return;
			if (loop && clip.length > 0) time %= clip.length;
			else Stop();
		}
	}
}
