// Stand-in for 2D Toolkit's sprite animation (tk2dSpriteAnimator, tk2dSpriteAnimation,
// tk2dSpriteAnimationClip, tk2dSpriteAnimationFrame): clips are lists of frames played at their
// frame rate by Update, nothing is drawn; written for this project, not the toolkit's code.
using System;
using UnityEngine;

[Serializable]
public class tk2dSpriteAnimationFrame
{
    public int spriteId;
}

[Serializable]
public class tk2dSpriteAnimationClip
{
    public enum WrapMode
    {
        Loop,
        Once
    }

    public string name = "";
    public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
    public float fps = 30f;
    public WrapMode wrapMode = WrapMode.Loop;
}

public class tk2dSpriteAnimation : MonoBehaviour
{
    public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

    public tk2dSpriteAnimationClip GetClipByName(string clipName)
    {
        foreach (tk2dSpriteAnimationClip clip in clips)
        {
            if (clip != null && clip.name == clipName)
            {
                return clip;
            }
        }
        return null;
    }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    [SerializeField]
    private tk2dSpriteAnimation m_library;

    [SerializeField]
    private tk2dSpriteAnimationClip m_defaultClip;

    private tk2dSpriteAnimationClip m_currentClip;
    private float m_clipTime;
    private bool m_playing;

    public tk2dSpriteAnimation Library
    {
        get { return m_library; }
        set { m_library = value; }
    }

    public tk2dSpriteAnimationClip DefaultClip
    {
        get { return m_defaultClip; }
        set { m_defaultClip = value; }
    }

    public tk2dSpriteAnimationClip CurrentClip
    {
        get { return m_currentClip; }
    }

    public bool IsPlaying(tk2dSpriteAnimationClip clip)
    {
        return m_playing && m_currentClip == clip;
    }

    public bool IsPlaying(string clipName)
    {
        return m_playing && m_currentClip != null && m_currentClip.name == clipName;
    }

    public bool Playing
    {
        get { return m_playing; }
    }

    public int CurrentFrame
    {
        get
        {
            int count = FrameCount(m_currentClip);
            return count == 0 ? 0 : Mathf.Min((int)m_clipTime, count - 1);
        }
    }

    public void Play()
    {
        Play(m_currentClip ?? m_defaultClip);
    }

    public void Play(string clipName)
    {
        tk2dSpriteAnimationClip clip = m_library != null ? m_library.GetClipByName(clipName) : null;
        if (clip == null && m_defaultClip != null && m_defaultClip.name == clipName)
        {
            clip = m_defaultClip;
        }
        if (clip == null)
        {
            Debug.LogError("tk2dSpriteAnimator: no clip named " + clipName);
            return;
        }
        Play(clip);
    }

    public void Play(tk2dSpriteAnimationClip clip)
    {
        m_currentClip = clip;
        m_clipTime = 0f;
        m_playing = clip != null;
    }

    public void Stop()
    {
        m_playing = false;
    }

    // Shows frame currFrame (wrapped into the clip) of the current clip, or of the default one.
    public void SetFrame(int currFrame)
    {
        if (m_currentClip == null)
        {
            m_currentClip = m_defaultClip;
        }
        int count = FrameCount(m_currentClip);
        if (count == 0)
        {
            return;
        }
        int frame = currFrame % count;
        if (frame < 0)
        {
            frame += count;
        }
        m_clipTime = frame;
    }

    private void Update()
    {
        if (!m_playing)
        {
            return;
        }
        int count = FrameCount(m_currentClip);
        if (count == 0)
        {
            m_playing = false;
            return;
        }
        m_clipTime += Time.deltaTime * m_currentClip.fps;
        if (m_clipTime >= count)
        {
            if (m_currentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop)
            {
                m_clipTime %= count;
            }
            else
            {
                m_clipTime = count - 1;
                m_playing = false;
            }
        }
    }

    private static int FrameCount(tk2dSpriteAnimationClip clip)
    {
        return clip == null || clip.frames == null ? 0 : clip.frames.Length;
    }
}
