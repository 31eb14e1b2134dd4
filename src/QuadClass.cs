/*
 * Serializable grouping of a quad's object, mesh, texture, transform, material, colours and two
 * floats, with no behaviour of its own.
 */
using System;
using UnityEngine;

[Serializable]
public class QuadClass
{
    public GameObject obj;

    public Mesh m;

    public Texture tex;

    public Transform trans;

    public float tw;

    public float th;

    public Material mat;

    public Color[] cols;

}
