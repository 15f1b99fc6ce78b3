// Stand-in for 2D Toolkit's sprite animation (tk2dSpriteAnimator, tk2dSpriteAnimation,
// tk2dSpriteAnimationClip, tk2dSpriteAnimationFrame): the animator keeps the clip it plays, runs its
// frames on the frame loop at the clip's rate and raises AnimationCompleted when a clip that plays once
// runs out. Nothing is drawn.
using System;
using UnityEngine;

public class tk2dSpriteAnimationFrame
{
}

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

/// <summary>A library of clips.</summary>
public class tk2dSpriteAnimation : MonoBehaviour
{
    public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

    /// <summary>The index of the clip of that name, or -1.</summary>
    public int GetClipIdByName(string name)
    {
        for (int i = 0; i < clips.Length; i++)
            if (clips[i] != null && clips[i].name == name)
                return i;
        return -1;
    }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    [SerializeField] tk2dSpriteAnimation library;
    [SerializeField] int defaultClipId;

    tk2dSpriteAnimationClip currentClip;
    bool playing;
    float clipTime;

    /// <summary>Raised when a clip that plays once has shown its last frame.</summary>
    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

    public tk2dSpriteAnimation Library
    {
        get { return library; }
        set { library = value; }
    }

    public tk2dSpriteAnimationClip CurrentClip
    {
        get { return currentClip; }
    }

    public bool Paused { get; set; }

    /// <summary>Frames per second of the playing clip.</summary>
    public float ClipFps { get; set; }

    /// <summary>Plays the last played clip, or the library's default clip.</summary>
    public void Play()
    {
        tk2dSpriteAnimationClip clip = currentClip;
        if (clip == null && library != null && defaultClipId >= 0 && defaultClipId < library.clips.Length)
            clip = library.clips[defaultClipId];
        Play(clip);
    }

    public void Play(string name)
    {
        int id = library == null ? -1 : library.GetClipIdByName(name);
        if (id < 0)
        {
            Debug.LogError("Unable to find clip named '" + name + "' in library");
            return;
        }
        Play(library.clips[id]);
    }

    public void Play(tk2dSpriteAnimationClip clip)
    {
        if (clip == null)
            return;
        currentClip = clip;
        ClipFps = clip.fps;
        clipTime = 0f;
        Paused = false;
        playing = true;
    }

    public void Stop()
    {
        playing = false;
    }

    void Update()
    {
        if (!playing || Paused || currentClip == null)
            return;
        clipTime += Time.deltaTime * ClipFps;
        int frameCount = currentClip.frames.Length;
        if (currentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop)
        {
            if (frameCount > 0)
                clipTime %= frameCount;
        }
        else if (clipTime >= frameCount)
        {
            playing = false;
            if (AnimationCompleted != null)
                AnimationCompleted(this, currentClip);
        }
    }
}
