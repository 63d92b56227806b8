// Stand-in for 2D Toolkit's sprites, text mesh, camera and sprite animator: they hold what is set
// on them, nothing is drawn; written for this project, not the toolkit's code.
using System;
using UnityEngine;

// src/ names this namespace in a `using` only.
namespace tk2dRuntime.TileMap
{
    public static class TileMapNamespace
    {
    }
}

public class tk2dBaseSprite : MonoBehaviour
{
    [SerializeField]
    private Color m_color = Color.white;

    public Color color
    {
        get { return m_color; }
        set { m_color = value; }
    }

    // There is no sprite collection here, so every name is taken (and nothing is drawn with it).
    public bool SetSprite(string spriteName)
    {
        return true;
    }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dTextMesh : MonoBehaviour
{
    [SerializeField]
    private string m_text = "";

    public string text
    {
        get { return m_text; }
        set { m_text = value; }
    }

    public void Commit()
    {
    }
}

public class tk2dCamera : MonoBehaviour
{
    [SerializeField]
    private float m_zoomFactor = 1f;

    // A real property: HOTween tweens it by name.
    public float ZoomFactor
    {
        get { return m_zoomFactor; }
        set { m_zoomFactor = value; }
    }
}

[Serializable]
public class tk2dSpriteAnimationFrame
{
}

[Serializable]
public class tk2dSpriteAnimationClip
{
    public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
}

// Frames do not advance by themselves (src only starts the default clip or picks a frame).
public class tk2dSpriteAnimator : MonoBehaviour
{
    [SerializeField]
    private tk2dSpriteAnimationClip m_defaultClip;

    public tk2dSpriteAnimationClip DefaultClip
    {
        get { return m_defaultClip; }
        set { m_defaultClip = value; }
    }

    public bool Playing { get; private set; }
    public int CurrentFrame { get; private set; }

    public void Play()
    {
        Playing = m_defaultClip != null;
        CurrentFrame = 0;
    }

    // Wraps currFrame into the default clip's frames.
    public void SetFrame(int currFrame)
    {
        int count = m_defaultClip == null ? 0 : m_defaultClip.frames.Length;
        CurrentFrame = count == 0 ? 0 : ((currFrame % count) + count) % count;
    }
}
