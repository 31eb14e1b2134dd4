/*
 * Leaves fading copies of an object's mesh behind it as it moves. Start wraps the object in a
 * CacheClass, and Create builds amount TrailObjects with staggered starting alphas. Each Update,
 * Calculate hides every copy while the object is hidden or inactive. Otherwise it counts
 * consecutive moving frames and, in Static mode, fades each copy and re-places a faded one at the
 * object once the object has moved far enough. Snake mode only does the movement tracking here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public enum TrailType{Snake, Static}

[Serializable]
[AddComponentMenu("Driftwood Labs/Rendering/Trail")]
public class TrailClass : MonoBehaviour
{
    public TrailType type;

    public int amount;

    public float fadeSpeed;

    public float chaseSpeed;

    public float scaleSpeed;

    public float updateDistance;

    public bool stickyFrames;

    public Color colour;

    private CacheClass parent;

    private Material mat;

    private Vector3 lastUpdatePosition;

    private Vector3 vel;

    private Vector3 oldPos;

    /// <summary>
    /// Counts consecutive frames with more than 0.01 of movement in x or y; 1 means the first
    /// moving frame after standing still.
    /// </summary>
    private int moving;

    private List<TrailObject> list;

    public TrailClass()
    {
        type = TrailType.Snake;
        amount = 1;
        fadeSpeed = 1f;
        chaseSpeed = 1f;
        updateDistance = 1f;
        colour = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        list = new List<TrailObject>(8);
    }

    public virtual void Start()
    {
        parent = CacheClass.Create(gameObject);
        Create();
        moving = 0;
    }

    public virtual void Update()
    {
        Calculate();
    }

    public virtual void CanReset()
    {
        Game.canReset = true;
    }

    public virtual void Reset()
    {
        // Hides the copies after a one-second delay; DeferredHide loops amount times, which
        // matches the list's length after Create.
        Invoke("DeferredHide", 1f);
    }

    public virtual void DeferredHide()
    {
        for (int i = 0; i < amount; i++)
        {
            list[i].rend.enabled = false;
        }
    }

    public virtual void Calculate()
    {
        int a = list.Count;
        if (!parent.rend.enabled || !parent.obj.activeInHierarchy)
        {
            for (int i = 0; i < a; i++)
            {
                list[i].rend.enabled = false;
            }

            return;
        }

        vel = parent.trans.position - oldPos;
        oldPos = parent.trans.position;
        if (Mathf.Abs(vel.x) > 0.01f || Mathf.Abs(vel.y) > 0.01f)
        {
            moving++;
        }
        else
        {
            moving = 0;
        }

        if (type == TrailType.Static)
        {
            for (int i = 0; i < a; i++)
            {
                // Alpha drops by fadeSpeed per second; at the default speed, a copy starting at
                // 0.5 is gone after half a second.
                list[i].colour.a = list[i].colour.a - fadeSpeed * Engine.dt;
                if (list[i].colour.a < 0)
                {
                    list[i].rend.enabled = false;
                    if (moving != 0)
                    {
                        // Vector2.Distance drops z, so only x and y movement counts.
                        float d = Vector2.Distance(lastUpdatePosition, parent.trans.position);
                        // The first moving frame places a copy regardless of distance.
                        if (moving == 1)
                        {
                            d = updateDistance + 1;
                        }

                        if (d > updateDistance)
                        {
                            // Resetting lastUpdatePosition makes the distance 0 for later copies
                            // in this loop, so with a non-negative updateDistance at most one copy
                            // is placed per frame; the value 2 keeps the first-frame override from
                            // repeating.
                            moving = 2;
                            lastUpdatePosition = parent.trans.position;
                            list[i].colour.a = colour.a;
                            list[i].UpdateVerts();
                            list[i].trans.position = parent.trans.position + new Vector3(0, 0, 0.01f);
                            list[i].rend.enabled = true;
                        }
                    }
                }

                // Only copies have colours of their own; a reference trail shares the source's mesh.
                if (stickyFrames)
                {
                    list[i].UpdateColour();
                }
            }
        }
    }

    public virtual void Create()
    {
        mat = parent.rend.sharedMaterial;
        // Alphas rise in steps of colour.a / (amount + 1): amount 3 and alpha 0.5 give 0.125, 0.25
        // and 0.375, so the copies fade out one after another.
        float d = colour.a / (amount + 1);
        float d2 = d;
        for (int i = 0; i < amount; i++)
        {
            TrailObject t = null;
            if (stickyFrames)
            {
                t = TrailObject.Create(gameObject, false);
                t.colour = colour;
                t.colour.a = d2;
            }
            else
            {
                t = TrailObject.Create(gameObject, true);
                t.colour = colour;
                t.colour.a = d2;
            }

            d2 += d;
            list.Add(t);
            Engine.Tidy(t.obj);
        }
    }

    public virtual void Hide()
    {
    }

    public virtual void Show()
    {
    }

    public virtual void Main()
    {
    }
}
