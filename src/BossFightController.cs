/*
 * Runs the boss encounter as a chain of timed Unity Invoke calls. Start caches the Gary sprites
 * and the dialogue component, and Reset schedules PrepareWaves to hide the waves and the boss.
 * StartBoss walks the players into place while Monologue2 and Monologue4 play lines, then
 * StopTalking fades Gary out through VanishGary, which enables the boss and starts BossLoop.
 * BossLoop compares the boss's health with oldBossHealth to activate one wave per lost point, and
 * at zero it rewards the enabled players and kills the waves. Each step is scheduled by method
 * name, so renaming a method silently breaks the chain.
 */
using UnityEngine;

[System.Serializable]
public class BossFightController : MonoBehaviour
{
	public FatNinja boss;
	
	public GameObject garyObj;
	public GameObject garyNinjaObj1;
	public GameObject garyNinjaObj2;
	
	public GameObject[] wave0;
	public GameObject[] wave1;
	public GameObject[] wave2;
	public GameObject[] wave3;
	public GameObject[] wave4;
	public GameObject[] wave5;
	
	public UVScroller bgscroll;
	
	/// <summary>
	/// Boss health as last seen by BossLoop; it starts at 5, the highest case in SpawnWave, and
	/// StartBoss sets it back to 5.
	/// </summary>
	int oldBossHealth = 5;
	
	// Cache
	CacheClass gary;
	ShadowClass garyShadow;
	CacheClass garyNinja1;
	CacheClass garyNinja2;
	
	LingoSay lingo;
	
	public virtual void Start()
	{
		// Cache
		gary = CacheClass.Create(garyObj ); garyShadow = (ShadowClass) gary.obj.GetComponent(typeof(ShadowClass));
		garyNinja1 = CacheClass.Create( garyNinjaObj1 );
		garyNinja2 = CacheClass.Create( garyNinjaObj2 );
		
		// Scripts
		lingo = (LingoSay) GetComponent(typeof(LingoSay));
		lingo.ApeLingoSource("Boss Lingo Source");
	}
	
	public virtual void CanReset(){ Game.canReset = true; }
	
	public virtual void Reset()
	{
		// With no argument this cancels every pending Invoke and InvokeRepeating on this
		// component, so a reset mid-fight also stops MovePlayers, the monologue chain, VanishGary
		// and BossLoop.
		CancelInvoke();
		
		Invoke("PrepareWaves", 0.1f);
	}
	
	public virtual void PrepareWaves()
	{
		// Gary appearance transition
		gary.rend.enabled = true; garyShadow.enabled = false;
		gary.sprite.color = new Color(gary.sprite.color.r, gary.sprite.color.g, gary.sprite.color.b, 0.5f);
		
		garyNinja1.sprite.color = new Color(garyNinja1.sprite.color.r, garyNinja1.sprite.color.g, garyNinja1.sprite.color.b, 0);
		
		garyNinja2.sprite.color = new Color(garyNinja2.sprite.color.r, garyNinja2.sprite.color.g, garyNinja2.sprite.color.b, 0);
		
		// wave0 is not deactivated here; only waves one to five are.
		Deactivate(wave1);
		Deactivate(wave2);
		Deactivate(wave3);
		Deactivate(wave4);
		Deactivate(wave5);
		
		boss.gameObject.SetActive(false);
		boss.enabled = false;
	}



	public virtual void StartBoss()
	{
		// MovePlayers runs about sixty times a second until StopTalking cancels it; the dialogue
		// starts at Monologue2, so Monologue2, Monologue4 and StopTalking follow at 2, 6 and 10
		// seconds.
		InvokeRepeating("MovePlayers", 0.001f, 1.0f/60);
		Invoke("Monologue2", 2.0f);
		
		oldBossHealth = 5;
		
		boss.gameObject.SetActive(false);
		boss.enabled = false;
	}


	// Move Players into position
	public virtual void MovePlayers()
	{
		Player joeScript = null; Player jimScript = null;
		if(Player.joeScript.enabled) joeScript = Player.joeScript;
		if(Player.jimScript.enabled) jimScript = Player.jimScript;

		// Each enabled player walks right until x reaches 22, then is held on down; StopTalking
		// releases that input with DPadDCancel.
		if(joeScript){
			 if(joeScript.trans.position.x < 22) joeScript.DPad( action.right);
			else joeScript.DPad( action.down);}

		if(jimScript){
			 if(jimScript.trans.position.x < 22) jimScript.DPad(action.right);
			else jimScript.DPad(action.down);}
	}

	// Monologue
	// All sentences from Lingo class are merged and determined in "LingoSaySource" for easy editing
	public virtual void Monologue1()
	{
		lingo.ApeLingoSay(0);
		
		Invoke("Monologue2", 2.0f);
		
		CameraManager.script.ApeAnimateCameraStart();
		CameraManager.script.ApeAnimateCameraSpeed(0.1f);
		CameraManager.script.ApeAnimateCameraToX( 26 );
		CameraManager.script.ApeAnimateCameraToY( -1 );
		CameraManager.script.ApeAnimateCameraToZ( 4.0f );
	}
	
	public virtual void Monologue2()
	{
		lingo.ApeLingoSay(1);
		
		Invoke("Monologue4", 4.0f);
	}
	
