/*
 * Static helpers for effect tests: make single-component objects, wire particle helpers and text
 * floaters through GameTest.Set, place marker points, find child particle systems by name and
 * compare vectors within a tolerance.
 */
using UnityEngine;
using Xunit;

// Builds objects as a scene or prefab holds them.
public static class FxFixture
{
    /// <summary>
    /// One frame at 30 per second, used with Advance to step frame by frame.
    /// </summary>
    public const float Frame = 1f / 30f;

    public static T Make<T>(string name, Transform parent = null, bool active = false) where T : Component
    {
        GameObject go = new GameObject(name);
        // Because the object is inactive before AddComponent, the component's Awake and OnEnable
        // wait until the caller activates it.
        go.SetActive(active);
        go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    public static ParticleSystemHelper[] Particles(Transform parent, string name, float lifeTime = 1f)
    {
        ParticleSystem ps = Make<ParticleSystem>(name, parent, true);
        ps.startLifetime = lifeTime;
        return new[] { GameTest.Set(ps.gameObject.AddComponent<ParticleSystemHelper>(), "m_particleSystems", new[] { ps }) };
    }

    public static ParticleSystem Ps(GameObject fx, string name) => fx.transform.Find(name).GetComponent<ParticleSystem>();

    public static Transform At(float x, float y)
    {
        Transform t = new GameObject("Point").transform;
        t.position = new Vector3(x, y, 0f);
        return t;
    }

    public static FXTextFloater Floater(Transform parent = null)
    {
        // A floater with no parent is an inactive template; one under a parent is active at once.
        FXTextFloater floater = Make<FXTextFloater>("Floater", parent, parent != null);
        SetFXProperty label = Make<SetFXProperty>("Label", floater.transform, true);
        GameTest.Set(label, "m_valueTexts", new[] { label.gameObject.AddComponent<tk2dTextMesh>() }, "m_sprites", new tk2dBaseSprite[] { label.gameObject.AddComponent<tk2dSprite>() });
        return GameTest.Set(floater, "m_valueSetters", new[] { label });
    }

    public static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
    {
        // Compares total distance rather than each axis; the failure message prints the actual
        // vector.
        Assert.True(Vector3.Distance(expected, actual) < tolerance, actual + " is off");
    }
}
