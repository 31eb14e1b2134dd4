/*
 * Draws a copy of the object's mesh with a shadow shader below the object on each frame the
 * object's renderer is visible. In Auto mode the parameterless Calculate eases the shadow's
 * height, alpha and scale toward targets every frame. Whenever a countdown of autoUpdateDelay runs
 * out, it also linecasts down against platforms to renew those targets and pushes scale and alpha
 * to the shader's _data vector. The two-argument Calculate takes the ground height and zone from
 * the caller instead. Create, run from Awake, fills the cached references that Update relies on.
 */
using System;
using UnityEngine;

public enum ShadowType{Auto, Manual}

[Serializable]
[AddComponentMenu("Driftwood Labs/Rendering/Shadow")]
public class ShadowClass : MonoBehaviour
{
    public ShadowType type;

    public bool allowRotation;

    public float shadowStart;

    public float shadowLength;

    public Vector3 offset;

    public float defaultAlpha;

    public float autoUpdateDelay;

    private GameObject parentObj;

    private Transform parentTrans;

    private Renderer parentRend;

    private Mesh parentMesh;

    private MeshFilter parentMF;

    private Vector3 renderPos;

    private Quaternion renderRot;

    private Material mat;

    private float shadowHitPos;

    private float targetAlpha;

    private float alpha;

    private float timer;

    private float scale;

    private float targetScale;

    private Vector3 pos;

    [NonSerialized]
    public static Shader shadowShader;

    [NonSerialized]
    public static int updateCount;

    public ShadowClass()
    {
        type = ShadowType.Auto;
        allowRotation = true;
        shadowStart = 0.5f;
        shadowLength = 3;
        defaultAlpha = 0.6f;
        autoUpdateDelay = 0.04f;
    }

    public virtual void Awake()
    {
        Create();
    }

    public virtual void Update()
    {
        if (parentRend.isVisible)
        {
            DrawShadow();
            if (type == ShadowType.Auto)
            {
                Calculate();
            }
        }
    }

    public virtual void DrawShadow()
    {
        // Graphics.DrawMesh only queues the mesh for the current frame, so the shadow is missing
        // on any frame this is not called; it is drawn on the parent's layer and only for
        // Render.script.mainCam.
        Graphics.DrawMesh(parentMF.mesh, renderPos, renderRot, mat, parentObj.layer, Render.script.mainCam);
    }

    public virtual void Create()
    {
        // An enum field can hold any integer after deserialization, and anything other than the
        // two named values falls back to Auto.
        if (type != ShadowType.Auto && type != ShadowType.Manual)
        {
            type = ShadowType.Auto;
        }

        if (!shadowShader)
        {
            shadowShader = Shader.Find("2D Shadow");
        }

        parentObj = gameObject;
        parentTrans = transform;
        parentRend = gameObject.renderer;
        parentMesh = ((MeshFilter)gameObject.GetComponent(typeof(MeshFilter))).mesh;
        parentMF = (MeshFilter)gameObject.GetComponent(typeof(MeshFilter));
        renderRot = Quaternion.identity;
        // A copy of the parent's material, so swapping its shader and setting _data leave the
        // parent's own material untouched.
        mat = (Material)Instantiate(parentObj.renderer.sharedMaterial);
        mat.shader = shadowShader;
        pos.z = Depth.SHADOW;

        // A random start between 0 and 0.5 seconds staggers the first linecast of shadows created
        // on the same frame.
        timer = UnityEngine.Random.Range(0, 0.5f);
    }

    public virtual void CanReset()
    {
        Game.canReset = true;
    }

    public virtual void Reset()
    {
        // Unity also calls Reset in the editor, where Awake has not filled parentTrans, so nothing
        // happens outside play mode.
        if (!Application.isPlaying)
        {
            return;
        }

        shadowHitPos = parentTrans.position.y;
        pos.y = shadowHitPos;
        alpha = 0;
        targetAlpha = 0;
        scale = 0;
        targetScale = 0;
        renderRot = Quaternion.identity;
    }

