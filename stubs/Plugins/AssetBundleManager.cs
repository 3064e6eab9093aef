// Stand-in for the AssetBundleManager plugin: downloads asset bundles with WWW, keeps them by URL and version, and
// reports DownloadProgress / DownloadNetworkError to the object that asked for the download.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps each downloaded bundle in memory, keyed by its URL with the version appended. A failed
/// download sends the WWW error, or "bad bundle" when there is none, and stores nothing, so a later
/// call downloads again.
/// </summary>
public static class AssetBundleManager
{
	static readonly Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();

	static string Key(string url, int version) { return url + version; }

	public static AssetBundle getAssetBundle(string url, int version)
	{
		AssetBundle bundle;
		return bundles.TryGetValue(Key(url, version), out bundle) ? bundle : null;
	}

	public static IEnumerator downloadAssetBundle(string url, int version, GameObject downloader)
	{
		if (bundles.ContainsKey(Key(url, version))) yield break;
		WWW www = WWW.LoadFromCacheOrDownload(url, version);
		while (!www.isDone)
		{
			if (downloader != null) downloader.SendMessage("DownloadProgress", www.progress, SendMessageOptions.DontRequireReceiver);
			yield return null;
		}
		AssetBundle bundle = www.error == null ? www.assetBundle : null;
		if (bundle == null)
		{
			if (downloader != null) downloader.SendMessage("DownloadNetworkError", www.error ?? "bad bundle", SendMessageOptions.DontRequireReceiver);
			yield break;
		}
		bundles[Key(url, version)] = bundle;
		if (downloader != null) downloader.SendMessage("DownloadProgress", 1f, SendMessageOptions.DontRequireReceiver);
	}

	public static void Unload(string url, int version, bool allObjects)
	{
		AssetBundle bundle;
		if (!bundles.TryGetValue(Key(url, version), out bundle)) return;
		bundle.Unload(allObjects);
		bundles.Remove(Key(url, version));
	}
}