	public virtual void Monologue3()
	{		
		lingo.ApeLingoSay(2);
		
		Invoke("Monologue4", 4.0f);
		
		CameraManager.script.ApeAnimateCameraToZ( 3.2f );
		CameraManager.script.ApeAnimateCameraToY( -0.5f );
	}
	
	public virtual void Monologue4()
	{
		lingo.ApeLingoSay(3);
		
		Invoke("StopTalking", 4.0f);
		
		CameraManager.script.ApeAnimateCameraToZ( 5.5f );
		CameraManager.script.ApeAnimateCameraStop();
	}

	
	// Gary begins ninja moves
	public virtual void StopTalking()
	{
		lingo.ApeLingoSay(-1);
		
		garyNinja1.sprite.color = new Color(garyNinja1.sprite.color.r, garyNinja1.sprite.color.g, garyNinja1.sprite.color.b, 0.5f);
		
		garyNinja2.sprite.color = new Color(garyNinja2.sprite.color.r, garyNinja2.sprite.color.g, garyNinja2.sprite.color.b, 0.5f);
		
		garyNinja1.anim.Play("Medium ninja death");
		garyNinja2.anim.Play("Medium ninja death");
		
		// VanishGary repeats every Engine.fps60 seconds and cancels itself once Gary's alpha goes
		// below zero.
		InvokeRepeating("VanishGary", 0.03f, Engine.fps60);
		
		CancelInvoke("MovePlayers");

		Player joeScript = null; Player jimScript = null;
		if(Player.joeScript.enabled) joeScript = Player.joeScript;
		if(Player.jimScript.enabled) jimScript = Player.jimScript;

		if(joeScript) joeScript.DPadDCancel();
		if(jimScript) jimScript.DPadDCancel();
	}


	public virtual void VanishGary()
	{
		if(gary.rend.enabled){
			// Alpha falls by 0.5 times Engine.dt2 per call; starting from the 0.5 set in
			// PrepareWaves, it needs just over 1 / Engine.dt2 calls to drop below zero.
			gary.sprite.color = new Color(gary.sprite.color.r, gary.sprite.color.g, gary.sprite.color.b, gary.sprite.color.a - (0.5f * Engine.dt2) );
			
			if(gary.sprite.color.a < 0){
				gary.rend.enabled = false; garyShadow.enabled = false;
				
				garyNinja1.sprite.color = new Color(garyNinja1.sprite.color.r, garyNinja1.sprite.color.g, garyNinja1.sprite.color.b, 0);
			
				garyNinja2.sprite.color = new Color(garyNinja2.sprite.color.r, garyNinja2.sprite.color.g, garyNinja2.sprite.color.b, 0);
				
				CancelInvoke("VanishGary");
				
				// FIGHT
				boss.gameObject.SetActive(true);
				boss.enabled = true;
				
				boss.Jump();
				boss.vel.x = 0;
				boss.vel.y = 0;
				boss.FacePosition(0);
				
				// Health is checked 30 times a second, beginning one second after the boss
				// appears.
				InvokeRepeating("BossLoop", 1.0f, 1.0f/30);
			}
		}
	}

	// Constantly check for health changes to see if a wave needs to be spawned
	public virtual void BossLoop()
	{
		if(oldBossHealth > boss.health){
			// The wave is chosen by the previous health, so a drop from 5 to 4 activates wave1; a
			// drop of two between checks, say from 5 to 3, activates only wave1, and wave2 is
			// skipped.
			SpawnWave(oldBossHealth);
			oldBossHealth = boss.health;
			if(oldBossHealth < 1){
				// Only the players in the game get the bonus and finish the level.
				if(Player.joeScript.enabled){
					Player.joeScript.score += 200; // Add 200 bonus points
					Player.joeScript.SendMessage("BossComplete");
				}
				if(Player.jimScript.enabled){
					Player.jimScript.score += 200; // Add 200 bonus points
					Player.jimScript.SendMessage("BossComplete");
				}
				KillAll();
				
				// Cancels every remaining repeat, BossLoop included, so the bonus and BossComplete
				// are sent once.
				CancelInvoke();
			}
		}
	}

	public virtual void SpawnWave(int bossHealth)
	{
		switch(bossHealth){
			case 5: Activate(wave1); break;
			case 4: Activate(wave2); break;
			case 3: Activate(wave3); break;
			case 2: Activate(wave4); break;
			// A drop from 1 to 0 spawns no wave, and values outside 1 to 5 match no case, so they
			// spawn nothing either.
			case 1: break;}
	}
	
	public virtual void Activate(GameObject[] array)
	{
		for(int i = 0; i < array.Length; i++) array[i].SetActive(true);
	}
	
	public virtual void Kill(GameObject[] array)
	{
		// DontRequireReceiver lets the message pass over wave objects that have no Die handler
		// without raising an error.
		for(int i = 0; i < array.Length; i++) array[i].SendMessage("Die", SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void KillAll()
	{
		// Only waves one to four are killed; wave0 and wave5 are left as they are.
		Kill(wave1);
		Kill(wave2);
		Kill(wave3);
		Kill(wave4);
	}
	
	public virtual void Deactivate(GameObject[] array)
	{
		for(int i = 0; i < array.Length; i++) array[i].SetActive(false);
	}

} // END OF CLASS