    /// <summary>
    /// Places the shadow at a height supplied by the caller instead of a linecast. A lower yPos is
    /// taken at once, while a higher one is approached through the Lerp. Alpha aims at defaultAlpha
    /// whatever the distance, and _data is written on every countdown expiry.
    /// </summary>
    public virtual void Calculate(float yPos, Zone z)
    {
        shadowHitPos = yPos;
        targetAlpha = defaultAlpha;
        if (yPos < pos.y)
        {
            pos.y = yPos;
        }

        pos.x = parentTrans.position.x;
        // Eases toward the target by 20 times the frame step; with a step of 0.02 the factor is
        // 0.4, closing 40% of the remaining gap each frame.
        pos.y = Mathf.Lerp(pos.y, shadowHitPos, 20 * Engine.dt);
        alpha = Mathf.Lerp(alpha, targetAlpha, 10 * Engine.dt);
        scale = Mathf.Lerp(scale, targetScale, 10 * Engine.dt);
        if (allowRotation)
        {
            renderRot = parentTrans.rotation;
        }

        timer -= 1 * Engine.dt;
        if (timer < 0)
        {
            if (z)
            {
                targetScale = z.shadowAngle;
            }

            timer = autoUpdateDelay;
            mat.SetVector("_data", new Vector4(scale, alpha, 0, 0));
        }

        renderPos = pos + offset;
    }

    public virtual void Calculate()
    {
        pos.x = parentTrans.position.x;
        RaycastHit rh;
        var start = parentTrans.position + new Vector3(0, shadowStart, 0);
        var end = parentTrans.position + new Vector3(0, shadowStart - shadowLength, 0);
        pos.y = Mathf.Lerp(pos.y, shadowHitPos, 20 * Engine.dt);
        alpha = Mathf.Lerp(alpha, targetAlpha, 10 * Engine.dt);
        scale = Mathf.Lerp(scale, targetScale, 10 * Engine.dt);
        if (allowRotation)
        {
            renderRot = parentTrans.rotation;
        }

        timer -= 1 * Engine.dt;
        Zone z;
        if (timer < 0)
        {
            if (Physics.Linecast(start, end, out rh, Mask.ALLPLATFORMS))
            {
                shadowHitPos = rh.point.y + 0.05f;
                // Alpha falls linearly with the drop: a start of 10.5 and a hit at 9.05 give (1 -
                // 1.45 / 3) * 0.6, about 0.31, and a hit at the far end of the segment gives 0.
                targetAlpha = (1 - Mathf.Abs(start.y - shadowHitPos) / shadowLength) * defaultAlpha;
                pos.y = Mathf.Lerp(pos.y, shadowHitPos, 10 * Engine.dt);
                z = Engine.script.GetColliderZone(rh.collider);
                if (z)
                {
                    targetScale = z.shadowAngle;
                }
            }
            else
            {
                // With no ground in range the shadow vanishes at once, since alpha is zeroed
                // rather than eased.
                targetAlpha = 0;
                targetScale = 0;
                alpha = 0;
                // These two checks snap the shadow to the cast's start point when the object has
                // dropped below it or has risen more than shadowLength plus 0.1 above it.
                if (start.y < pos.y)
                {
                    shadowHitPos = start.y;
                    pos.y = start.y;
                }

                if (start.y > pos.y + shadowLength + 0.1f)
                {
                    shadowHitPos = start.y;
                    pos.y = start.y;
                }
            }

            timer = autoUpdateDelay;
            // Material data is written only when Engine.count is odd, so an expiry on an even
            // count leaves the shader's previous values until a later expiry.
            if (Engine.count % 2 != 0)
            {
                mat.SetVector("_data", new Vector4(scale, alpha, 0, 0));
            }
        }

        renderPos = pos + offset;
    }

    public virtual void Main()
    {
    }
}
