/*
 * Spawns four pooled effects through EffectHelper and follows their timelines frame by frame. They
 * are a charging burst, a stream that fires an energy bolt, a stripe whose trail travels to a
 * target, and a UI text floater. A Space press makes FXTestTrigger drive its own child floaters.
 * Every template is built inactive with its private fields set, so only the spawned copies run. At
 * the end every copy is inactive, the trail is cleared and the pool hands the same burst instance
 * back.
 */
using UnityEngine;
using Xunit;
using static FxFixture;
using static UnityEngine.EngineHost;
using Colour = BoardEffects.EffectColor;

public class FxEffectTests : GameTest
{
    private const EffectHelper.GameLayerType Board = EffectHelper.GameLayerType.GameLayer;

    [Fact]
    public void EffectsRunTheirTimelinesBackToThePoolAndTheTestTriggerFiresThem()
    {
        // PoolManager and EffectHelper share the Boot object, so SpawnFX and the final Spawn use
        // the same pool.
        EffectHelper helper = Make<PoolManager>("Boot", null, true).gameObject.AddComponent<EffectHelper>();
        SetFXProperty[] none = new SetFXProperty[0];
        ParticleSystemHelper[] noPs = new ParticleSystemHelper[0];
        var burst = Make<FXBurst>("Burst");
        Set(burst, "m_particlesChargeBurst", noPs, "m_particlesChargeLoop", Particles(burst.transform, "Loop"), "m_chargeTime", 0.5f,
            "m_particlesBurst", Particles(burst.transform, "Main"), "m_fxPropertySetters", none, "m_animationsToPlay", new Animation[0]);
        var bolt = Make<FXEnergyBolt>("Bolt");
        Transform b = bolt.transform;
        new GameObject("Node").transform.SetParent(b, false);
        // A linear force curve from 0 to 1; the bolt node is checked partway at 0.7 s and near its
        // target at 1.3 s.
        Set(bolt, "m_forceCurves", new[] { new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f)) },
            "m_trajectoryCurves", new[] { new AnimationCurve() }, "m_particlesChargeUp", Particles(b, "Up", 0.2f), "m_particlesCore", Particles(b, "Core"),
            "m_particlesTrail", Particles(b, "Trail"), "m_particlesHit", Particles(b, "Hit"), "m_fxPropertySetters", none, "m_animNode", b.Find("Node"));
        var stream = Make<FXStream>("Stream");
        Set(stream, "m_particlesStream", Particles(stream.transform, "Flow"), "m_fxPropertySetters", none,
            "m_boltFXPrefab", bolt.gameObject, "m_boltTime", 1f, "m_returnToPoolDelay", 0.5f);
        var stripe = Make<FXStripe>("Stripe");
        var trail = Make<TrailRenderer>("Trail", stripe.transform, true);
        Set(stripe, "m_trailRenderers", new[] { trail }, "m_targetPositions", new[] { new Vector3(0f, 5f) },
            "m_particlesBurst", noPs, "m_fxPropertySetters", none, "m_returnToPoolDelay", 0.5f);
        var harness = Make<FXTestTrigger>("Harness");
        Set(harness, "m_startPos", At(0f, 0f), "m_endPos", At(1f, 1f));
        FXTextFloater[] floaters = { Floater(harness.transform), Floater(harness.transform) };
        harness.gameObject.SetActive(true);
        Step();

        // Slot 4 is filled after DoBoltTowards spawns a bolt; FindObjectOfType skips the inactive
        // template, so it finds that copy.
        GameObject[] fx =
        {
            helper.SpawnFX(burst.gameObject, At(3f, 4f), null, Colour.Red, 1f, Board, 0),
            helper.SpawnFX(stream.gameObject, At(0f, 0f), null, Colour.Blue, 1f, Board, 0),
            helper.SpawnFX(stripe.gameObject, At(2f, 0f), null, Colour.None, 1f, Board, 0),
            helper.SpawnFX(Floater().gameObject, At(1f, 1f), null, Colour.Yellow, 0.5f, EffectHelper.GameLayerType.UILayerNormal, 5),
            null,
        };
        fx[1].GetComponent<FXStream>().DoBoltTowards(At(6f, 0f), Colour.Red);
        fx[4] = Object.FindObjectOfType<FXEnergyBolt>().gameObject;
        Transform node = fx[4].transform.Find("Node");
        trail = fx[2].GetComponentInChildren<TrailRenderer>();
        PressKey(KeyCode.Space);

        Assert.Equal(new Vector3(3f, 4f), fx[0].transform.position);
        Assert.True(Ps(fx[0], "Loop").isPlaying && Ps(fx[1], "Flow").isPlaying);
        Assert.Equal("+5", fx[3].GetComponentInChildren<tk2dTextMesh>().text);
        Color c = fx[3].GetComponentInChildren<tk2dSprite>().color;
        // The yellow tint shows as red and green both above blue.
        Assert.True(c.g > c.b && c.r > c.b);
        // The last SpawnFX argument becomes the object's layer.
        Assert.Equal(5, fx[3].layer);

        Advance(0.7f);
        Assert.All(floaters, f => Assert.Equal("+0", f.GetComponentInChildren<tk2dTextMesh>().text));
        // Past the 0.5 s charge time, the charge loop stops emitting and the main burst has
        // emitted 10 particles.
        Assert.False(Ps(fx[0], "Loop").enableEmission);
        Assert.Equal(10, Ps(fx[0], "Main").particleCount);
        Assert.True(Ps(fx[4], "Trail").isPlaying);
        Assert.InRange(node.position.x, 2.3f, 3.5f);
        // The stripe spawned at (2, 0) moves its trail toward the offset (0, 5), ending at (2, 5).
        Near(new Vector3(2f, 3.4f), trail.transform.position, 0.2f);
        Advance(0.6f);
        Near(new Vector3(6f, 0f), node.position, 0.3f);
        Assert.Equal(10, Ps(fx[4], "Hit").particleCount);
        Near(new Vector3(2f, 5f), trail.transform.position, 0.2f);
        // The stream runs until it is stopped. Another 1.1 s covers its 0.5 s return delay and the
        // other timelines.
        fx[1].GetComponent<FXStream>().StopEffect();
        Advance(1.1f);
        Assert.All(fx, f => Assert.False(f.activeSelf));
        Assert.Equal(0f, trail.time);
        // Spawn returns the burst copy that went back to the pool, not a new object.
        Assert.Same(fx[0], PoolManager.Instance.Spawn(burst.gameObject));
    }
}
