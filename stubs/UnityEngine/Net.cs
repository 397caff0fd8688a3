// Stand-in for the game engine's web requests, asset bundles and network test. file:// reads the
// file, http(s):// fetches with HttpClient; a bundle in the stand-in format is a text file that
// names its assets, one a line, whose templates the host registered.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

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
		private readonly Task<(byte[], string)> _request;

		public WWW(string url)
		{
			_request = url.StartsWith("file://") ? Task.FromResult(ReadFile(url.Substring("file://".Length))) : Fetch(url);
		}

		private static (byte[], string) ReadFile(string path)
		{
			try { return (File.ReadAllBytes(path), null); }
			catch (Exception e) { return (new byte[0], e.Message); }
		}

		private static async Task<(byte[], string)> Fetch(string url)
		{
			try
			{
				using (HttpResponseMessage response = await _client.GetAsync(url))
				{
					byte[] body = await response.Content.ReadAsByteArrayAsync();
					return (body, response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
				}
			}
			catch (Exception e) { return (new byte[0], e.Message); }
		}

		public bool isDone { get { return _request.IsCompleted; } }
		public byte[] bytes { get { return _request.Result.Item1; } }
		public string error { get { return _request.Result.Item2; } }
		public AssetBundle assetBundle { get { return error == null ? new AssetBundle(Encoding.UTF8.GetString(bytes)) : null; } }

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
