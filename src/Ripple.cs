/*
 * Puts the render texture held by Render.script on this object's material. On each frame the
 * object is visible, it copies the post-processing material's texture offset and scale onto that
 * material so both show the same region of the texture, then raises the shared rendered flag.
 */
using System;
using UnityEngine;

[Serializable]
[AddComponentMenu("Driftwood Labs/Rendering/Ripple")]
public class Ripple : MonoBehaviour
{
    private Material mat;

    private Transform trans;

    private Renderer rend;

    /// <summary>
    /// Static, so one flag covers every Ripple, and any visible instance sets it.
    /// </summary>
    [NonSerialized]
    public static bool rendered;

    public virtual void Start()
    {
        mat = renderer.sharedMaterial;
        rend = gameObject.renderer;
        rend.enabled = true;
        mat.mainTexture = Render.script.RT;
        gameObject.layer = Layer.FX;
    }

    public virtual void Update()
    {
        if (rend.isVisible)
        {
            mat.mainTextureOffset = Render.script.postMat.mainTextureOffset;
            mat.mainTextureScale = Render.script.postMat.mainTextureScale;
            rendered = true;
        }
    }

    public virtual void Main()
    {
    }
}
