/// <summary>
/// The project's layer numbers (Tags and Layers settings). Constants, so Mask's static fields can
/// combine them in any order.
/// </summary>
public static class Layer
{
	public const int DEFAULT = 0;
	public const int PHYSICS = 8;
	public const int PLATFORM = 9;
	public const int PLATFORMPASS = 10;
	public const int ZONE = 11;
	public const int ZONECOLLIDER = 12;
	public const int ENEMY = 13;
	public const int ENEMYINACTIVE = 14;
	public const int UI = 15;
	public const int CAMERA = 16;
	public const int CULL = 17;
	public const int CULLONLY = 18;
	public const int FX = 19;
	public const int PICKUP = 20;
}
