/*
 * Exercises the bottle effects. SetLiquidAngle turns the static EngineHost sensor inputs (gravity,
 * acceleration, rotation rate) into a gravity direction, bump flags, a glint value and a wrapping
 * frame count. BottleLiquidController uses those to rotate its liquid with a lag and to write
 * wave, swish and alpha values into the mesh's vertex colours. StencilValueHolder gives
 * neighbouring bottles different stencil materials. The helpers build objects inactive, set
 * private fields through Set and only then activate them, so set-up runs with every field in
 * place. Step and Advance move frames and time.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static FxFixture;
using static UnityEngine.EngineHost;

public class FxBottleTests : GameTest
{
	/// <summary>
	/// The reader is created active with a bump threshold of 1.5. Every push in these tests has a
	/// magnitude of at least 2.
	/// </summary>
	private static SetLiquidAngle Device() => Set(Make<SetLiquidAngle>("Device", null, true), "m_bumpThresholdValue", 1.5f);

	// Stencil, liquid and bubbles; the shader is supported.
	private static BottleLiquidController Bottle(float x)
	{
		BottleLiquidController bottle = Make<BottleLiquidController>("Bottle");
		bottle.transform.position = new Vector3(x, 0f);
		// The children start active under an inactive bottle. Activating the bottle last lets its
		// set-up see the liquid mesh and renderers already wired.
		MeshRenderer liquid = Make<MeshRenderer>("Liquid", bottle.transform, true);
		// Four vertices are enough, because the checks read only vertex 0.
		liquid.gameObject.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new Vector3[4] };
		Set(bottle, "m_liquidTransform", liquid.transform, "m_complexShader", Shader.Find("Liquid"), "m_stencilRenderers",
			new Renderer[] { Make<MeshRenderer>("Stencil", bottle.transform, true), liquid, Make<MeshRenderer>("Bubbles", bottle.transform, true) });
		bottle.gameObject.SetActive(true);
		return bottle;
	}

	// The device reader, the stencil materials and a bottle settled upright.
	private static BottleLiquidController MapBottle()
	{
		Device();
		StencilValueHolder holder = Make<StencilValueHolder>("Stencils");
		Material m = new Material(Shader.Find("Stencil"));
		Set(holder, "m_sourceMaterialStencil", m, "m_sourceMaterialLiquid", m, "m_sourceMaterialLiquidComplex", m, "m_bubbleMaterial", m);
		holder.gameObject.SetActive(true);
		// The holder gets one frame before any bottle exists, so StencilValueHolder.Instance is
		// there for the bottles to use.
		Step();
		BottleLiquidController bottle = Bottle(0f);
		Advance(2f);
		return bottle;
	}

	/// <summary>
	/// Reads vertex 0's colour; the tests check it channel by channel for the wave, swish and alpha
	/// values.
	/// </summary>
	private static Color Colour(BottleLiquidController b) => b.transform.Find("Liquid").GetComponent<MeshFilter>().sharedMesh.colors[0];

	private static Vector3 LiquidUp(BottleLiquidController b) => b.transform.Find("Liquid").rotation * Vector3.up;

	[Fact]
	public void DeviceGivesGravityBumpsGlintAndAWrappingFrameCount()
	{
		SetLiquidAngle device = Device();
		// Tilted: the reading holds gravity, so a shake across gravity is a horizontal bump.
		GyroGravity = new Vector3(0.6f, -0.8f);
		Acceleration = new Vector3(2.2f, 0.4f);
		Step();
		Near(new Vector3(0.6f, -0.8f), device.GetGravPos());
		Assert.True(device.WasHorizontalBump() && !device.WasVerticalBump());

		// Flat: straight down. A push along gravity is a vertical bump, across it a horizontal one.
		GyroGravity = new Vector3(0.1f, -0.1f, -0.99f);
		Acceleration = new Vector3(0f, -2f);
		Step();
		// With z at -0.99 the reading collapses to exactly Vector3.down.
		Assert.Equal(Vector3.down, device.GetGravPos());
		Assert.True(device.WasVerticalBump() && !device.WasHorizontalBump());
		Acceleration = new Vector3(2f, 0f);
		GyroRotationRate = new Vector3(0f, -5f);
		Step();
		Assert.True(device.WasHorizontalBump() && !device.WasVerticalBump());

		// Three steps plus 124 frames bring the counter to 127, and the next frame wraps it to 0.
		Advance(124 * Frame, Frame);
		Assert.Equal(0.01f, device.GetGlintDirectionNormalized());
		Assert.Equal(127, device.GetFrameCount());
		Step();
		Assert.Equal(0, device.GetFrameCount());
	}

	[Fact]
	public void LiquidLagsGravityShowsWavesAndSwishAndNeighboursGetOtherStencils()
	{
		// The bottle at x 0 and the one at x 92 take different slots among the first four. The
		// second bottle at x 0 takes the first bottle's slot plus four.
		BottleLiquidController bottle = MapBottle(), neighbour = Bottle(92f), second = Bottle(0f);
		bottle.SetLiquidAlphaVal(0.7f);
		GyroGravity = new Vector3(0.6f, -0.8f);
		Step();
		// After one frame the liquid has only begun to turn, so up.x lies between -0.4 and -0.01.
		// It reaches -0.6 after three seconds.
		Assert.InRange(LiquidUp(bottle).x, -0.4f, -0.01f);
		// Blue moves off 0.5 while tilting; 0.5 is the value shown by a bottle at rest after it is
		// re-enabled.
		Assert.NotEqual(0.5f, Colour(bottle).b);
		Advance(3f);
		Near(new Vector3(-0.6f, 0.8f), LiquidUp(bottle), 0.01f);

		// A push of magnitude 2 along gravity, then 0.3 s of plain down, leaves red between 0.25
		// and 0.45. Alpha keeps the 0.7 set earlier.
		Acceleration = new Vector3(1.2f, -1.6f);
		Step();
		Acceleration = Vector3.down;
		Advance(0.3f);
		Color c = Colour(bottle);
		Assert.InRange(c.r, 0.25f, 0.45f);
		Assert.Equal(0.7f, c.a);

		// Each bottle's stencil material is matched against the holder's eight materials to find
		// its index.
		int[] refs = new[] { bottle, neighbour, second }.Select(b => Enumerable.Range(0, 8).First(i =>
			StencilValueHolder.Instance.GetStencilMaterial(i) == b.transform.Find("Stencil").GetComponent<Renderer>().sharedMaterial)).ToArray();
		Assert.True(refs[0] < 4 && refs[1] < 4 && refs[0] != refs[1]);
		Assert.Equal(refs[0] + 4, refs[2]);
	}

	[Fact]
	public void KickStartsAnIdleWaveBeforeRestartingAnEarlyOne()
	{
		BottleLiquidController bottle = MapBottle();
		// The second kick, 0.2 s after the first, takes an idle wave, so the first wave's red
		// value keeps its progress.
		bottle.KickAny();
		Advance(0.2f);
		bottle.KickAny();
		Step();
		Assert.InRange(Colour(bottle).r, 0.2f, 0.3f);
		Assert.InRange(Colour(bottle).g, 0.02f, 0.05f);

		// None idle: the first early wave starts over.
		bottle.KickAny();
		Step();
		Assert.InRange(Colour(bottle).r, 0f, 0.05f);
	}

	[Fact]
	public void ReenabledBottleStartsWithoutTheLastKickAndADestroyedOneTakesItsMesh()
	{
		BottleLiquidController bottle = MapBottle();
		// Left() kicks the liquid. Switching the object off and on drops that kick, so the liquid
		// points straight up and blue reads 0.5.
		bottle.Left();
		bottle.gameObject.SetActive(false);
		bottle.gameObject.SetActive(true);

		Assert.Equal(0f, LiquidUp(bottle).x, 3);
		Assert.Equal(0.5f, Colour(bottle).b, 3);

		Mesh mesh = bottle.transform.Find("Liquid").GetComponent<MeshFilter>().sharedMesh;
		// Destroying the bottle destroys its mesh too. The engine's == null reports the destroyed
		// mesh once a frame has run.
		Object.Destroy(bottle.gameObject);
		Step();
		Assert.True(mesh == null);
	}

	[Fact]
	public void GlintFrogOrbitAndCameraMatrixFollowTheirSources()
	{
		Device();
		// Both clips have 16 frames. The glint starts on frame 8 and, after a second of positive
		// rotation rate, reaches the last frame, 15.
		tk2dSpriteAnimator glint = Make<tk2dSpriteAnimator>("Glint", null, true), frog = Make<tk2dSpriteAnimator>("Frog", null, true);
		glint.DefaultClip = frog.DefaultClip = new tk2dSpriteAnimationClip { frames = new tk2dSpriteAnimationFrame[16] };
		Set(glint.gameObject.AddComponent<GlintController>(), "m_rotationalGlintAnim", glint);
		FrogAnim hop = Set(frog.gameObject.AddComponent<FrogAnim>(), "m_spriteToAnim", frog);
		Transform moon = new GameObject("Moon").transform;
		Set(Make<RotateAndOffset>("Orbit", null, true), "m_toRotate", moon, "m_offsetLength", 2f);
		Camera cam = Make<Camera>("Camera", null, true);
		cam.gameObject.AddComponent<Camera2WorldMatrix>();

		Step();
		Assert.Equal(8, glint.CurrentFrame);
		Assert.Equal(cam.cameraToWorldMatrix, Shader.GetGlobalMatrix("_Camera2World"));

		GyroRotationRate = new Vector3(0f, 5f);
		Advance(1f);
		Assert.Equal(15, glint.CurrentFrame);
		hop.Hop();
		Assert.True(frog.Playing);
		// The orbit angle is the elapsed time t, so up is (-sin t, cos t). The moon sits 2 units
		// along up, with its own up matching.
		Vector3 up = new Vector3(-Mathf.Sin(Time.time), Mathf.Cos(Time.time), 0f);
		Near(up * 2f, moon.localPosition);
		Near(up, moon.rotation * Vector3.up);
	}
}
