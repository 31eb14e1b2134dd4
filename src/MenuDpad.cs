/*
 * Shows a preview of the on-screen controls. It loads the saved control type and sizes from
 * GameData, shows either the dpad or the thumbstick base and nipple, and scales both groups. The
 * preview is refreshed once a second, and also in LateUpdate whenever the static updateMe flag is
 * raised, as the "updatedpad" menu command does. On the first run, when setupcontrols is 0, it
 * writes a default control type, default sizes and corner positions derived from the screen size.
 */
using UnityEngine;

public class MenuDpad : MonoBehaviour
{
	public GameObject dpadObject;
	public GameObject aObject;
	public GameObject bObject;

	public GameObject nippleBaseObject;
	public GameObject nippleObject;

	public GameObject infoTextObject;
	
	private CacheClass dpad;
	private CacheClass adpad;
	private CacheClass nipple;

	private CacheClass a;
	private CacheClass b;
	private LingoText infoText;
	
	[System.NonSerialized]
	public static bool updateMe;
	
	private float passiveUpdateTime;
	
	public void Awake()	{
		updateMe = true;
		
		dpad = CacheClass.Create(dpadObject);
		adpad = CacheClass.Create(nippleBaseObject);
		nipple = CacheClass.Create(nippleObject);
		
		a = CacheClass.Create(aObject);
		b = CacheClass.Create(bObject);
		
		infoText = infoTextObject.GetComponent<LingoText>();

		if (GameData.GetInt("setupcontrols")==0)
		{
			ResetControlsData();
			GameData.SetInt("setupcontrols",1);
		}
	}

	public void Update()	{
		passiveUpdateTime -= 1*Engine.dt;
		if (passiveUpdateTime < 0)
		{
			passiveUpdateTime = 1;
			UpdateInfo();
		}
	}
	
	public void LateUpdate () {
		if (updateMe) UpdateInfo();
	}

	public void SetDpadScale(float s)
	{
		// Scale is 0.04 times s. Callers add 0.5 to the stored size, so a stored 0.3 gives 0.04 ×
		// 0.8 = 0.032.
		dpad.sprite.scale = new Vector2(0.04f*s,0.04f*s);
		adpad.sprite.scale = new Vector2(0.04f*s,0.04f*s);
	}

	public void SetButtonScale(float s)
	{
		a.sprite.scale = new Vector2(0.04f*s,0.04f*s);
		b.sprite.scale = new Vector2(0.04f*s,0.04f*s);
	}

	public void UpdateInfo()	{
		int type = GameData.GetInt("controltype");
		// Types 0 to 2 pick text entries 16 to 18. Any other value leaves the text as it is but
		// still gets the dpad visibility below.
		if (type>=0&&type<=2)
		{
			infoText.textNumber = type + 16;
			infoText.Create();
		}

		Color col;
		if (type == 0) // Absolute
		{
			col = dpad.sprite.color;
			col.a = 0;
			dpad.sprite.color = col;
			col = adpad.sprite.color;
			col.a = 0.32f;
			adpad.sprite.color = col;
		}
		else // anything else
		{
			col = dpad.sprite.color;
			col.a = 0.32f;
			dpad.sprite.color = col;
			col = adpad.sprite.color;
			col.a = 0;
			adpad.sprite.color = col;
		}

		col = nipple.sprite.color;
		// The nipple copies the base's alpha, so the two are always shown or hidden together.
		col.a = adpad.sprite.color.a;
		nipple.sprite.color = col;

		SetDpadScale(GameData.GetFloat("dpadsize")+0.5f);
		SetButtonScale(GameData.GetFloat("buttonsize")+0.5f);

		updateMe = false;
	}
	
	public void ResetControlsData()
	{
		GameData.SetInt("controltype",1); // set as dpad controls

		// Screens shorter than 768 pixels get 0.7 and others 0.3. After the +0.5 offset, the
		// scales are 1.2 and 0.8.
		float staticScale = 0;

		// fix for retina iphone positioning
		if (Screen.height < 768)
			staticScale = 0.7f;

		// iPhone/iPod touch retina specific settings
		if (Screen.height >= 768)
			staticScale = 0.3f;
			

		GameData.SetFloat("dpadsize",staticScale);
		GameData.SetFloat("buttonsize",staticScale);

		SetDpadScale(staticScale+0.5f);
		SetButtonScale(staticScale+0.5f);

		// displacement from bottom left corner
		Vector2 screen = Render.script.GetScreenUnitSizeFixed(5.5f)*0.5f;


		Vector2 originalSize = dpad.rend.bounds.size;
		float scale = 0.8f;
		
		/////////////////////////////////////////////////////////////////
		// Absolute Thumbstick / DPad Controls Setup
		/////////////////////////////////////////////////////////////////

		GameData.SetFloat("dpadx",-screen.x + originalSize.x*scale);
		GameData.SetFloat("dpady",-screen.y + originalSize.y*scale);
		
		originalSize = a.rend.bounds.size;
		// Button A's anchor sits 0.8 of its width in from the right edge, and B's a further 1.1
		// widths to the left. Both are computed from A's bounds size.
		GameData.SetFloat("buttonax",screen.x - originalSize.x*scale);
		GameData.SetFloat("buttonay",-screen.y + originalSize.y*scale);

		GameData.SetFloat("buttonbx",screen.x - originalSize.x*scale - originalSize.x*1.1f);
		GameData.SetFloat("buttonby",-screen.y + originalSize.y*scale);
	}
}
