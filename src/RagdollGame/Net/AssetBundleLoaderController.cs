/*
 * Downloads a room or lightmap asset bundle for the active room from persistent storage and keeps
 * the instantiated asset across scene loads. Two flag sets in SettingsController drive it: an
 * unload flag per type makes the loader drop its bundle and instance and block loading, and
 * loading starts only when both the room and the lightmap allow flags are true. The first eligible
 * frame only fills in the path parts, a later frame starts the coroutine, and after success each
 * Update reports the type's loaded flag back to the settings.
 */
using UnityEngine;
using System.Collections;
using RagdollGame.SettingsSystem;
using RagdollGame.DebugSystem;

namespace RagdollGame.Net
{
	public class AssetBundleLoaderController : MonoBehaviour
	{
		public LogControllerInterface LogControllerInterfaceComponent;

		public AssetType Type;

		private Object _instance;
		private AssetBundle _assetBundle;

		private SettingsController _settingsControllerComponent;

		private Transform _transform;

		private string _platformPrefix = "file://";
		
		private int _lastID = -1;
		private int _currentID = -1;

		private bool _isSettingsInited;

		private bool _isAssetInited;

		private bool _isStartLoading;
		
		private string _assetBundlePathPrefix;
		private string _assetBundlePathPostfix;
		private string _assetBundleType;

		public bool IsAssetBundleLoaded;

		/// <summary>
		/// Keeps this loader, its bundle and its coroutine alive across scene changes.
		/// </summary>
		void Awake()
		{
			DontDestroyOnLoad(this.gameObject);
		}

		void Start()
		{
			AttachLogController();

			InitSettings();

			// Both unload flags are raised, so the first Update of each loader type clears its
			// allow flag and loading waits until both are set true again.
			_settingsControllerComponent.IsRoomAssetUnload = true;
			_settingsControllerComponent.IsLightmapAssetUnload = true;
		}

		void Update()
		{
			LoadAssetBundle();
		}

		void OnDestroy()
		{
			// Frees the bundle when this persistent object is finally destroyed.
			if(_assetBundle != null)
			{
				_assetBundle.Unload(true);
			}
		}

		private void AttachLogController()
		{
			_transform = gameObject.transform;

			LogController.LogControllerInterfaceComponent = LogControllerInterfaceComponent;
		}
		
		private void InitSettings()
		{
			_settingsControllerComponent = GameObject.Find("SettingsController").GetComponent<SettingsController>();

			_isSettingsInited = true;
		}

		private void LoadAssetBundle()
		{
			if(_isSettingsInited && (_settingsControllerComponent != null))
			{
				// Each loader answers only the unload flag of its own type.
				if(Type == AssetType.ROOM_TYPE && _settingsControllerComponent.IsRoomAssetUnload)
				{
					IsAssetBundleLoaded = false;

					_settingsControllerComponent.IsRoomAssetLoaded = false;

					_settingsControllerComponent.IsRoomAssetUnload = false;
					// Clearing the allow flag blocks every loader, of both types, until something
					// sets it true again.
					_settingsControllerComponent.IsRoomAssetAllowLoading = false;
					
					if(_assetBundle != null)
					{
						_assetBundle.Unload(true);
					}
					
					if(_instance != null)
					{
						Destroy(_instance);
					}
				}
				else if(Type == AssetType.LIGHTMAP_TYPE && _settingsControllerComponent.IsLightmapAssetUnload)
				{
					IsAssetBundleLoaded = false;
					
					_settingsControllerComponent.IsLightmapAssetLoaded = false;
					
					_settingsControllerComponent.IsLightmapAssetUnload = false;
					_settingsControllerComponent.IsLightmapAssetAllowLoading = false;
					
					if(_assetBundle != null)
					{
						_assetBundle.Unload(true);
					}
					
					if(_instance != null)
					{
						Destroy(_instance);
					}
				}

				if(!IsAssetBundleLoaded && _settingsControllerComponent.IsRoomAssetAllowLoading && _settingsControllerComponent.IsLightmapAssetAllowLoading)
				{
					if(!_isAssetInited)
					{
						if(Type == AssetType.ROOM_TYPE)
						{
							_assetBundlePathPrefix = "/assets/";
							_assetBundlePathPostfix = ".unity3d";
							_assetBundleType = "room";
						}
						else if(Type == AssetType.LIGHTMAP_TYPE)
						{
							_assetBundlePathPrefix = "/assets/";
							_assetBundlePathPostfix = ".unity3d";
							_assetBundleType = "lightmap";
						}

						_isAssetInited = true;
					}
					else
					{
						// _isStartLoading keeps the coroutine from starting again every frame
						// while a load is running.
						if(!_isStartLoading)
						{
							if(Type == AssetType.ROOM_TYPE)
							{
								StartCoroutine(LoadAssetBundle(_assetBundleType, _settingsControllerComponent.GetActiveRoomID()));
							}
							else if(Type == AssetType.LIGHTMAP_TYPE)
							{
								StartCoroutine(LoadAssetBundle(_assetBundleType, _settingsControllerComponent.GetActiveRoomID()));
							}

							_isStartLoading = true;
						}
					}
				}
			}

			// Repeated every frame while loaded, so the settings flag is restored even if
			// something else cleared it.
			if(IsAssetBundleLoaded)
			{
				if(Type == AssetType.ROOM_TYPE)
				{
					_settingsControllerComponent.IsRoomAssetLoaded = true;
				}
				else if(Type == AssetType.LIGHTMAP_TYPE)
				{
					_settingsControllerComponent.IsLightmapAssetLoaded = true;
				}
			}
		}
		
		private IEnumerator LoadAssetBundle(string type, int id)
		{
			// Unload(true) also releases every asset already loaded from that bundle.
			if(_assetBundle != null)
			{
				_assetBundle.Unload(true);
			}

			string path = _platformPrefix + Application.persistentDataPath + _assetBundlePathPrefix + type + id.ToString() + _assetBundlePathPostfix;

			LogController.LogDebug("LoadAssetBundle path = " + path, _transform);
			
			WWW www = new WWW(path);

			// Waits until the download finishes.
			yield return www;
			
			_assetBundle = www.assetBundle;
			
			// The asset inside the bundle must be named type plus id, like "room2". A missing or
			// corrupt file gives no bundle.
			AssetBundleRequest request = _assetBundle != null ? _assetBundle.LoadAsync(type + id.ToString(), typeof(GameObject)) : null;
			
			yield return request;
			
			// Without the bundle or its asset, the download is released and loading may start
			// again on a later frame.
			if(request == null || request.asset == null)
			{
				www.Dispose();
				_isStartLoading = false;
				yield break;
			}
			
			_instance = Instantiate(request.asset);
			
			// The instance survives scene loads and is destroyed only by this type's unload
			// branch.
			DontDestroyOnLoad(_instance);
			
			www.Dispose();
			
			IsAssetBundleLoaded = true;

			// Cleared on success as after a failed load above, so loading can start again.
			_isStartLoading = false;
		}
	}
}
