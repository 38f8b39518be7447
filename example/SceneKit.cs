// Small helpers that lay out a scene from the game's classes, as the editor would.
using System;
using UnityEngine;

public static class SceneKit
{
    public const int TilesLayer = 8, ObjectsLayer = 9, InteractuableLayer = 10, ButtonsLayer = 11, NonPassableLayer = 12, FountainLayer = 13;

    /// <summary>A new object under the parent, at the given local position.</summary>
    public static GameObject Make(string name, Transform parent = null, float x = 0f, float y = 0f, int layer = 0)
    {
        return Place(new GameObject(name), parent, x, y, layer);
    }

    /// <summary>A new UI object, with a RectTransform.</summary>
    public static GameObject MakeUI(string name, Transform parent = null, float x = 0f, float y = 0f)
    {
        return Place(new GameObject(name, typeof(RectTransform)), parent, x, y, 0);
    }

    static GameObject Place(GameObject go, Transform parent, float x, float y, int layer)
    {
        go.layer = layer;
        if (parent != null)
            go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    public static T Add<T>(this GameObject go) where T : Component
    {
        return go.AddComponent<T>();
    }

    public static BoxCollider2D Box(this GameObject go, float width, float height, float offsetX = 0f, float offsetY = 0f)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.offset = new Vector2(offsetX, offsetY);
        return box;
    }

    public static CircleCollider2D Circle(this GameObject go, float radius)
    {
        CircleCollider2D circle = go.AddComponent<CircleCollider2D>();
        circle.radius = radius;
        return circle;
    }

    /// <summary>An animator whose states play the given clips.</summary>
    public static Animator Animated(this GameObject go, params AnimationClip[] clips)
    {
        Animator animator = go.AddComponent<Animator>();
        animator.clips.AddRange(clips);
        return animator;
    }

    /// <summary>A clip of the given length that calls each named method at its time.</summary>
    public static AnimationClip Clip(string name, float length, params (float time, string function)[] events)
    {
        var clip = new AnimationClip { name = name, length = length };
        foreach (var e in events)
            clip.AddEvent(new AnimationEvent { time = e.time, functionName = e.function });
        return clip;
    }

    /// <summary>A blank placeholder for the art.</summary>
    public static Sprite Art(string name)
    {
        return new Sprite { name = name };
    }

    public static T Asset<T>(string name) where T : ScriptableObject, new()
    {
        return new T { name = name };
    }

    public static int Mask(params int[] layers)
    {
        int mask = 0;
        foreach (int layer in layers)
            mask |= 1 << layer;
        return mask;
    }

    /// <summary>The sound manager, with a clip for each name the scripts play.</summary>
    public static MusicManager Sound(params string[] clipNames)
    {
        GameObject go = Make("MusicManager");
        MusicManager music = go.Add<MusicManager>();
        music.musicSource = go.Add<AudioSource>();
        music.effectsSource = go.Add<AudioSource>();
        music.clips = Array.ConvertAll(clipNames, n => new AudioClip { name = n });
        return music;
    }

    /// <summary>A pool of inactive copies of the given template.</summary>
    public static ObjectPool Pool(string poolName, GameObject prefab, int size)
    {
        GameObject go = Make("Pool_" + poolName);
        ObjectPool pool = go.Add<ObjectPool>();
        pool.poolName = poolName;
        pool.prefab = prefab;
        pool.size = size;
        prefab.SetActive(false);
        return pool;
    }
}
