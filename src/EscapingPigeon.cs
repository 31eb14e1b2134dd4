/*
 * Keeps a static pool of pigeon sprites that burst out around a player, fly off with random
 * acceleration, and can be caught again by either player. CreatePool clones a template found by
 * name into a fixed array, and the other static methods index that array up to maxPigeons, so it
 * has to be filled first. Spawn wakes up to three inactive slots next to a player, and
 * UpdatePigeons ticks each active slot by its state. A flying pigeon moves in UpdateEscape until a
 * player touches it or it leaves the screen. Collected plays a poof that UpdateCollection waits
 * out before hiding the object.
 */
using UnityEngine;

[System.Serializable]
public class EscapingPigeon : MonoBehaviour {
            private StateType       state           = StateType.Idle;
            private AnimStateType   animState       = AnimStateType.Idle;
            //Logic
            private Vector2         moveDirection;
            private Vector2         vel1;
            private Vector2         vel2;
            private float           flightSpeed;
            /// <summary>
            /// Seconds left before the pigeon can be caught, so it cannot be picked up in the
            /// moments right after it bursts out.
            /// </summary>
            private float           collisionTime;
            /// <summary>
            /// Set after the first escape update, so the off-screen check never hides a pigeon on
            /// its first frame.
            /// </summary>
            private bool            hasRendered;
            //Components
            private GameObject      obj;
            private Transform       trans;
            private exSprite        sprite;
            private exSpriteAnimation anim;
            private Renderer        rend;
            private Vector3         startPos;
            private ColliderClass   cCollider;
            //static settings
    [System.NonSerialized]
    public static   int             maxPigeons  = 6;
    /// <summary>
    /// The catch delay given to each pigeon at spawn.
    /// </summary>
    [System.NonSerialized]
    public static   float           collisionTimeAmount = 0.35f;
    //static Variables
    [System.NonSerialized]
    public static   EscapingPigeon[]    pigeon;
    //====================
    //public functions
    //====================
    public static void UpdatePigeons() {
        for(int i=0; i<maxPigeons; i++) {
            // Inactive slots are free for Spawn and are skipped here.
            if(!pigeon[i].obj.activeInHierarchy) continue;
            switch(pigeon[i].state) {
                case StateType.Collected:  UpdateCollection(i); break;
                case StateType.Fly:        UpdateEscape(i);     break;
            }
        }
    }
    //====================
    public static void SoftReset() {
        // Pigeons are only hidden, so the pooled objects stay available for later spawns.
        for(int i=0; i<maxPigeons; i++) pigeon[i].obj.SetActive(false);
    }
    //====================
    public static void CreatePool() {
        // Without an object of this name no pool is built.
        GameObject original = GameObject.Find("Escaping Pigeon");
        if(original) {
            // The array is made only once, so a second call replaces the objects in each slot with
            // new clones.
            if(pigeon == null) pigeon = new EscapingPigeon[maxPigeons];
            for(int i=0; i<maxPigeons; i++) {
                GameObject newObj = (GameObject)Instantiate(original);
                //Setup pool
                pigeon[i]           = (EscapingPigeon)newObj.GetComponent(typeof(EscapingPigeon));
                pigeon[i].obj       = newObj;
                pigeon[i].trans     = newObj.transform;
                pigeon[i].sprite    = (exSprite)newObj.GetComponent(typeof(exSprite));
                pigeon[i].anim      = (exSpriteAnimation)newObj.GetComponent(typeof(exSpriteAnimation));
                pigeon[i].state     = StateType.Fly;
                pigeon[i].rend      = pigeon[i].obj.renderer;
                // Every clone keeps its x and y but is moved to the pigeon depth layer.
                pigeon[i].trans.position = new Vector3(pigeon[i].trans.position.x, pigeon[i].trans.position.y, Depth.PIGEON);
                pigeon[i].cCollider = ColliderClass.Create();
                pigeon[i].cCollider.SetSize(0.2f, 0.2f);
                pigeon[i].cCollider.SetOffset(cOffset.botCenter);
                pigeon[i].hasRendered = false;
                //Setup Game
                pigeon[i].obj.SetActive(false);
                Engine.Tidy(pigeon[i].obj);
            }
        }
        //Clear original
        if(original) {
            ((EscapingPigeon)original.GetComponent(typeof(EscapingPigeon))).enabled = false;
            // The template is disabled and hidden so that only the clones act and draw.
            original.SetActive(false);
        }
    }
    //====================
    public static void Spawn(Player p) {
        // The count follows the player's collectedPigeons clamped to 1 to 3: 0 gives 1 and 5 gives
        // 3. If fewer slots are free, fewer pigeons appear.
        int num = p.collectedPigeons;
        if(num >= 3) num = 3;
        if(num < 1) num = 1;
        for(int i=0; i<maxPigeons; i++) {
            if(!pigeon[i].obj.activeInHierarchy && num > 0) {
                num--;
                pigeon[i].trans.position = new Vector3(p.script.trans.position.x+Random.Range(-0.4f, 0.4f), p.script.trans.position.y+Random.Range(0.4f, 1.25f), pigeon[i].trans.position.z);
                pigeon[i].collisionTime  = collisionTimeAmount;
                pigeon[i].state          = StateType.Fly;
                pigeon[i].hasRendered    = false;
                pigeon[i].anim.Play("A_Pigeon_Fly");
                pigeon[i].animState      = AnimStateType.Fly;
                pigeon[i].flightSpeed    = 3;
                // Pigeons fly away from the player horizontally: one spawned to the player's right
                // gets an x speed of 1.5 to 2, one on the left gets -1.5 to -2. Both get a random
                // vertical speed.
                if(p.script.trans.position.x < pigeon[i].trans.position.x) pigeon[i].vel1 = new Vector2(Random.Range(1.5f, 2.0f), Random.Range(-2.0f, 3.0f));
                else                                                       pigeon[i].vel1 = new Vector2(Random.Range(-1.5f, -2.0f), Random.Range(-2.0f, 3.0f));
                // vel2 is a constant acceleration for the whole flight, added to vel1 every
                // update.
                pigeon[i].vel2           = new Vector2(Random.Range(-2.0f, 2.0f), Random.Range(0.5f, 3.0f));
                // Sprite x scale takes the sign of the starting x speed so the bird faces the way
                // it flies.
                pigeon[i].sprite.scale   = new Vector2(0.02f * Mathf.Sign(pigeon[i].vel1.x), 0.02f);
                pigeon[i].obj.SetActive(true);
            }
        }
    }
    //====================
    //Stop animation, then die
    //====================
    public static void UpdateCollection(int i) {
        if(!pigeon[i].anim.IsPlaying("A_Pigeon_Poof")) {
            // The object is hidden only once the poof clip has finished.
            pigeon[i].obj.SetActive(false);
        }
    }
    //====================
    public static void Collected(int i) {
        pigeon[i].anim.Stop();
        pigeon[i].anim.Play("A_Pigeon_Poof");
        // The poof is drawn larger and at one fifth speed.
        pigeon[i].sprite.scale          = new Vector2(0.03f, 0.03f);
        pigeon[i].anim.GetCurrentAnimation().speed = 0.2f;
        pigeon[i].animState             = AnimStateType.Collected;
        pigeon[i].state                 = StateType.Collected;
        Game.script.sound.PlaySound(6, pigeon[i].trans.position);
    }
    //====================
    //Acceleration over time and check for player pickup
    //====================
    public static void UpdateEscape(int i) {
        // Velocity is updated before position, so each frame's move already uses the accelerated
        // speed.
        pigeon[i].vel1        = pigeon[i].vel1 + (pigeon[i].vel2)*Engine.dt;
        pigeon[i].trans.position = new Vector3(pigeon[i].trans.position.x+pigeon[i].vel1.x*Engine.dt, pigeon[i].trans.position.y+pigeon[i].vel1.y*Engine.dt, pigeon[i].trans.position.z);
        //Change animation speed
        pigeon[i].anim.GetCurrentAnimation().speed = 1+pigeon[i].flightSpeed;
        // Wing speed starts at 1 plus 3 and flightSpeed drops 0.5 per second to a floor of 0.5, so
        // after 5 seconds the clip settles at 1.5 speed. Movement above is not gated by pause, but
        // the catch timer below is.
        pigeon[i].flightSpeed = pigeon[i].flightSpeed-0.5f*Engine.dt;
        if(pigeon[i].flightSpeed < 0.5f) pigeon[i].flightSpeed = 0.5f;
        //Count down
        if(!Game.paused) pigeon[i].collisionTime = pigeon[i].collisionTime-1.0f*Engine.dt;
        //Check for Player collision
        if(pigeon[i].collisionTime < 0) {
            // The collider is placed at the position expected next frame, one velocity step ahead.
            pigeon[i].cCollider.SetPos(pigeon[i].trans.position.x+pigeon[i].vel1.x*Engine.dt, pigeon[i].trans.position.y+pigeon[i].vel1.y*Engine.dt);
            // Joe is checked first, so if both players overlap the pigeon Joe gets it, and the
            // return stops a second catch.
            if(Player.joeScript.enabled) {
                if(pigeon[i].cCollider.Collide(Player.joeScript.cCollider)) {
                    Player.joeScript.collectedPigeons++;
                    Collected(i);
                    return;
                }
            }
            if(Player.jimScript.enabled) {
                if(pigeon[i].cCollider.Collide(Player.jimScript.cCollider)) {
                    Player.jimScript.collectedPigeons++;
                    Collected(i);
                    return;
                }
            }
        }
        //Check for flying off screen
        if(!pigeon[i].rend.isVisible && pigeon[i].hasRendered) {
            // A pigeon is hidden once it is invisible after its first update. hasRendered is set
            // on that first pass whether or not the bird was seen.
            pigeon[i].obj.SetActive(false);
        }
        else {
            pigeon[i].hasRendered = true;
        }
    }
}
