using UnityEngine;

/// <summary>
/// Builds what each scene file would hold: the named objects the game finds, its components with
/// their inspector values, and blank placeholder art.
/// </summary>
public static class Scenes
{
	public static void RegisterAll()
	{
		Host.Register("Splash", Splash);
		Host.Register("Menu", Menu);
	}

	static GameObject Make(string name, float x = 0, float y = 0, float z = 0)
	{
		var g = new GameObject(name);
		g.transform.position = new Vector3(x, y, z);
		return g;
	}

	static Camera MainCamera()
	{
		var cam = Make("Main Camera", 0, 0, -10).AddComponent<Camera>();
		cam.backgroundColor = Color.black;
		return cam;
	}

	/// <summary>The splash art, then the Menu after timeUntilEnd seconds.</summary>
	public static void Splash()
	{
		MainCamera();
		Make("Splash").AddComponent<Splash>();
	}

	public static void Menu()
	{
		MainCamera();
	}
}
