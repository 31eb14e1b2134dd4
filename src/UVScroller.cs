/*
 * Scrolls the shared material's main texture offset by speed per second while the object is
 * visible, and holds still while the game is paused if allowPause is set.
 */
using System;
using UnityEngine;

[Serializable]
[AddComponentMenu("Driftwood Labs/Animation/UV Scroll")]
public class UVScroller : MonoBehaviour
{
    public Vector2 speed;

    public bool allowPause;

    private Vector2 pos;

    private Material mat;

    private Renderer rend;

    public virtual void Start()
    {
        mat = gameObject.renderer.sharedMaterial;
        rend = gameObject.renderer;
    }

    public virtual void Update()
    {
        if (Game.paused && allowPause)
        {
            return;
        }

        if (!rend.isVisible)
        {
            return;
        }

        pos += speed * Engine.dt;
        // For steps under 1, these checks leave each component between 1 and 2: 0.98 plus 0.05
        // gives 1.03, then 0.03, then 1.03 again.
        if (pos.x > 1)
        {
            pos.x = pos.x - 1;
        }

        if (pos.x < 1)
        {
            pos.x = pos.x + 1;
        }

        if (pos.y > 1)
        {
            pos.y = pos.y - 1;
        }

        if (pos.y < 1)
        {
            pos.y = pos.y + 1;
        }

        mat.mainTextureOffset = pos;
    }

    public virtual void Main()
    {
    }
}
