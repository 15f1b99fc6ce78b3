using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using BridaFen.Common.Singleton;

/// <summary>
/// Remote images shared by every RemoteTexture. A texture is downloaded once, kept in memory while
/// someone uses it (each GetTexture adds a user, each ReturnTexture removes one) and saved on disk
/// (the secondary cache) so a later launch reads it from there. GetTexture requests run one after
/// the other, GetTextureParallel ones at once. CleanUnused drops the textures nobody uses.
/// </summary>
public class RemoteTextureCache : HeavySingleton<RemoteTextureCache>
{
	private const string CACHE_FOLDER = "remote_textures";
	// What the engine gives for an image that can't be had.
	private const int MISSING_SIZE = 8;

	private class Entry {
		public Texture2D texture;
		public int users;
	}

	private class Request {
		public int number;
		public string url;
		public Action<Texture2D> callback;
	}

	private Dictionary<string, Entry> _cache = new Dictionary<string, Entry>();
	private HashSet<string> _loading = new HashSet<string>();
	private LinkedList<Request> _queue = new LinkedList<Request>();
	private int _lastRequestNumber = 0;
	private bool _queueRunning = false;
	private event Action _onClean;

	public static int GetTexture(string url, Action<Texture2D> callback) {
		Request request = new Request { number = ++instance._lastRequestNumber, url = url, callback = callback };
		instance._queue.AddLast(request);
		if (!instance._queueRunning) {
			instance.StartCoroutine(instance.runQueue());
		}
		return request.number;
	}

	public static void GetTextureParallel(string url, Action<Texture2D> callback) {
		instance.StartCoroutine(instance.load(url, true, callback));
	}

	/// <summary>
	/// Drops a GetTexture request still waiting its turn; its callback won't run.
	/// </summary>
	public static void CancelRequest(int requestNumber) {
		LinkedListNode<Request> node = instance._queue.First;
		while (node != null) {
			if (node.Value.number == requestNumber) {
				instance._queue.Remove(node);
				return;
			}
			node = node.Next;
		}
	}

	public static bool IsMatch(string url, Texture2D texture) {
		Entry entry;
		return texture != null && instance._cache.TryGetValue(url, out entry) && entry.texture == texture;
	}

	/// <summary>
	/// Gives back one use of the texture cached for url; false if none is cached.
	/// </summary>
	public static bool ReturnTexture(string url) {
		Entry entry;
		if (string.IsNullOrEmpty(url) || !instance._cache.TryGetValue(url, out entry)) {
			return false;
		}
		entry.users--;
		return true;
	}

	/// <summary>
	/// Gives back one use of a cached texture; a texture the cache doesn't hold belongs to the
	/// caller alone and is destroyed.
	/// </summary>
	public static bool ReturnTexture(Texture2D texture) {
		if (texture == null) {
			return false;
		}
		foreach (Entry entry in instance._cache.Values) {
			if (entry.texture == texture) {
				entry.users--;
				return true;
			}
		}
		UnityEngine.Object.Destroy(texture);
		return false;
	}

	/// <summary>
	/// Loads the image into the memory cache without keeping a use of it.
	/// </summary>
	public static void CacheThis(string url, Action callback = null) {
		instance.StartCoroutine(instance.load(url, false, t => {
			if (callback != null) {
				callback();
			}
		}));
	}

	/// <summary>
	/// Downloads the image into the secondary cache only, unless it is there already.
	/// </summary>
	public static void DownloadAndSave(string url, Action callback = null) {
		instance.StartCoroutine(instance.downloadAndSave(url, callback));
	}

	public static void SubscribeToCleanEvent(Action action) {
		instance._onClean += action;
	}

	public static void CleanUnused() {
		List<string> unused = new List<string>();
		foreach (KeyValuePair<string, Entry> pair in instance._cache) {
			if (pair.Value.users <= 0) {
				unused.Add(pair.Key);
			}
		}
		foreach (string url in unused) {
			UnityEngine.Object.Destroy(instance._cache[url].texture);
			instance._cache.Remove(url);
		}
		Log.Info(">>>RemoteTextureCache.CleanUnused:: Deleted {0} Textures", unused.Count);
		if (instance._onClean != null) {
			instance._onClean();
		}
	}

	public static void CleanSecondaryCache() {
		string folder = cacheFolder;
		if (Directory.Exists(folder)) {
			Directory.Delete(folder, true);
		}
	}

	private static string cacheFolder {
		get { return Path.Combine(Application.persistentDataPath, CACHE_FOLDER); }
	}

	private static string cachePath(string url) {
		return Path.Combine(cacheFolder, HashUtility.SHA1Sum(url));
	}

	private IEnumerator runQueue() {
		_queueRunning = true;
		while (_queue.Count > 0) {
			Request request = _queue.First.Value;
			_queue.RemoveFirst();
			yield return StartCoroutine(load(request.url, true, request.callback));
		}
		_queueRunning = false;
	}

	/// <summary>
	/// Answers from memory, else from the secondary cache, else from the network. Requests for an
	/// url already loading wait for that load.
	/// </summary>
	private IEnumerator load(string url, bool use, Action<Texture2D> callback) {
		if (!_cache.ContainsKey(url)) {
			if (_loading.Contains(url)) {
				do {
					yield return null;
				} while (_loading.Contains(url));
			} else {
				_loading.Add(url);
				yield return StartCoroutine(downloadAndSave(url, null));
				string path = cachePath(url);
				_cache[url] = new Entry { texture = decode(File.Exists(path) ? File.ReadAllBytes(path) : null) };
				_loading.Remove(url);
			}
		}
		Entry entry = _cache[url];
		if (use) {
			entry.users++;
		}
		if (callback != null) {
			callback(entry.texture);
		}
	}

	private IEnumerator downloadAndSave(string url, Action callback) {
		string path = cachePath(url);
		if (!File.Exists(path)) {
			WWW www = new WWW(url);
			yield return www;
			if (www.error == null) {
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllBytes(path, www.bytes);
			} else {
				Log.WarningNoTrace(">>>RemoteTextureCache.DownloadAndSave:: {0}: {1}", url, www.error);
			}
		}
		if (callback != null) {
			callback();
		}
	}

	/// <summary>
	/// Nothing is drawn here, so a texture keeps only its size, read from a PNG header; anything
	/// else gives the small stand-in texture of a failed image.
	/// </summary>
	private static Texture2D decode(byte[] bytes) {
		if (bytes != null && bytes.Length >= 24 && bytes[0] == 0x89 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G') {
			return new Texture2D(bigEndian(bytes, 16), bigEndian(bytes, 20));
		}
		return new Texture2D(MISSING_SIZE, MISSING_SIZE);
	}

	private static int bigEndian(byte[] bytes, int offset) {
		return (bytes[offset] << 24) | (bytes[offset + 1] << 16) | (bytes[offset + 2] << 8) | bytes[offset + 3];
	}
}
