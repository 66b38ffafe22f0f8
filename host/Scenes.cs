// What the editor's scene and prefab files would hold: the objects, children, components and field values
// that the scripts look up or read, built in code. Blank sprites; animation events only where a script waits.
using System;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>Registers every scene builder and the Resources the scripts load.</summary>
	public static void Register()
	{
		RegisterCommon();
		RegisterLevel();
		RegisterMenus();
		RegisterBoss();
	}

	/// <summary>A scene object (or, under an asset, part of that prefab) with the given components, added once it is placed.</summary>
	public static GameObject Obj(string name, Transform parent = null, params Type[] components)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		foreach (Type type in components) go.AddComponent(type);
		return go;
	}

	/// <summary>A prefab or asset: lives outside the scene, gets no messages, survives scene loads.</summary>
	public static GameObject Prefab(string name, params Type[] components)
	{
		GameObject go = EngineHost.Asset(name);
		foreach (Type type in components) go.AddComponent(type);
		return go;
	}

	/// <summary>Registers a prefab (or any asset) under a Resources path.</summary>
	public static T Resource<T>(string path, T asset) where T : UnityEngine.Object
	{
		EngineHost.RegisterResource(path, asset);
		return asset;
	}

	public static Sprite Blank(string name) => new Sprite(name);
}
