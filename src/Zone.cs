/*
 * Turns its collider into a platform or trigger zone chosen by zone, and reports trigger entries
 * and exits to the two players or to enemy AIs, passing this Zone. Start clamps the tween speeds,
 * adds a BoxCollider if none exists, and sets layer, trigger mode and react flags per type. It can
 * also set up a kinematic rigidbody, and it resolves each animObj/clipText pair to Unity and
 * sprite clips before calling StartReset. PlayAnimations and StopAnimations drive those clips, and
 * when a tween speed is 0.99 or less they hand ramping to TweenIn or TweenOut, which
 * InvokeRepeating runs repeatedly. StartReset and Reset re-enable the collider, clear doneOnce and
 * return clips to their start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum zoneType{none, solidPlatform, passPlatform, climb, water, hurt, death, goal, force, say, animate, restart, environment, camera, light, music}
public enum zoneEnterType{playOrResumeAnim, playAnimFromStartWithTween}
public enum zoneExitType{nothing, stopAnimWithTween, pauseAnim, playDefaultAnim}
public enum EnvironmentType{None, Rain}
public enum LookDirection{Neutral}


[Serializable]
[AddComponentMenu("TOB/Zone")]
public class Zone : MonoBehaviour
{
    /// <summary>
    /// Selects what Start configures; types whose case sets react flags override the inspector
    /// values, while water, hurt, death, force, animate and none keep them.
    /// </summary>
    public zoneType zone;	
    public Vector2 pushForce;
    public bool requireGrounded;
    public int sayTextNumber;	
    public int sayTextNumber2;
    public float zoom;
    /// <summary>
    /// When set, Start makes a kinematic, gravity-free rigidbody available, using this object's
    /// own, then the parent's, else adding one.
    /// </summary>
    public bool optimiseForMovement;
    /// <summary>
    /// The first accepted entry then sets doneOnce, and later entries are ignored until StartReset
    /// or Reset clears it.
    /// </summary>
    public bool reactOnce;
    public bool reactToPlayers;
    public bool reactToEnemies;
    public bool reactToPhysics;
    public bool noReset;
    /// <summary>
    /// Parallel to clipText: clipText[i] names the clip for animObj[i], so clipText needs at least
    /// as many entries as animObj.
    /// </summary>
    public GameObject[] animObj;
    public string[] clipText;
    public zoneEnterType enterBehaviour;
    public zoneExitType exitBehaviour;
    /// <summary>
    /// Speed added per TweenIn call, clamped to 0..1 in Start; above 0.99, clips jump straight to
    /// speed 1 without tweening.
    /// </summary>
    public float tweenInSpeed;
    /// <summary>
    /// Speed removed per TweenOut call, clamped and thresholded like tweenInSpeed.
    /// </summary>
    public float tweenOutSpeed;
    public Vector2 restartPosition;
    public EnvironmentType environment;
    public LightClassType zoneLight;
    public Color lightColour;	
    public float shadowAngle;	
    public bool onlyAffectIfGrounded;
    public float teleportDelay;
    public bool teleportScreen;
    public Transform teleportDestination;
    /// <summary>
    /// Seconds between repeated TweenIn or TweenOut calls.
    /// </summary>
    public float invokeRate;

    public Transform trans;
    /// <summary>
    /// anim, exAnim and animName are filled in Start with one slot per animObj; a null anim or
    /// exAnim slot means that object has no matching clip of that kind.
    /// </summary>
    public Animation[] anim;
    public exSpriteAnimation[] exAnim;
    public string[] animName;
    public int animSize;
    public Rigidbody rb;		
    public Zone script;	
    public GameObject obj;
    /// <summary>
    /// Set by the first entry into a reactOnce zone, blocking further entries; cleared by
    /// StartReset and Reset.
    /// </summary>
    public bool doneOnce;
    public exSpriteAnimation flagAnim;	
    public int sayBoxIndex;	
    public Collider uCollider;
    /// <summary>
    /// False only when the collider is a SphereCollider.
    /// </summary>
    public bool isBox;			
    public float colliderWidth;	
    public float colliderHeight;	
    public float oldRadius;	
    public Vector3 oldSize;	
    /// <summary>
    /// World-space edges of the BoxCollider, filled by CalculateCameraZoneBounds for camera zones.
    /// </summary>
    public BoundsClass bounds;
    public Sound sound;
    public AudioClip music;
    public float musicVolume;
    public float musicPitch;
    public float musicTweenSpeed;
    public bool musicLoop;
    public string lingoSource;
    public LingoSay lingo;
    public Color splashColour;
    public float splashPosition;
    public LookDirection lookDirection;
    public float animateCameraTargetZ;
    public float animateCameraSpeed;
    public float forceAngle;
    public float forceStrength;

    /// <summary>
    /// Default values for a new component; Unity then loads saved serialized values over them.
    /// </summary>
    public Zone()
    {
        zone = zoneType.none;
        zoom = 5.5f;
        reactToPlayers = true;
        enterBehaviour = zoneEnterType.playOrResumeAnim;
        exitBehaviour = zoneExitType.nothing;
        tweenInSpeed = 1;
        tweenOutSpeed = 1;
        zoneLight = LightClassType.Point;
        lightColour = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        shadowAngle = 0.3f;
        teleportScreen = true;
        invokeRate = 0.1f;
        sayBoxIndex = -1;
        musicVolume = 0.5f;
        musicPitch = 1f;
        musicTweenSpeed = 0.5f;
        splashColour = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        lookDirection = LookDirection.Neutral;
        animateCameraTargetZ = 5.5f;
        animateCameraSpeed = Settings.defaultCameraZoomSpeed;
    }

    public void CanReset()
    {
        Game.canReset = true;
    }

    public void Start() 
    {
        // Clamp both tween speeds to 0..1; e.g. 1.5 becomes 1, so the later > 0.99 tests treat it
        // as instant.
        if (tweenInSpeed < 0) 
            tweenInSpeed = 0;
        
        if (tweenInSpeed > 1) 
            tweenInSpeed = 1;
	
        if (tweenOutSpeed < 0) 
            tweenOutSpeed = 0;
	
        if (tweenOutSpeed > 1) 
            tweenOutSpeed = 1;
	
        // script is the reference handed to Player and BaseAI in ZoneEnter and ZoneExit.
        script = this;
        obj = gameObject;
        trans = gameObject.transform;	
        sound = (Sound)gameObject.GetComponent(typeof(Sound));
        uCollider = gameObject.collider;
	
        // A zone needs a collider to raise trigger events, so a BoxCollider is added when none
        // exists.
        if (uCollider == null) 
        {
            gameObject.AddComponent(typeof(BoxCollider));
            uCollider = gameObject.collider;
        }
	
        // Any collider that is not a SphereCollider, including the added box, counts as a box.
        if (collider.GetType() == typeof(SphereCollider)) 
            isBox = false;
        else 
            isBox = true;
				
        // Platforms stay solid colliders on the platform layers; every other listed type becomes a
        // trigger on the zone layer; none has no case and leaves layer and collider as they are.
        switch(zone)
        {			
            case zoneType.solidPlatform:
			
                gameObject.layer = Layer.PLATFORM;
                collider.isTrigger = false;
                reactOnce = false;				
                reactToPlayers = true;
                reactToEnemies = true;			
                reactToPhysics = true;
                break;
			
            case zoneType.passPlatform:
			
                gameObject.layer = Layer.PLATFORMPASS;
                collider.isTrigger = false;					
                reactOnce = false;					
                reactToPlayers = true;
                reactToEnemies = true;			
                reactToPhysics = true;
                break;
			
            case zoneType.climb:
			
                gameObject.layer = Layer.ZONE;
                collider.isTrigger = true;					
                reactOnce = false;					
                reactToPlayers = true;
                reactToEnemies = false;
                reactToPhysics = false;
                break;
			
            case zoneType.water:
			
                gameObject.layer = Layer.ZONE;
                collider.isTrigger = true;
                break;
			
            case zoneType.hurt:
			
                gameObject.layer = Layer.ZONE;
                collider.isTrigger = true;
                break;
			
            case zoneType.death:

                gameObject.layer = Layer.ZONE;
                collider.isTrigger = true;
                break;
			
            case zoneType.goal:
			
                gameObject.layer = Layer.ZONE;
                collider.isTrigger = true;					
                reactOnce = true;				
                reactToPlayers = true;
                reactToEnemies = false;
                reactToPhysics = false;
                break;			
						
            case zoneType.force:
			
                gameObject.layer = Layer.ZONE;
                collider.isTrigger = true;
                break;
			
            case zoneType.say:
			
                gameObject.layer = Layer.ZONE;
                collider.isTrigger = true;
	
                // A say zone needs a LingoSay component on this object, which is given
                // lingoSource.
                lingo = (LingoSay)gameObject.GetComponent(typeof(LingoSay));
                lingo.ApeLingoSource(lingoSource);
                break;
			
            case zoneType.animate:
			
                gameObject.layer = Layer.ZONE;
                collider.isTrigger = true;
                break;
			
            case zoneType.restart:
			
                gameObject.layer = Layer.ZONE;
                collider.isTrigger = true;
                // Restart zones cache their flag animation so StartReset and Reset can stop it.
                flagAnim = (exSpriteAnimation)gameObject.GetComponent(typeof(exSpriteAnimation));					
                reactOnce = true;
                reactToPlayers = true;
                reactToEnemies = false;
                reactToPhysics = false;
                break;
			
            case zoneType.environment:
			
                gameObject.layer = Layer.ZONE;
                collider.isTrigger = true;					
                reactOnce = false;					
                reactToPlayers = true;
                reactToEnemies = false;
                reactToPhysics = false;
                break;
			
            case zoneType.camera:
		
                gameObject.layer = Layer.ZONE;
                collider.isTrigger = true;			
                reactOnce = false;	
                doneOnce = false;
                reactToPlayers = true;
                reactToEnemies = false;
                reactToPhysics = false;
                // Bounds are computed from the position at this moment.
                CalculateCameraZoneBounds();
                break;
			
            case zoneType.light:
			
                gameObject.layer = Layer.ZONE;
                collider.isTrigger = true;									
                reactToPlayers = true;
                reactToEnemies = true;
                break;
			
            case zoneType.music:
			
                gameObject.layer = Layer.ZONE;
                collider.isTrigger = true;									
                reactToPlayers = true;
                reactToEnemies = false;
                break;
        }
		
        if (optimiseForMovement) 
        {
            // When the parent's rigidbody is used, it is altered as well: gravity off, kinematic,
            // and X and Y rotation frozen.
            Rigidbody body = (Rigidbody)GetComponent(typeof(Rigidbody)); 
			
            if (body == null) 
                if (transform.parent)
                    body = (Rigidbody)transform.parent.gameObject.GetComponent(typeof(Rigidbody)); 
			
            if (body == null) // add rigidbody								
            {
                gameObject.AddComponent(typeof(Rigidbody));
                body = (Rigidbody)GetComponent(typeof(Rigidbody)); 
            }
			
            body.useGravity = false;			
            body.isKinematic = true;			
            body.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
        }
		
        anim = new Animation[animObj.Length];
        exAnim = new exSpriteAnimation[animObj.Length];
        animName = new string[animObj.Length];
		
        for (int i=0; i<animObj.Length; i++) 
        {
            // An entry is used only when both the object and its clip name are set; otherwise all
            // three slots stay null.
            if (animObj[i] != null && !String.IsNullOrEmpty(clipText[i]) && clipText[i].Length > 0) 
            {
                // setting animtions for animation componant
                if (UnityAnimClipExists(animObj[i].animation, clipText[i]))
                {
                    // The same clip name may match on both components; animName[i] serves both,
                    // and stays null when neither matches.
                    animName[i] = clipText[i];
                    anim[i] = animObj[i].animation;
                }
                else
                    anim[i] = null;
				
                // setting animtions for exSpriteAnimation componant
                if (ExAnimClipExists((exSpriteAnimation)animObj[i].GetComponent(typeof(exSpriteAnimation)), clipText[i]))
                {
                    // The existence check above also changes a Once wrap mode to ClampForever on a
                    // found sprite clip.
                    animName[i] = clipText[i];
                    exAnim[i] = (exSpriteAnimation)animObj[i].GetComponent(typeof(exSpriteAnimation));
                }
                else
                    exAnim[i] = null;
            } 
            else 
            {
                anim[i] = null;
                animName[i] = null;
                exAnim[i] = null;		
            }
        }
		
        // Null entries count too, so animSize equals animObj.Length.
        animSize = anim.Length;
        // StartReset relies on animSize and the arrays built above, so it runs last.
        StartReset();
    }
	
    /// <summary>
    /// Walks the Animation's AnimationStates and compares their names; a null animation or an empty
    /// name gives false.
    /// </summary>
    public bool UnityAnimClipExists(Animation _animation, string name) 
    {
        if (_animation == null) 
            return false;
		
        if (name == string.Empty) 
            return false;	
		
        AnimationState item;
        IEnumerator enumerator = _animation.GetEnumerator();
		
        while (enumerator.MoveNext()) 
        {
            item = (AnimationState)enumerator.Current;
			
            if (item.name == name) 
                return true;
        }
		
        return false;
    }
	
    /// <summary>
    /// Looks the clip up by name on the sprite animation; when found, a Once wrap mode is changed
    /// to ClampForever, so this check edits the clip as well as testing it.
    /// </summary>
    public bool ExAnimClipExists(exSpriteAnimation _animation, string name) 
    {
        if (_animation == null) 
            return false;
		
        if (name == string.Empty) 
            return false;	
	
        exSpriteAnimState state = _animation.GetAnimation(name);
		
        if(state != null)
            if (state.name == name)
            {				
                if (state.wrapMode == WrapMode.Once)
                    state.wrapMode = WrapMode.ClampForever;
			
                return true;
            }
        return false;	
    }

    /// <summary>
    /// Puts the zone in its starting state without honouring noReset: collider on, doneOnce
    /// cleared, flag animation stopped, every resolved clip stopped at speed 1, and sprite clips
    /// back on their default sprite.
    /// </summary>
    public void StartReset()
    {
        EnableZone();
        doneOnce = false;

        if (flagAnim != null) 
            flagAnim.Stop();       

        for (int i=0; i<animSize; i++) 
        {
            if (anim[i] != null)
            {
                anim[i].Stop();

                if (anim[i][animName[i]] != null) 
                    anim[i][animName[i]].speed = 1;
            }

            if (exAnim[i] != null) 
            {
                exAnim[i].Stop();
                exAnim[i].SetDefaultSprite();

                if (exAnim[i].GetCurrentAnimation() != null) 
                    exAnim[i].GetCurrentAnimation().speed = 1;
            }
        }
    }

    /// <summary>
    /// Like StartReset, but skipped entirely when noReset is set, and Unity clips are returned to
    /// their first frame rather than only stopped.
    /// </summary>
    public void Reset()
    {
        if (noReset) return;
        EnableZone();
        doneOnce = false;
		
        if (flagAnim != null) 
            flagAnim.Stop();
		
        for (int i=0; i<animSize; i++) 
        {
            if (anim[i] != null)
            {
                // Rewind, Play, Sample, Stop applies the clip's first frame to the object and then
                // halts it, so the object shows its start pose.
                anim[i].Rewind();
                anim[i].Play();
                anim[i].Sample();
                anim[i].Stop();
			
                // Speed goes back to 1, since a pause or tween may have left it at 0.
                if (anim[i][animName[i]] != null) 
                    anim[i][animName[i]].speed = 1;
            }
			
            if (exAnim[i] != null) 
            {
                exAnim[i].Stop();
                exAnim[i].SetDefaultSprite();
				
                if (exAnim[i].GetCurrentAnimation() != null) 
                    exAnim[i].GetCurrentAnimation().speed = 1;
            }
        }
    }

    /// <summary>
    /// Starts the zone's clips according to enterBehaviour; cancelling both tweens first keeps an
    /// old ramp from fighting the new one.
    /// </summary>
    public void PlayAnimations()
    {		
        CancelInvoke("TweenIn");		
        CancelInvoke("TweenOut");
		
        int i;
		
        if (enterBehaviour == zoneEnterType.playOrResumeAnim) 
        {
            for (i=0; i<animSize; i++) 
            {
                // A playing Unity clip keeps its position and is set to speed 1 only when no tween
                // follows; a stopped one starts animName[i].
                if (anim[i] != null)
                    if (anim[i].isPlaying)
                    {
                        if (tweenInSpeed > 0.99f) 
                            anim[i][animName[i]].speed = 1;
                    }	
                    else	// play default
                    {
                        anim[i].Play(animName[i]);
                    }
				
                // A sprite animation starts when none is current and resumes when paused; a
                // running one is left alone.
                if (exAnim[i] != null) 
                {
                    exSpriteAnimState state = exAnim[i].GetCurrentAnimation();
					
                    if (state == null) 
                    {
                        exAnim[i].Play(animName[i]);
                    }
                    else if (exAnim[i].IsPaused(string.Empty)) 
                    {
                        exAnim[i].Resume();
                        if (tweenInSpeed > 0.99f) 
                            state.speed = 1;
                    }
                }
            }
        }

        // Restarts every clip from its beginning at speed 1, or at 0 (sprite clips 0.01) so that
        // TweenIn can ramp it up.
        if (enterBehaviour == zoneEnterType.playAnimFromStartWithTween) 
        {
            for (i=0; i<animSize; i++) 
            {
                if (anim[i] != null) 
                {
                    if (tweenInSpeed > 0.99f) 
                        anim[i][animName[i]].speed = 1;
                    else
                        anim[i][animName[i]].speed = 0;

                    anim[i].Stop();
                    anim[i].Play(animName[i]);				
                }
				
                if (exAnim[i] != null) 
                {					
                    exAnim[i].Stop();
                    exAnim[i].Play(animName[i]);
					
                    if (tweenInSpeed > 0.99f) 
                        exAnim[i].GetCurrentAnimation().speed = 1;
                    else
                        exAnim[i].GetCurrentAnimation().speed = 0.01f;
                }
            }
        }
		
        // tween in
        if (tweenInSpeed <= 0.99f) 
            InvokeRepeating("TweenIn", 0.01f, invokeRate);
    }	
	
    /// <summary>
    /// Reacts to leaving the zone according to exitBehaviour, after cancelling any running tween.
    /// </summary>
    public void StopAnimations()
    {	
        CancelInvoke("TweenIn");		
        CancelInvoke("TweenOut");
        int i;

        switch(exitBehaviour)
        {
            // Returns with tweens already cancelled, so a ramp still in progress freezes at its
            // current speed.
            case zoneExitType.nothing:
                return;
			
            case zoneExitType.stopAnimWithTween:
                // With tweenOutSpeed above 0.99, clips stop at once; otherwise TweenOut lowers
                // their speed to 0 and then stops them.
                for (i=0; i<animSize; i++) 
                {
                    if ((anim[i] != null) && (tweenOutSpeed > 0.99f)) 
                        anim[i].Stop();
					
                    if ((exAnim[i] != null) && (tweenOutSpeed > 0.99f)) 
                        exAnim[i].Stop();
                }
			
                if (tweenOutSpeed <= 0.99f) 
                    InvokeRepeating("TweenOut", 0.01f, invokeRate);
                break;
			
            case zoneExitType.pauseAnim:
                // shouldnt use anim.Pause()!!!
                for (i=0; i<animSize; i++) 
                {
                    // Unity clips are held at speed 0, which PlayAnimations can raise again;
                    // sprite clips use Pause, which PlayAnimations resumes.
                    if ((anim[i] != null) && (tweenOutSpeed > 0.99f)) 
                        anim[i][animName[i]].speed = 0;
					
                    if ((exAnim[i] != null) && (tweenOutSpeed > 0.99f)) 
                        exAnim[i].Pause();
                }
			
                if (tweenOutSpeed <= 0.99f) 
                    InvokeRepeating("TweenOut", 0.01f, invokeRate);
                break;
			
            // Plays each object's default clip; whether it ramps in is decided by tweenInSpeed,
            // not tweenOutSpeed.
            case zoneExitType.playDefaultAnim:
                for (i=0; i<animSize; i++) 
                {
                    if (anim[i] != null) 
                    {
                        anim[i].Play();
												
                        if (tweenInSpeed > 0.99f) 
                            anim[i][anim[i].clip.name].speed = 1;
                    }
					
                    if (exAnim[i] != null) 
                    {
                        exAnim[i].PlayDefault();

                        if (tweenInSpeed > 0.99f) 
                            exAnim[i].GetCurrentAnimation().speed = 1;
                    }
                }
			
                if (tweenInSpeed <= 0.99f) 
                    InvokeRepeating("TweenIn", 0.01f, invokeRate);
                break;
        }
    }

    /// <summary>
    /// Routes an entering collider: the ZONECOLLIDER layer means a player, and any other layer
    /// except PHYSICS and DEFAULT is tried as an enemy.
    /// </summary>
    public void OnTriggerEnter(Collider other) 
    {
        int layer = other.gameObject.layer;
        // ignore environment raycasters, etc
        if (layer == Layer.PHYSICS) return;
        if (layer == Layer.DEFAULT) return;
        // process interactions
        if (layer == Layer.ZONECOLLIDER)
        {
            // interaxction for player
            if (reactToPlayers) 
            {
                // The check comes before the set, so with reactOnce only the first entry reaches
                // the player.
                if (doneOnce) return;

                if (reactOnce) 
                    doneOnce = true;

                Player player = null;

                // The player is found by matching the collider's parent with either player's
                // transform; if neither matches, nothing is sent.
                if (other.transform.parent == Player.joeScript.trans) 
                    player = Player.joeScript;

                if (other.transform.parent == Player.jimScript.trans) 
                    player = Player.jimScript;

                if (player != null) 
                    player.ZoneEnter(script);
            }
        }
        else
        {
            if (reactToEnemies) 
            {
                BaseAI ai = Engine.script.GetColliderBaseAI(other);

                if (ai != null) 
                {
                    // Inactive enemies are dropped after lookup, before any flag changes.
                    if (layer == Layer.ENEMYINACTIVE) return;
					
                    // Enemies entering water are marked as swimming, and this zone's object is
                    // renamed ALERT.
                    if (zone == zoneType.water) 
                    {
                        ai.swimming = true;
                        gameObject.name = "ALERT";
                    }

                    if (reactToEnemies) 
                    {				
                        // Pigeons skip the doneOnce test entirely: they neither use up a reactOnce
                        // zone nor are blocked by it.
                        if (ai.type != EnemyType.Pigeon)
                        {
                            if (doneOnce) return;

                            if (reactOnce) 
                                doneOnce = true;
                        }
					
                        ai.ZoneEnter(script);
                    }
                }	
            }
        }
    }

    /// <summary>
    /// Mirrors OnTriggerEnter without doneOnce checks or layer filters, so exits are reported even
    /// for react-once zones.
    /// </summary>
    public void OnTriggerExit(Collider other) 
    {
        int layer = other.gameObject.layer;
	
        if (layer == Layer.ZONECOLLIDER) 
        {
            Player player = null;
		
            if (other.transform.parent == Player.joeScript.trans) 
                player = Player.joeScript;
		
            if (other.transform.parent == Player.jimScript.trans) 
                player = Player.jimScript;
		
            if (player != null) 
                player.ZoneExit(script);
		
            // A ZONECOLLIDER not parented to either player only logs this message.
            if (player == null) 
                print("OnTriggerExit failed to find player.");
	
        } 
        else 
        {	
            if (reactToEnemies) 
            {				
                BaseAI ai = Engine.script.GetColliderBaseAI(other);
			
                if (ai != null) 
                {
                    // Leaving a water zone clears the enemy's swimming flag.
                    if (zone == zoneType.water) 
                        ai.swimming = false;
				
                    if (reactToEnemies) 
                        ai.ZoneExit(script);
                }	
            }
        }
    }

    /// <summary>
    /// Only a camera zone with a BoxCollider gets bounds. Edges are world-space: position plus
    /// collider center, plus or minus half the size, with rotation and scale not applied; e.g.
    /// position x 10, center x 1 and size x 4 give left 9 and right 13.
    /// </summary>
    public void CalculateCameraZoneBounds()
    {
        BoxCollider col = GetComponent(typeof(BoxCollider)) as BoxCollider;
	
        if (zone == zoneType.camera) 
        {		
            bounds.left = col.center.x + trans.position.x - (col.size.x * 0.5f);
            bounds.right = col.center.x + trans.position.x + (col.size.x * 0.5f);		
            bounds.top = col.center.y + trans.position.y + (col.size.y * 0.5f);			
            bounds.bottom = col.center.y + trans.position.y - (col.size.y * 0.5f);
        }	
    }
	
    /// <summary>
    /// Run repeatedly by InvokeRepeating: each call adds tweenInSpeed to every clip below speed 1
    /// and clamps those at or above it; once all are at 1, both repeats are cancelled. E.g. 0.3
    /// from 0 gives 0.3, 0.6, 0.9, 1.2, and the fifth call clamps to 1 and finishes.
    /// </summary>
    public void TweenIn()
    {
        bool done = true;
		
        for (int i=0; i<animSize; i++) 
        {
            if (anim[i] != null) 
            {
                if (anim[i][animName[i]].speed >= 1) 
                    anim[i][animName[i]].speed = 1;
                else 
                {
                    anim[i][animName[i]].speed += tweenInSpeed;
                    done = false;
                }
            }
			
            if (exAnim[i] != null) 
            {
                if (exAnim[i].GetCurrentAnimation().speed >= 1) 
                    exAnim[i].GetCurrentAnimation().speed = 1;
                else 
                {
                    exAnim[i].GetCurrentAnimation().speed += tweenInSpeed;
                    done = false;
                }
            }
        }
		
        if (done) 
        {
            CancelInvoke("TweenIn");
            CancelInvoke("TweenOut");
        }
    }
	
    /// <summary>
    /// Opposite of TweenIn: subtracts tweenOutSpeed until speed is 0 or less, then clamps to 0 and,
    /// for stopAnimWithTween, stops the clip. E.g. 0.4 from 1 gives 0.6, 0.2, -0.2, then clamps to
    /// 0 and finishes.
    /// </summary>
    public void TweenOut()
    {
        bool done = true;
		
        for (int i=0; i<animSize; i++) 
        {			
            if (anim[i] != null) 
            {
                if (anim[i][animName[i]].speed <= 0) 
                {
                    anim[i][animName[i]].speed = 0;
					
                    if (exitBehaviour == zoneExitType.stopAnimWithTween) 
                        anim[i].Stop();
                } 
                else 
                {
                    anim[i][animName[i]].speed -= tweenOutSpeed;
                    done = false;
                }
            }
			
            if (exAnim[i] != null) 
            {
                if (exAnim[i].GetCurrentAnimation().speed <= 0) 
                {
                    exAnim[i].GetCurrentAnimation().speed = 0;
					
                    if (exitBehaviour == zoneExitType.stopAnimWithTween) 
                        exAnim[i].Stop();
                } 
                else 
                {
                    exAnim[i].GetCurrentAnimation().speed -= tweenOutSpeed;
                    done = false;
                }
            }
        }
		
        if (done) 
        {	
            CancelInvoke("TweenIn");
            CancelInvoke("TweenOut");
        }
    }

    /// <summary>
    /// Passes this zone's music clip, volume, pitch, tween speed, position and loop flag to
    /// SoundManager.
    /// </summary>
    public void PlayMusic() 
    {
        SoundManager.script.PlayMusic(music, musicVolume, musicPitch, musicTweenSpeed, trans.position, musicLoop);
    }
	
    /// <summary>
    /// Toggling the collider turns the zone's trigger and platform behaviour on or off; StartReset
    /// and Reset both re-enable it.
    /// </summary>
    public void EnableZone() 
    {
        if (uCollider != null) 
            uCollider.enabled = true;
    }
	
    public void DisableZone() 
    {
        if (uCollider != null) 
            uCollider.enabled = false;
    }
	
    /// <summary>
    /// Both sound methods play clip 0 of the Sound cached in Start, which must exist on this
    /// object.
    /// </summary>
    public void PlayGoalSound() 
    {
        sound.PlaySound(0, trans.position);
    }
	
    public void PlayCheckpointSound()
    {
        sound.PlaySound(0, trans.position);
    }

    public void Main() { }
}
