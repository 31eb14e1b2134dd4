using UnityEngine;

/// <summary>
/// An object with the components that are used often, looked up once. Any of them may be null.
/// </summary>
public class CacheClass
{
	public GameObject obj;
	public Transform trans;
	public exSprite sprite;
	public Renderer rend;
	public exSpriteAnimation anim;

	public static CacheClass Create(GameObject obj)
	{
		CacheClass c = new CacheClass();
		c.obj = obj;
		c.trans = obj.transform;
		c.sprite = (exSprite)obj.GetComponent(typeof(exSprite));
		c.rend = obj.renderer;
		c.anim = (exSpriteAnimation)obj.GetComponent(typeof(exSpriteAnimation));
		return c;
	}
}
