/*
 * Checks Level_02's scenery effects, one menu animation and the TextIO and Utility helpers against
 * fixed values. The scene tests load a level with Start, move Joe next to an effect with a "place
 * Joe" command, step frames and compare materials, mesh colours, transforms or camera shake before
 * and after. The last two tests call the helpers directly with fixed inputs and never start a
 * scene.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Level_02's scenery effects and the helpers: jobs R3 to R9, X5, X6 and X7.</summary>
public class EffectsTests : SceneTest
{
	static MeshRenderer[] TrailCopies(string name)
	{
		// Matches every MeshRenderer of any object named "<name> trail", so copies that have been
		// disabled are found too.
		return Resources.FindObjectsOfTypeAll(typeof(MeshRenderer)).Cast<MeshRenderer>().Where(r => r.name == name + " trail").ToArray();
	}

	[Fact]
	public void AMovingObjectLeavesFadingCopiesThatHideWithIt()
	{
		Start("Level_02");
		Play("place Joe 54 0", "frames 60");
		var copies = TrailCopies("Ghost");
		// The ghost keeps exactly three copies; each one shown sits at z 0.01, to three decimal
		// places.
		Assert.Equal(3, copies.Length);
		var shown = copies.Where(r => r.enabled).ToArray();
		Assert.NotEmpty(shown);
		Assert.All(shown, r => Assert.Equal(0.01f, r.transform.position.z, 3));
		// The alpha of the first vertex colour on a shown copy must drop within five frames.
		var alpha = shown[0].GetComponent<MeshFilter>().mesh.colors[0].a;
		Play("frames 5");
		Assert.True(shown[0].GetComponent<MeshFilter>().mesh.colors[0].a < alpha);
		// Copies that share the ghost's mesh, without sticky frames, have no colours to fade.
		Obj("Ghost").AddComponent<TrailClass>().type = TrailType.Static;
		Play("frames 30");
		// With a Static trail, at least one enabled copy uses the very same mesh instance as the
		// ghost.
		Assert.Contains(TrailCopies("Ghost"), r => r.enabled && r.GetComponent<MeshFilter>().mesh == Obj("Ghost").GetComponent<MeshFilter>().mesh);
		Obj("Ghost").renderer.enabled = false;
		Play("frames 1");
		// Checks the original three copies: one frame after the ghost's renderer is disabled, none
		// of them is enabled.
		Assert.DoesNotContain(copies, r => r.enabled);
	}

	[Fact]
	public void APondRipplesWithThePostProcessingView()
	{
		Start("Level_02");
		Play("place Joe 58 0", "frames 60");
		var pond = Obj("Pond");
		Assert.Equal(Layer.FX, pond.layer);
		var mat = pond.renderer.sharedMaterial;
		// The pond's texture is the same RenderTexture object as Render's RT, and within one frame
		// its offset takes the value of postMat's offset.
		Assert.Same(Render.script.RT, mat.mainTexture);
		Render.script.postMat.mainTextureOffset = new Vector2(0.25f, 0.5f);
		Play("frames 1");
		Assert.Equal(new Vector2(0.25f, 0.5f).ToString(), mat.mainTextureOffset.ToString());
		Assert.True(Ripple.rendered);
	}

	[Fact]
	public void AGeneratorShakesTheCameraOnlyWhenAPlayerIsNear()
	{
		Start("Level_02");
		Play("place Joe 50 0", "frames 60");
		Assert.Equal(0, CameraManager.script.shakeSpeed.y);
		Play("place Joe 64.5 0");
		bool shook = false;
		// Shake counts as seen if any one of the 30 frames has a non-zero y shake speed.
		for (int i = 0; i < 30; i++) { Host.Step(); shook |= CameraManager.script.shakeSpeed.y != 0; }
		Assert.True(shook);
	}

	[Fact]
	public void AConveyorScrollsOnlyWhileSeenAndNotWhilePausedWhenAllowed()
	{
		Start("Level_02");
		var mat = Obj("Conveyor").renderer.sharedMaterial;
		Assert.Equal(0, mat.mainTextureOffset.x);
		Play("place Joe 68 0", "frames 90");
		float x = mat.mainTextureOffset.x;
		Play("frames 12");
		// Twelve frames move the offset by 0.1; after 90 frames near the conveyor it lies between
		// 1 and 2.
		Assert.Equal(x + 0.1f, mat.mainTextureOffset.x, 3);
		Assert.InRange(x, 1, 2);
		Obj("Conveyor").GetComponent<UVScroller>().allowPause = true;
		Game.paused = true;
		// With allowPause set and the game paused, 12 more frames leave the offset at x + 0.1.
		Play("frames 12");
		Assert.Equal(x + 0.1f, mat.mainTextureOffset.x, 3);
	}

	[Fact]
	public void ASignTakesItsColourOnEveryVertex()
	{
		Start("Level_02");
		var colours = Obj("Sign").GetComponent<MeshFilter>().mesh.colors;
		Assert.Equal(4, colours.Length);
		Assert.All(colours, c => Assert.Equal(new Color(0.8f, 0.6f, 0.2f, 0.5f).ToString(), c.ToString()));
	}

	[Fact]
	public void GuiPanelsFollowTheScreensUnits()
	{
		Start("Level_02");
		var units = Render.script.units;
		// The score panel sits at -0.4 and 0.45 of the screen units; for units of (16, 12) that is
		// (-6.4, 5.4, 1).
		Assert.Equal(new Vector3(-0.4f * units.x, 0.45f * units.y, 1).ToString(), Obj("Score Panel").transform.localPosition.ToString());
		var help = Obj("Help Backdrop");
		Assert.Equal(new Vector3(units.x, units.y, 1).ToString(), help.transform.localScale.ToString());
		Assert.True(help.GetComponent<exSprite>().customSize);
		// A custom size with width 1 lets the localScale, equal to the units, alone set the
		// backdrop's size.
		Assert.Equal(1, help.GetComponent<exSprite>().width);
	}

	[Fact]
	public void AFanSpinsAtItsSpeedOneFrameBehind()
	{
		Start("Level_02");
		var fan = Obj("Fan").transform;
		float before = fan.eulerAngles.z;
		Play("frames 10");
		// At 90 degrees a second, ten frames at 1/60 second add 15 degrees; from 350 that wraps to
		// 5.
		Assert.Equal((before + 90 * 10 / 60f) % 360, fan.eulerAngles.z, 2);
	}

	[Fact]
	public void AMenuButtonReplaysItsTargetsClipsOnceAfterItsDelay()
	{
		Start("Menu");
		var open = Get<Animation>("Options Panel");
		Click("Options Button");
		// The panel's clip starts between 0.5 and 0.7 seconds after the click and has stopped by
		// 1.2 seconds.
		Seconds(0.5f);
		Assert.False(open.isPlaying);
		Seconds(0.2f);
		Assert.True(open.isPlaying);
		Seconds(0.5f);
		Assert.False(open.isPlaying);
	}

	[Fact]
	public void ResetAnimsRewindsEveryClipAndPlaysItOrPosesItStopped()
	{
		Start("Level_02");
		var reset = Get<ResetAnims>("Scenery Animations");
		var ghost = Get<Animation>("Ghost");
		Play("frames 30");
		// With false each clip is rewound to 0 and left stopped; with true it is rewound and
		// playing.
		reset.ResetAnimations(false);
		Assert.False(ghost.isPlaying);
		Assert.Equal(0, ghost["Ghost Drift"].time);
		reset.ResetAnimations(true);
		Assert.True(ghost.isPlaying);
		Assert.Equal(0, ghost["Ghost Drift"].time);
	}

	[Fact]
	public void TextIOWritesLinesToAFileAndNamesIt()
	{
		string path = Path.GetTempFileName();
		TextIO.WriteFile(path);
		TextIO.WriteLine("first");
		TextIO.WriteLine("second");
		TextIO.CloseFile();
		// Closing the file also sets TextIO.f to null.
		Assert.Null(TextIO.f);
		Assert.Equal(new[] { "first", "second" }, File.ReadAllLines(path));
		Assert.Equal("c.txt", TextIO.ExtractFilenameOnly("a/b/c.txt"));
		File.Delete(path);
	}

	[Fact]
	public void UtilityMeasuresRoundsAndTestsOverlapAsItsCallersExpect()
	{
		Assert.Equal(3.14f, Utility.RoundToDigits(3.14159f, 2), 4);
		// Angles are in degrees measured from +x: (0, 5) gives 90 and (-1, -1) gives -135.
		Assert.Equal(90, Utility.Angle2D(0, 0, 0, 5), 3);
		Assert.Equal(-135, Utility.Angle2D(0, 0, -1, -1), 3);
		// A point on the rectangle's left edge at x 0 is outside, and x 1 is inside.
		Assert.False(Utility.PointInRect(0, 5, 0, 0, 10, 10));
		Assert.True(Utility.PointInRect(1, 5, 0, 0, 10, 10));
		var u = new GameObject("u").AddComponent<Utility>();
		// Rectangles that touch at x 1 count as overlapping; a gap of 0.1 does not.
		Assert.True(u.RectCol(new Rect(0, 0, 1, 1), new Rect(1, 0, 1, 1)));
		Assert.False(u.RectCol(new Rect(0, 0, 1, 1), new Rect(1.1f, 0, 1, 1)));
		// The point (2, 1) is 1 above the segment; (7, 4) lies past the end (4, 0), so its
		// distance is the distance to that end, √(9 + 16) = 5.
		Assert.Equal(1, Utility.DistanceLineSegmentToPoint(new Vector2(0, 0), new Vector2(4, 0), new Vector2(2, 1)), 4);
		Assert.Equal(5, Utility.DistanceLineSegmentToPoint(new Vector2(0, 0), new Vector2(4, 0), new Vector2(7, 4)), 4);
		Assert.Equal(0.316f, Utility.GetAdjustedVolume(0.5f), 3);
		var mesh = Utility.CreateQuadMesh();
		Utility.SetMeshColours(mesh, new Color(0.5f, 0.5f, 0.5f, 0.5f));
		// The additive 0.75 on red takes 0.5 up to 1.25, with no clamp to 1.
		Utility.SetMeshColoursAdditive(mesh, 0.75f, 0, 0, 0);
		Assert.Equal(1.25f, mesh.colors[3].r);
	}
}
