/*
 * Singleton audio player: Awake publishes it in script, and Start builds a listener object, a pool
 * of AudioSources for effects and one music source. PlaySound claims the first disabled pool
 * source, and Update disables each source whose clip has ended, so a source's enabled flag is what
 * marks it busy. Music changes go through targets: PlayMusic sets target volume and pitch and may
 * queue a clip, and MusicTimer, repeating from two seconds after Start, steps the current values
 * toward the targets and swaps the clip once the old one has faded out.
 */
using System;
using UnityEngine;

[Serializable]
[AddComponentMenu("Driftwood Labs/Sound/Manager")]
public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Set to 8 by the constructor; Start sizes the pool from it and every loop over sound reads
    /// it, so it must not change after Start.
    /// </summary>
    private int poolSize;

    private SoundClass[] sound;

    [HideInInspector]
    public SoundClass music;

    private float soundVolumePrefs;

    private float musicVolumePrefs;

    private AudioListener listener;

    private GameObject listenerObj;

    private Transform listenerTrans;

    private bool fadeAndSwitchMusic;

    private AudioClip currentMusicClip;

    private AudioClip nextMusicClip;

    private float currentV;

    [HideInInspector]
    public float currentP;

    private float targetV;

    private float targetP;

    private float nextV;

    /// <summary>
    /// The amount volume and pitch move per MusicTimer tick; PlayMusic sets it to 1 / (ts * 30).
    /// </summary>
    private float tweenSpeed;

    private bool musicIsPlaying;

    private bool musicLoop;

    [NonSerialized]
    public static SoundManager script;

    public SoundManager()
    {
        poolSize = 8;
    }

    public virtual void Awake()
    {
        script = this;
    }

    public virtual void CanReset()
    {
        Game.canReset = true;
    }

    public virtual void Reset()
    {
        nextV = 0;
        currentV = 0;
        currentP = 0;
        targetV = 0;
        targetP = 0;
        musicIsPlaying = false;
        tweenSpeed = 1f;
        currentMusicClip = null;
        nextMusicClip = null;
        // With no clip queued and volume at 0, the next MusicTimer tick stops the music and clears
        // the current clip.
        fadeAndSwitchMusic = true;
    }

    public virtual void Start()
    {
        listenerObj = new GameObject();
        listenerObj.name = "Sound Manager";
        listenerTrans = listenerObj.transform;
        listener = (AudioListener)listenerObj.AddComponent(typeof(AudioListener));
        Engine.Tidy(listenerObj);
        sound = new SoundClass[poolSize];
        for (int i = 0; i < poolSize; i++)
        {
            sound[i] = new SoundClass();
            sound[i].obj = new GameObject();
            sound[i].obj.name = "Sound: " + i;
            sound[i].trans = sound[i].obj.transform;
            sound[i].audioSource = (AudioSource)sound[i].obj.AddComponent(typeof(AudioSource));
            // In Unity a lower priority number is more important, so effects (64) are dropped
            // before music (0) when voices run short.
            sound[i].audioSource.priority = 64;
            sound[i].audioSource.playOnAwake = false;
            sound[i].audioSource.loop = false;
            // Disabled marks a free slot, and GetFreeAudioSource looks only at this flag.
            sound[i].audioSource.enabled = false;
            sound[i].audioSource.playOnAwake = false;
            sound[i].audioSource.volume = 0;
            Engine.Tidy(sound[i].obj);
        }

        music = new SoundClass();
        music.obj = new GameObject();
        music.obj.name = "Music";
        music.trans = music.obj.transform;
        music.audioSource = (AudioSource)music.obj.AddComponent(typeof(AudioSource));
        music.audioSource.priority = 0;
        music.audioSource.playOnAwake = false;
        // Parented to the listener while it is still at the origin, so the music sits on the
        // listener and follows it.
        music.trans.parent = listenerTrans;
        music.trans.position = Vector3.zero;
        Engine.Tidy(music.obj);

        ReadVolumePrefs();
        CancelInvoke("MusicTimer");
        InvokeRepeating("MusicTimer", 2f, Engine.fps30);
    }

    public virtual void Update()
    {
        var dt = Engine.dt2;
        // Follows the render transform but at z 0, the plane PlaySound puts effects on, so
        // distance depends only on x and y.
        listenerTrans.position = Render.script.trans.position;
        int i;
        var v = listenerTrans.position;
        v.z = 0;
        listenerTrans.position = v;
        for (i = 0; i < poolSize; i++)
        {
            if (sound[i].audioSource.enabled)
            {
                if (sound[i].audioSource.isPlaying)
                {
                    // Volume is reapplied every frame so that a change of soundVolumePrefs reaches
                    // sounds already playing.
                    sound[i].audioSource.volume = sound[i].v * soundVolumePrefs;
                }
                else
                {
                    // A finished clip frees its slot for the next PlaySound.
                    sound[i].audioSource.enabled = false;
                }
            }
        }
    }

    public virtual void PlaySound(SoundData soundData, Vector3 pos)
    {
        int a;
        if ((a = GetFreeAudioSource()) == -1)
        {
            // When all slots are busy, the request is dropped rather than queued.
            return;
        }

        sound[a].audioSource.enabled = true;
        sound[a].trans.position = new Vector3(pos.x, pos.y, 0);
        sound[a].data = soundData;
        sound[a].audioSource.clip = soundData.clip;
        // Volume and pitch are drawn from the entry's ranges; v1 0.8, v2 1 and an effect
        // preference of 0.5 give a source volume between 0.4 and 0.5.
        sound[a].v = UnityEngine.Random.Range(soundData.v1, soundData.v2);
        sound[a].audioSource.volume = sound[a].v * soundVolumePrefs;
        sound[a].p = UnityEngine.Random.Range(soundData.p1, soundData.p2);
        sound[a].audioSource.pitch = sound[a].p;
        sound[a].audioSource.Play();
    }

    public virtual void PlaySound(SoundData soundData, Vector3 pos, float volume, float pitch)
    {
        int a;
        if ((a = GetFreeAudioSource()) == -1)
        {
            return;
        }

        sound[a].audioSource.enabled = true;
        sound[a].trans.position = new Vector3(pos.x, pos.y, 0);
        sound[a].data = soundData;
        sound[a].audioSource.clip = soundData.clip;
        sound[a].v = volume;
        sound[a].audioSource.volume = sound[a].v * soundVolumePrefs;
        sound[a].p = pitch;
        sound[a].audioSource.pitch = sound[a].p;
        sound[a].audioSource.Play();
    }

    public virtual void PlayMusic(AudioClip c, float tv, float tp, float ts, Vector3 pos, bool loop)
    {
        musicLoop = loop;
        targetV = tv;
        targetP = tp;
        if (ts < 0.01f)
        {
            ts = 0.01f;
        }

        // ts times 30 is the number of ticks a full change takes before the snap; ts 2 gives a
        // step of 1/60, so a fade from 0 to 1 reaches about 0.967 on the 58th tick and is snapped
        // to 1.
        tweenSpeed = 1f / (ts * 30f);
        // A null clip fades out and stops. The current clip only retargets volume and pitch, with
        // no fade, and cancels a pending switch. Any other clip stores its volume in nextV, fades
        // the current music to 0 and leaves MusicTimer to start it.
        if (c == null)
        {
            fadeAndSwitchMusic = true;
            nextMusicClip = null;
            targetV = 0;
        }
        else if (c == currentMusicClip)
        {
            fadeAndSwitchMusic = false;
        }
        else if (c != null)
        {
            fadeAndSwitchMusic = true;
            nextMusicClip = c;
            nextV = targetV;
            targetV = 0;
        }
    }

    public virtual void MusicTimer()
    {
        // The clip is swapped only once the fade has brought volume under 0.001, and pitch
        // restarts at 1.
        if (fadeAndSwitchMusic && currentV < 0.001f)
        {
            currentV = 0;
            currentP = 1;
            music.audioSource.Stop();
            musicIsPlaying = false;
            if (nextMusicClip != null)
            {
                currentMusicClip = nextMusicClip;
                nextMusicClip = null;
                targetV = nextV;
                music.audioSource.clip = currentMusicClip;
                music.audioSource.pitch = currentP;
                music.audioSource.loop = musicLoop;
                music.audioSource.Play();
                // currentV is 0 here, so the new clip starts silent and fades up toward nextV.
                music.audioSource.volume = currentV * musicVolumePrefs;
                fadeAndSwitchMusic = false;
            }
            else
            {
                currentMusicClip = null;
            }
        }

        if (currentMusicClip != null)
        {
            musicIsPlaying = true;
            music.audioSource.volume = currentV * musicVolumePrefs;
            music.audioSource.pitch = currentP;
        }
        else
        {
            musicIsPlaying = false;
            music.audioSource.Stop();
        }

        // Moves one step per tick, then snaps when within a step (at least 0.05), so a step that
        // would go past the target and come back settles on it.
        if (currentV < targetV)
        {
            currentV += tweenSpeed;
        }

        if (currentV > targetV)
        {
            currentV -= tweenSpeed;
        }

        if (currentP < targetP)
        {
            currentP += tweenSpeed;
        }

        if (currentP > targetP)
        {
            currentP -= tweenSpeed;
        }

        if (Mathf.Abs(currentV - targetV) < Mathf.Max(tweenSpeed, 0.05f))
        {
            currentV = targetV;
        }

        if (Mathf.Abs(currentP - targetP) < Mathf.Max(tweenSpeed, 0.05f))
        {
            currentP = targetP;
        }
    }

    public virtual int GetFreeAudioSource()
    {
        for (int i = 0; i < poolSize; i++)
        {
            if (!sound[i].audioSource.enabled)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Lowers the music volume to volume when that is below the current level, and marks the music
    /// to stop once MusicTimer sees it under 0.001. A negative volume stops the source at once and
    /// returns false; currentV 0.7 with volume 0.3 gives 0.3 and true.
    /// </summary>
    public virtual bool FadeAndStopMusic(float volume)
    {
        fadeAndSwitchMusic = true;
        nextMusicClip = null;
        if (volume < currentV)
        {
            currentV = volume;
        }

        if (currentV < 0)
        {
            currentV = 0;
            music.audioSource.Stop();
            return false;
        }

        return true;
    }

    public virtual void ReadVolumePrefs()
    {
        soundVolumePrefs = GameData.GetSFXVolume();
        musicVolumePrefs = GameData.GetMusicVolume();
    }

    public virtual void SetVolumePrefs(float s, float m)
    {
        soundVolumePrefs = s;
        musicVolumePrefs = m;
    }

    public virtual bool IsPlaying(int id)
    {
        // Negative ids return false, and an id must also be below the pool size.
        return id >= 0 ? sound[id].audioSource.enabled : false;
    }

    public virtual void Main()
    {
    }
}
