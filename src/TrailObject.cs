/*
 * Builds a hidden object that draws either the source object's own mesh or a copy of it, using the
 * source's shared material. Copies get a per-vertex colour array. UpdateVerts refreshes vertices,
 * UVs and rotation from the source and leaves position to the caller, and UpdateColour writes
 * colour to every vertex.
 */
using System;
using UnityEngine;

[Serializable]
public class TrailObject
{
    public GameObject obj;

    public Transform trans;

    public Renderer rend;

    public Mesh mesh;

    public Vector3[] verts;

    public Color[] colours;

    public Color colour;

    public Transform sourceTrans;

    public Renderer sourceRend;

    public Mesh sourceMesh;

    public static TrailObject Create(GameObject obj, bool reference)
    {
        // A missing or destroyed object yields null.
        if (!obj)
        {
            return null;
        }

        var tmp = new TrailObject();
        tmp.obj = new GameObject();
        tmp.obj.name = obj.name + " trail";
        tmp.trans = tmp.obj.transform;
        tmp.colour = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        tmp.obj.AddComponent("MeshRenderer");
        tmp.obj.AddComponent("MeshFilter");
        tmp.sourceTrans = obj.transform;
        tmp.sourceRend = obj.renderer;
        // Reading MeshFilter.mesh gives the source its own mesh instance, which a reference trail
        // then shares.
        tmp.sourceMesh = ((MeshFilter)obj.GetComponent(typeof(MeshFilter))).mesh;
        if (reference)
        {
            ((MeshFilter)tmp.obj.GetComponent(typeof(MeshFilter))).mesh = tmp.sourceMesh;
        }
        else
        {
            ((MeshFilter)tmp.obj.GetComponent(typeof(MeshFilter))).mesh = (Mesh)UnityEngine.Object.Instantiate(tmp.sourceMesh);
        }

        tmp.rend = tmp.obj.renderer;
        tmp.mesh = ((MeshFilter)tmp.obj.GetComponent(typeof(MeshFilter))).mesh;
        tmp.rend.sharedMaterial = obj.renderer.sharedMaterial;
        // colours exists only for copies, so UpdateColour must not be called on a reference trail.
        if (!reference)
        {
            tmp.colours = new Color[tmp.mesh.vertices.Length];
            for (int i = 0; i < tmp.mesh.vertices.Length; i++)
            {
                tmp.colours[i] = tmp.colour;
            }

            tmp.mesh.colors = tmp.colours;
            tmp.UpdateVerts();
            tmp.UpdateColour();
        }

        tmp.rend.enabled = false;
        return tmp;
    }

    public virtual void UpdateVerts()
    {
        mesh.vertices = sourceMesh.vertices;
        mesh.uv = sourceMesh.uv;
        trans.rotation = sourceTrans.rotation;
    }

    public virtual void UpdateColour()
    {
        // colours was sized from the vertex count at creation and must still cover that count.
        for (int i = 0; i < mesh.vertices.Length; i++)
        {
            colours[i] = colour;
        }

        mesh.colors = colours;
    }
}
