/*
 * Drives the main menu scene. On Start it registers itself as the shared instance, moves the
 * render transform to a start point, and looks up the options box, the two volume slider handles
 * and the main camera by name. It also records the demo flag and schedules the menu music two
 * seconds later. Each frame it eases the camera background toward a pale colour that is re-rolled
 * once a second, swings the options box toward its confirmation angle, and pushes both slider
 * values to the sound manager.
 */
using UnityEngine;

public class Menu : MonoBehaviour
{
	[System.NonSerialized]
	public static Menu script;
	public Transform initialPosition;
	public Transform initialHighlightButton;
	public bool includeZ;
	
	public bool preview;
	public bool demo;
	
	private Camera cam;
	private float camChangeTime;
	private Color targetColor;

	private float camTween;

	[HideInInspector]
	public bool resetProgressConfirmation;
	private float resetBoxTween;
	private Transform resetBox;

	[HideInInspector]
	public MenuSlider musicSlider;
	[HideInInspector]
	public MenuSlider sfxSlider;
	private float musicVolume;
	private float sfxVolume;
	
		
	private Sound sound;

	public void Awake()	{
	}

	public void Start()	{
		script = this;

		Game.script.showGUI = true;
		Calculate();
		CameraManager.script.uCollider.enabled = true;
		
		GameData.SetLevelUnlocked("Cutscene 1",1);
		
		resetBoxTween = 0;
		// Found by exact object name; if no object has that name, Find returns null and the
		// .transform access throws.
		resetBox = GameObject.Find("Options Box (do not rename)").transform;
		resetProgressConfirmation = false;
		
		cam = GameObject.Find("Main Camera").camera;
		
		if (initialHighlightButton != null)
			Highlight.SetHighlight(initialHighlightButton,true);

		sfxSlider = GameObject.Find("SFX Handle").GetComponent<MenuSlider>();
		musicSlider = GameObject.Find("Music Handle").GetComponent<MenuSlider>();
		
		sound = GetComponent<Sound>();	// ping sound
		
		if (demo)
			GameData.SetInt("demo",1);
		else
			GameData.SetInt("demo",0);
		
		gameObject.AddComponent(typeof(SocialNetworking)); // we need this to log player in before they go to level select
		
		Invoke("LateStartMusic",2f);
	}

	public void LateStartMusic()
	{
		GameObject music = GameObject.Find("Default Music");
		music.SendMessage("PlayMusic");
	}

	public void Update()	{
		Render.script.guiCamObj.transform.position = Render.script.trans.position; // for public input system

		camChangeTime -= 1*Engine.dt;
		if (camChangeTime < 0)
		{
			camChangeTime = 1;

			// Each channel lies between 0.8 and 1, so the background only ever takes a light tint.
			targetColor = new Color(Random.Range(0.8f,1f), Random.Range(0.8f,1f), Random.Range(0.8f,1f), 1f);
		}

		// Lerp with factor dt covers about dt of the remaining gap each frame, so the colour eases
		// rather than jumps.
		cam.backgroundColor = Color.Lerp( cam.backgroundColor, targetColor, 1*Engine.dt );
		
		UpdateOptionsPanel();
		// Volumes are pushed every frame, so a slider move takes effect at once.
		SoundManager.script.SetVolumePrefs( sfxSlider.GetValue(), musicSlider.GetValue() );
	}

	public void Calculate()	{
		
		if (initialPosition != null)
		{
			// set initial menu loc
			Vector3 p = Render.script.trans.position;
			p.x = initialPosition.position.x;
			Render.script.trans.position = p;

			p = Render.script.trans.position;
			p.y = initialPosition.position.y;
			Render.script.trans.position = p;
	
			if (includeZ)
			{
				p = Render.script.trans.position;
				p.z = initialPosition.position.z;
				Render.script.trans.position = p;
			}
		}
	}
	
	public void UpdateOptionsPanel()
	{
		if (resetProgressConfirmation)
		{
			// At rate 3 the box takes about a third of a second to turn fully. The clamp keeps the
			// Hermite input within 0 to 1, which maps to 0 to 180 degrees.
			resetBoxTween += 3*Engine.dt;
			if (resetBoxTween >= 1)
				resetBoxTween = 1;
		}
		else
		{
			resetBoxTween -= 3*Engine.dt;
			if (resetBoxTween <= 0)
				resetBoxTween = 0;
		}

		var angles = resetBox.eulerAngles;
		angles.y = TweenClass.Hermite(0,180, resetBoxTween);
		resetBox.eulerAngles = angles;
	}

	public void PlaySFX()
	{
		sound.PlaySound(0, Render.script.trans.position);
	}
}
