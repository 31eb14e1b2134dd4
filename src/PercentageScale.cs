/*
 * Scales a sprite each frame to a fraction of the render unit size. Setup reads the sprite's
 * natural aspect, then forces the sprite to a custom 1×1 size, so the transform scale alone sets
 * how big it appears. The None behaviour leaves the scale untouched.
 */
using UnityEngine;

public enum PercentageBehaviour{None, Uniform, NonUniform, ScreenAspect}

[AddComponentMenu( "LanbeZo/GUI/Percentage Scale" )]
public class PercentageScale : MonoBehaviour
{
	public PercentageBehaviour behaviour = PercentageBehaviour.None;

	public Vector2 scale = new Vector2(1f,1f);

	private Vector3 size;

	private Transform trans;
	
	private exSprite sprite;
	
	private float aspect;

	public void Awake()
	{
		Setup();
	}

	public void Update()	{
		Calculate();
	}
	
	public void Setup()
	{
		if (!trans)
			trans = transform;
		
		if (!sprite)
			sprite = GetComponent<exSprite>();
			
		// do 1:1
		
		if (sprite)
		{
			// setup sprite
			sprite.customSize = false;
			// Read while customSize is off, so width and height are the sprite's own size.
			aspect = sprite.width/sprite.height;
			sprite.customSize = true;
			sprite.width = 1;
			sprite.height = 1;
			sprite.scale = new Vector2(1,1);
		}
	}

	public void Calculate()	{

		size = Render.script.units;
		size.z = 1;
		
		switch (behaviour)
		{
			case (PercentageBehaviour.Uniform) :
				// Height is units.y × scale.y and width is that times aspect, which keeps the
				// image's proportions; scale.x is overwritten with scale.y.
				scale.x = scale.y;
				trans.localScale = new Vector3(size.y*scale.x*aspect,size.y*scale.y,1.0f);
				break;
		
			case (PercentageBehaviour.NonUniform) :
				trans.localScale = new Vector3(size.x*scale.x,size.y*scale.y,1.0f);
				break;
			
			case (PercentageBehaviour.ScreenAspect) :
				// One factor on both axes, applied to each axis's units, so the object stretches
				// with the screen's proportions.
				scale.x = scale.y;
				trans.localScale = new Vector3(size.x*scale.x,size.y*scale.y,1.0f);
				break;
		}
		
	}
}
