/*
 * Blends the colours of the zones registered on one object into a single r, g, b value around a
 * neutral 0.5 grey. Add and Remove register and retire zones. Calculate is called repeatedly: it
 * rebuilds the colour from scratch, fades non-point zones in and out over time, weights point
 * zones by distance, then drops retired entries. Reset(LightClass) can carry another instance's
 * colour over until zones arrive.
 */
using UnityEngine;

public enum LightClassType{Point, Ambient}
public enum LightQuality{High}

[System.Serializable]
public class LightClass {

    public LightQuality quality;

    public float r,g,b,a;
    public System.Collections.Generic.List<LightData> list;

    public Transform trans;
    
    public bool waitForLight;
    
    public virtual void Reset() {

		r = 0.5f;
		g = 0.5f;
		b = 0.5f;
		a = 0.5f;
		list.Clear();
		waitForLight = false; }

    /// <summary>
    /// Only a source that has registered zones passes its colour on. waitForLight then makes
    /// Calculate hold that colour until this instance gets zones of its own.
    /// </summary>
    public virtual void Reset(LightClass l) {

		if (l == null) {

			r = 0.5f;
			g = 0.5f;
			b = 0.5f;
			a = 0.5f;
			list.Clear();
			waitForLight = false;
		}
		else if (l.list.Count > 0) {

			r = l.r;
			g = l.g;
			b = l.b;
			a = l.a;
			list.Clear();
			waitForLight = true;
		}
		else {

			r = 0.5f;
			g = 0.5f;
			b = 0.5f;
			a = 0.5f;
			list.Clear();
			waitForLight = false;
		} }

    public virtual void SetTween(float t) {

		for (int i = 0; i < list.Count; i++)
				list[i].tween = t; }

    public virtual void Calculate() {

		// While waiting, an empty list leaves the copied colour untouched. The first call with
		// entries sets every tween to 1, so those zones show at full strength at once instead of
		// fading in.
		if (waitForLight) {

			if (list.Count == 0)
				return;

			waitForLight = false;
			SetTween(1); }

		r = 0.5f;
		g = 0.5f;
		b = 0.5f;
		a = 0.5f;
		
		for (int i = 0; i < list.Count; i++)
		if (list[i].zone.zoneLight == LightClassType.Point) {
		
			// Point lights fade linearly with distance: at half the zone's old radius the weight
			// is 0.5, at or beyond it 0. The tween is zeroed so the value does not carry over, or
			// made negative once the entry is killed, so that it is removed below.
			float dist = 1 - Mathf.Clamp01(Vector2.Distance(list[i].zone.trans.position, trans.position) / list[i].zone.oldRadius);
			r += (list[i].zone.lightColour.r - 0.5f) * dist;
			g += (list[i].zone.lightColour.g - 0.5f) * dist;
			b += (list[i].zone.lightColour.b - 0.5f) * dist;
			list[i].tween = list[i].kill ? -1 : 0; }
		
		else {

			// Non-point zones ramp by 4 * Engine.dt per call. At dt 0.02 a new zone reaches full
			// weight after 13 calls (0.08 * 13 = 1.04), and a killed one drops below 0 just as
			// fast.
			if (!list[i].kill)
				list[i].tween += 4 * Engine.dt;
			else
				list[i].tween -= 4 * Engine.dt;

			if (list[i].tween > 1)
				list[i].tween = 1;
				
			r += (list[i].zone.lightColour.r - 0.5f) * list[i].tween;
			g += (list[i].zone.lightColour.g - 0.5f) * list[i].tween;
			b += (list[i].zone.lightColour.b - 0.5f) * list[i].tween; }
		

		r = Mathf.Clamp01(r);
		g = Mathf.Clamp01(g);
		b = Mathf.Clamp01(b);
		
		for (int i = 0; i < list.Count; i++)
		if (list[i].kill) {
		
				if (list[i].tween < 0)
					list.RemoveAt(i); }}
		

    public virtual void Clear() {

		list.Clear(); }

    public virtual void PrintDebug() {

		Debug.Log("Count: " + list.Count);
		
		for (int i = 0; i < list.Count; i++)
				Debug.Log(list[i].zone.lightColour.r);

		Debug.Log("==============="); }

    public virtual void Add(Zone z) {

		LightData l = new LightData();
		l.tween = 0;
		l.kill = false;
		l.zone = z;
		list.Add(l); }

    /// <summary>
    /// Marks the entry instead of removing it, so Calculate can fade it out first.
    /// </summary>
    public virtual void Remove(Zone z) {

		for (int i = 0; i < list.Count; i++)
		if (list[i].zone == z) {

			list[i].kill = true;
			waitForLight = false; }}

    public static LightClass Create(Transform t) {

        LightClass l = new LightClass();

        l.quality = LightQuality.High;

		l.list = new System.Collections.Generic.List<LightData>(8);

		l.trans = t;
		l.Reset();

		return l; }}
