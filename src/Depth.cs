/// <summary>
/// The z of each kind of object; the camera looks along +z, so a smaller z is drawn in front.
/// </summary>
public static class Depth
{
	public const float SHADOW = 0.5f;
	public const float PICKUPS = 0.2f;
	public const float ENEMY = 0f;
	public const float PIGEON = -0.1f;
	public const float PLAYER = -0.2f;
	public const float STOMP = -0.3f;
}
