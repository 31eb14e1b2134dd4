// Stand-in for the ex2D plug-in's sprite animation (exSpriteAnimation, exSpriteAnimState), written
// from the game's calls: named clips of frames at a frame rate whose time advances each frame, end
// and send their frame events.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>A clip asset. Host hook: the builders make clips with frames, a frame rate, a wrap mode and events (frame, method, argument or null).</summary>
public class exSpriteAnimClip : UnityEngine.Object
{
	public int frames;
	public float frameRate;
	public WrapMode wrapMode;
	public List<(int frame, string method, object value)> events = new List<(int, string, object)>();

	public exSpriteAnimClip(string name, int frames, float frameRate, WrapMode wrapMode)
	{
		this.name = name; this.frames = frames; this.frameRate = frameRate; this.wrapMode = wrapMode;
	}

	public float length { get { return frameRate > 0 ? frames / frameRate : 0; } }
}

public class exSpriteAnimState
{
	public string name;
	public float speed = 1;
	public WrapMode wrapMode;
	public float time;
	public exSpriteAnimClip clip;
	public float length { get { return clip.length; } }
}

public class exSpriteAnimation : MonoBehaviour, Host.IAdvancing
{
	public List<exSpriteAnimClip> animations = new List<exSpriteAnimClip>();
	public exSpriteAnimClip defaultAnimation;
	public bool playAutomatically;
	[NonSerialized] Dictionary<string, exSpriteAnimState> states;
	[NonSerialized] exSpriteAnimState current;

	Dictionary<string, exSpriteAnimState> States
	{
		get
		{
			if (states == null)
			{
				states = new Dictionary<string, exSpriteAnimState>();
				foreach (var c in animations.Concat(defaultAnimation == null ? new exSpriteAnimClip[0] : new[] { defaultAnimation }))
					states[c.name] = new exSpriteAnimState { name = c.name, clip = c, wrapMode = c.wrapMode };
			}
			return states;
		}
	}

	void Awake() { if (playAutomatically) PlayDefault(); }

	public exSpriteAnimState GetAnimation(string _name) { return _name != null && States.TryGetValue(_name, out var s) ? s : null; }

	/// <summary>The clip being played or held, or null once stopped or once a Once clip has ended.</summary>
	public exSpriteAnimState GetCurrentAnimation() { return current; }

	/// <summary>Plays the clip from its first frame; its frame-0 events are sent at once.</summary>
	public void Play(string _name)
	{
		current = GetAnimation(_name);
		if (current == null) return;
		current.time = 0;
		enabled = true;
		SendEvents(-1, 0);
	}

	public void PlayDefault() { if (defaultAnimation != null) Play(defaultAnimation.name); }
	public void Stop() { if (current != null) current.time = 0; current = null; }
	public void Pause() { enabled = false; }
	public void Resume() { enabled = true; }
	public bool IsPlaying(string _name = "") { return enabled && Named(_name); }
	public bool IsPaused(string _name = "") { return !enabled && Named(_name); }
	bool Named(string _name) { return current != null && (string.IsNullOrEmpty(_name) || current.name == _name); }

	/// <summary>Shows the sprite's own art again; there is no art to show here.</summary>
	public void SetDefaultSprite() { }

	public void SetFrame(string _name, int _index)
	{
		var s = GetAnimation(_name);
		if (s == null) return;
		current = s;
		s.time = s.clip.frameRate > 0 ? _index / s.clip.frameRate : 0;
	}

	public int GetCurFrameIndex()
	{
		if (current == null || current.clip.frames <= 0) return 0;
		return Math.Min(current.clip.frames - 1, Math.Max(0, (int)(current.time * current.clip.frameRate)));
	}

	void SendEvents(float from, float to)
	{
		foreach (var e in current.clip.events.ToArray())
		{
			float t = current.clip.frameRate > 0 ? e.frame / current.clip.frameRate : 0;
			if (t > from && t <= to) gameObject.SendMessage(e.method, e.value, SendMessageOptions.RequireReceiver);
		}
	}

	void Host.IAdvancing.Advance(float gameDelta, float realDelta)
	{
		if (!enabled || current == null) return;
		var s = current;
		float from = s.time, length = s.length;
		s.time += gameDelta * s.speed;
		SendEvents(from, Math.Min(s.time, length));
		if (current != s || s.time < length && s.time >= 0) return;
		if (s.wrapMode == WrapMode.Loop && length > 0)
		{
			s.time = (s.time % length + length) % length;
			SendEvents(-1, s.time);
		}
		else if (s.wrapMode == WrapMode.ClampForever) s.time = s.time < 0 ? 0 : length;
		else { s.time = 0; current = null; }
	}
}
