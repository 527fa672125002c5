using System;
using UnityEngine;

/// <summary>
/// What the scene and prefab tables write with: an object with its components and the fields an
/// inspector would set, as a scene file holds them.
/// </summary>
public static class Table
{
    public static GameObject Obj(string name, GameObject parent = null) { return Make(name, typeof(Transform), parent); }

    /// <summary>A UI object, with a RectTransform.</summary>
    public static GameObject Ui(string name, GameObject parent = null) { return Make(name, typeof(RectTransform), parent); }

    static GameObject Make(string name, Type transform, GameObject parent)
    {
        var go = new GameObject(name, transform);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }

    public static GameObject With<T>(this GameObject go, Action<T> set = null) where T : Component
    {
        T c = go.AddComponent<T>();
        set?.Invoke(c);
        return go;
    }

    public static GameObject At(this GameObject go, float x, float y)
    {
        go.transform.localPosition = new Vector3(x, y, go.transform.localPosition.z);
        return go;
    }

    public static GameObject Tagged(this GameObject go, string tag) { go.tag = tag; return go; }

    public static GameObject OnLayer(this GameObject go, string layer) { go.layer = LayerMask.NameToLayer(layer); return go; }

    public static T Get<T>(this GameObject go) { return go.GetComponent<T>(); }
}
