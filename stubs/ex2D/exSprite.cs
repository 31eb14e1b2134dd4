// Stand-in for the ex2D plug-in's sprite types (exPlane, exSprite, exSpriteFont, exSpriteBorder),
// written from the game's calls. Nothing is drawn: they hold the size, scale, colours and text that
// the game sets and reads back.
using System;
using UnityEngine;

public class exPlane : MonoBehaviour
{
	public enum Anchor { MidCenter, BotCenter }

	public Anchor anchor { get; set; }
	public Camera renderCamera { get; set; }

	/// <summary>The unscaled size in world units that Renderer.bounds reports.</summary>
	internal virtual Vector3 LocalSize() { return new Vector3(1, 1, 0); }

	/// <summary>A disabled sprite is not drawn: its renderer goes off and on with it.</summary>
	internal override void EnabledChanged() { if (renderer != null) renderer.enabled = enabled; }
}

public class exSpriteBase : exPlane
{
	public Vector2 scale { get; set; } = new Vector2(1, 1);
	public Vector2 shear { get; set; }
}

public class exSprite : exSpriteBase
{
	float customWidth = 1, customHeight = 1;

	/// <summary>Host hook: the size of the sprite's (placeholder) art.</summary>
	public Vector2 textureSize = new Vector2(1, 1);

	public Color color { get; set; } = new Color(1, 1, 1, 1);
	public bool customSize { get; set; }
	public float width { get { return customSize ? customWidth : textureSize.x; } set { customWidth = value; } }
	public float height { get { return customSize ? customHeight : textureSize.y; } set { customHeight = value; } }

	/// <summary>Mirrors the sprite: the sign of its horizontal scale flips.</summary>
	public void HFlip() { scale = new Vector2(-scale.x, scale.y); }

	internal override Vector3 LocalSize() { return new Vector3(width * Math.Abs(scale.x), height * Math.Abs(scale.y), 0); }
}

public class exSpriteBorder : exSpriteBase
{
	public Color color { get; set; } = new Color(1, 1, 1, 1);
	public float width { get; set; } = 1;
	public float height { get; set; } = 1;
	public void Commit() { }

	internal override Vector3 LocalSize() { return new Vector3(width * Math.Abs(scale.x), height * Math.Abs(scale.y), 0); }
}

public class exSpriteFont : exSpriteBase
{
	/// <summary>Each character is half a unit wide and each line one unit high, before scaling.</summary>
	public string text { get; set; } = "";
	public Color topColor { get; set; } = new Color(1, 1, 1, 1);
	public Color botColor { get; set; } = new Color(1, 1, 1, 1);
	public void Commit() { }

	internal override Vector3 LocalSize()
	{
		var lines = (text ?? "").Split('\n');
		int longest = 0;
		foreach (var l in lines) longest = Math.Max(longest, l.Length);
		return new Vector3(longest * 0.5f * Math.Abs(scale.x), lines.Length * Math.Abs(scale.y), 0);
	}
}
