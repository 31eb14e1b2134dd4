/*
 * Holds a clip plus the ranges SoundManager draws volume (v1 to v2) and pitch (p1 to p2) from; all
 * four default to 1.
 */
using System;
using UnityEngine;

[Serializable]
public class SoundData
{
    public AudioClip clip;

    public float v1;

    public float v2;

    public float p1;

    public float p2;

    public SoundData()
    {
        v1 = 1;
        v2 = 1;
        p1 = 1;
        p2 = 1;
    }
}
