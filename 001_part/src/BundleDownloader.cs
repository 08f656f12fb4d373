using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Loads scenes and assets. Asset bundles are off in this build (UseBundles is false): every scene
/// is in the build, and a bundle asked for is read from Resources instead, under the resolution
/// folder with the bundle's path less its extension (e.g. "prefabs/atlas_april.assetbundle" gives
/// "hirez/prefabs/atlas_april"). Each Load* call does its work at once and returns an enumerator
/// that callers may yield on.
/// </summary>
public static class BundleDownloader
{
	private const string BundleExtension = ".assetbundle";

	// The Resources asset standing in for the bundle whose callback is running.
	private static UnityEngine.Object resourceAsset = null;

	public static bool UseBundles
	{
		get { return false; }
	}

	/// <summary>
	/// True when the scene can be loaded by name now. Without bundles every scene is in the build.
	/// </summary>
	public static bool SceneLoaded(string sceneName)
	{
		return !UseBundles;
	}

	/// <summary>
	/// Makes a scene loadable, then calls back. Without bundles the scene is already in the build,
	/// so the callback runs at once.
	/// </summary>
	public static IEnumerator LoadSceneBundle(string sceneName, Action callback)
	{
		if (callback != null)
			callback();
		return Finished();
	}

	public static void UnloadSceneBundle(string sceneName, bool unloadAllLoadedObjects)
	{
		// Without bundles a scene holds no bundle, so there is nothing to let go.
	}

	/// <summary>
	/// Leaves the scene sceneLeft for sceneToLoad, which loads at the end of the frame.
	/// </summary>
	public static void LoadLevelWithProgress(string sceneToLoad, string sceneLeft)
	{
		Debug.Log("LoadLevelWithProgress: " + sceneLeft + " -> " + sceneToLoad);
		UnloadSceneBundle(sceneLeft, true);
		Application.LoadLevel(sceneToLoad);
	}

	/// <summary>
	/// Loads the bundle at path and calls back with its name and the bundle. Without bundles the
	/// asset comes from Resources and the bundle passed is null: LoadPrefabFromBundle inside the
	/// callback gives that asset.
	/// </summary>
	public static IEnumerator LoadBundle(string path, Action<string, AssetBundle> callback, bool keepLoaded = false)
	{
		string resourcePath = ResourcePath(path);
		UnityEngine.Object asset = Resources.Load(resourcePath);
		if (asset == null)
			Debug.LogError("BundleDownloader: couldn't find " + resourcePath + " in resources");

		UnityEngine.Object outerAsset = resourceAsset;
		resourceAsset = asset;
		try
		{
			if (callback != null)
				callback(path, null);
		}
		finally
		{
			resourceAsset = outerAsset;
		}
		return Finished();
	}

	/// <summary>
	/// The prefab a bundle holds: its main asset, or, for the Resources stand-in of a bundle (null),
	/// the asset loaded for the callback now running.
	/// </summary>
	public static GameObject LoadPrefabFromBundle(AssetBundle bundle)
	{
		if (bundle != null)
			return bundle.mainAsset as GameObject;
		return resourceAsset as GameObject;
	}

	public static void UnloadBundle(string bundleName, bool unloadAllLoadedObjects)
	{
		// Without bundles the assets belong to Resources, which keeps them; any name, or null,
		// is accepted.
	}

	public static void ReleaseAssets(string bundleName)
	{
		// As UnloadBundle: nothing is held for a name, and null is accepted.
	}

	private static string ResourcePath(string bundlePath)
	{
		string path = bundlePath;
		if (path.EndsWith(BundleExtension))
			path = path.Substring(0, path.Length - BundleExtension.Length);
		return RezPicker.DirName + "/" + path;
	}

	private static IEnumerator Finished()
	{
		yield break;
	}
}
