using UnityEngine;

/// <summary>
/// A short text (a score, a power-up's name) that pops up at a point in the world, rises and
/// fades away.
/// </summary>
[System.Serializable]
public class GameDing : MonoBehaviour
{
	public float life = 1;

	exSpriteFont font;

	public static void Ding(Vector3 pos, string text)
	{
		GameObject obj = new GameObject("Ding");
		obj.transform.position = new Vector3(pos.x, pos.y, Depth.STOMP);
		obj.AddComponent(typeof(MeshRenderer));
		exSpriteFont f = (exSpriteFont)obj.AddComponent(typeof(exSpriteFont));
		f.text = text;
		f.scale = new Vector2(0.03f, 0.03f);
		f.Commit();
		obj.AddComponent(typeof(GameDing));
		Engine.Tidy(obj);
	}

	public virtual void Start()
	{
		font = (exSpriteFont)GetComponent(typeof(exSpriteFont));
	}

	/// <summary>
	/// Rises one unit a second and fades out over its life.
	/// </summary>
	public virtual void Update()
	{
		life -= 1 * Engine.dt;
		Vector3 p = transform.position;
		p.y += 1 * Engine.dt;
		transform.position = p;
		Color c = font.topColor;
		c.a = Mathf.Clamp01(life);
		font.topColor = c;
		font.botColor = c;
		if (life < 0)
			gameObject.SetActive(false);
	}
}
