/// <summary>
/// A light zone that lights an object: how far it has faded in, and whether it is fading out to
/// be removed because the object has left it.
/// </summary>
public class LightData
{
	public Zone zone;
	public float tween;
	public bool kill;
}
