// Stand-in for the game engine's web requests, asset bundles and network test. file:// reads the
// file, http(s):// fetches with HttpClient; a bundle in the stand-in format is a text file that
// names its assets, one a line, whose templates the host registered.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public enum ConnectionTesterStatus
	{
		Error = -2,
		Undetermined = -1,
		PublicIPIsConnectable = 0,
		PublicIPPortBlocked = 1,
		PublicIPNoServerStarted = 2,
		LimitedNATPunchthroughPortRestricted = 3,
		LimitedNATPunchthroughSymmetric = 4,
		NATpunchthroughFullCone = 5,
		NATpunchthroughAddressRestrictedCone = 6
	}

	public static class Network
	{
		public static ConnectionTesterStatus TestConnection() { return Host.ConnectionStatus; }
	}

	public static class Caching
	{
		public static bool CleanCache() { return true; }
	}

	public class WWW : IDisposable
	{
		private static readonly HttpClient _client = new HttpClient();
		private readonly byte[] _bytes = new byte[0];
		private readonly string _error;

		// Frames here run faster than real time, so the request is done at once.
		public WWW(string url)
		{
			try
			{
				if (url.StartsWith("file://"))
					_bytes = File.ReadAllBytes(url.Substring("file://".Length));
				else
				{
					using (HttpResponseMessage response = _client.GetAsync(url).GetAwaiter().GetResult())
					{
						_bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
						if (!response.IsSuccessStatusCode)
							_error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e) { _error = e.Message; }
		}

		public bool isDone { get { return true; } }
		public byte[] bytes { get { return _bytes; } }
		public string error { get { return _error; } }
		public AssetBundle assetBundle { get { return _error == null ? new AssetBundle(Encoding.UTF8.GetString(_bytes)) : null; } }

		public void Dispose() { }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset;
	}

	public class AssetBundle : Object
	{
		private readonly string[] _names;

		internal AssetBundle(string text)
		{
			_names = text.Split('\n').Select(line => line.Trim()).Where(line => line.Length > 0).ToArray();
		}

		public AssetBundleRequest LoadAsync(string name, Type type)
		{
			Object asset = null;
			if (_names.Contains(name) && Engine.BundleAssets.TryGetValue(name, out Object template) && type.IsInstanceOfType(template))
				asset = template;
			return new AssetBundleRequest { asset = asset, isDone = true };
		}

		public void Unload(bool unloadAllLoadedObjects) { }
	}
}
