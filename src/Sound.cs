/*
 * Keeps a component's list of sound entries and plays them through the SoundManager.script
 * singleton. An entry is chosen by index or by clip name and placed at a given position or at the
 * component's own.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[AddComponentMenu("Driftwood Labs/Sound/Sound")]
public class Sound : MonoBehaviour
{
    public int numSounds;

    public List<SoundData> sd;

    public Sound()
    {
        numSounds = 1;
    }

    public virtual void PlaySound(int index, Vector3 pos)
    {
        SoundManager.script.PlaySound(sd[index], pos);
    }

    public virtual void PlaySound(int index, Vector3 pos, float volume, float pitch)
    {
        SoundManager.script.PlaySound(sd[index], pos, volume, pitch);
    }

    /// <summary>
    /// Plays the entry whose clip has this name.
    /// </summary>
    public virtual void PlaySound(string name, Vector3 pos)
    {
        SoundManager.script.PlaySound(sd.Find(s => s.clip.name == name), pos);
    }

    /// <summary>
    /// id is a slot in SoundManager's source pool, not an index into sd.
    /// </summary>
    public virtual bool IsPlaying(int id)
    {
        return SoundManager.script.IsPlaying(id);
    }

    public virtual void ApePlaySound(int index)
    {
        SoundManager.script.PlaySound(sd[index], transform.position);
    }

    public virtual void Main()
    {
    }
}
