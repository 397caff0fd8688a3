/*
 * Loads the level, camera and light prefabs of the active room from Resources and places them at
 * the room's start transforms. Update watches SettingsController.ActiveRoom and, on a change,
 * clears the three loaded flags; the next InitRoom call then destroys each old instance and loads
 * the new one, while a call with the flags still set loads nothing. UnloadRoom destroys all three
 * and frees unused assets.
 */
using UnityEngine;
using System.Collections.Generic;
using RagdollGame.SettingsSystem;

namespace RagdollGame.LoaderSystem
{
	public class RoomLoaderController : MonoBehaviour
	{
		private SettingsController _settingsControllerComponent;

		private GameObject _loadedLevelSystem;
		private GameObject _loadedCameraSystem;
		private GameObject _loadedLightSystem;

		private bool _isLevelSystemLoaded;
		private bool _isCameraSystemLoaded;
		private bool _isLightSystemLoaded;

		/// <summary>
		/// -1 matches no room index, so the first Update after Start records ActiveRoom and marks
		/// all three systems for loading.
		/// </summary>
		private int _currentRoomID = -1;

		private bool _isSettingsControllerAttached;
		
		public GameObject MainMenuCamera;
		
		void Start()
		{
			_settingsControllerComponent = GameObject.Find("SettingsController").GetComponent<SettingsController>();

			_isSettingsControllerAttached = true;
		}

		void Update()
		{
			if(_isSettingsControllerAttached && (_currentRoomID != _settingsControllerComponent.ActiveRoom) )
			{
				_currentRoomID = _settingsControllerComponent.ActiveRoom;

				_isLevelSystemLoaded = false;
				_isCameraSystemLoaded = false;
				_isLightSystemLoaded = false;
			}
		}

		public void InitRoom()
		{
			InitRoom(_settingsControllerComponent.ActiveRoom);
		}

		public void UnloadRoom()
		{
			Unload(ref _loadedLevelSystem);
			Unload(ref _loadedCameraSystem);
			Unload(ref _loadedLightSystem);

			_isLevelSystemLoaded = false;
			_isLightSystemLoaded = false;
			_isCameraSystemLoaded = false;
			
			// Asks Unity to release loaded assets that no object references.
			Resources.UnloadUnusedAssets();
		}

		private void InitRoom(int roomId)
		{
			MainMenuCamera.SetActive(false);

			// LevelSystem
			if(!_isLevelSystemLoaded)
			{
				// IsLoading goes back to false only in the light branch below.
				_settingsControllerComponent.IsLoading = true;

				LoadCustomSystem
				(
					ref _loadedLevelSystem,
					_settingsControllerComponent.ActiveRoom,
					_settingsControllerComponent.LevelSystemPathPrefix,
					_settingsControllerComponent.LevelSystemPathPostfix,
					ref _isLevelSystemLoaded,
					_settingsControllerComponent.LevelSystemInitTransforms[_settingsControllerComponent.ActiveRoom]
				);
			}
			// CameraSystem
			if(!_isCameraSystemLoaded)
			{
				LoadCustomSystem
				(
					ref _loadedCameraSystem,
					_settingsControllerComponent.ActiveRoom,
					_settingsControllerComponent.CameraSystemPathPrefix,
					_settingsControllerComponent.CameraSystemPathPostfix,
					ref _isCameraSystemLoaded,
					_settingsControllerComponent.CameraSystemInitTransforms[_settingsControllerComponent.ActiveRoom]
				);
			}
			// LightSystem
			if(!_isLightSystemLoaded)
			{
				LoadCustomSystem
				(
					ref _loadedLightSystem,
					_settingsControllerComponent.ActiveRoom,
					_settingsControllerComponent.LightSystemPathPrefix,
					_settingsControllerComponent.LightSystemPathPostfix,
					ref _isLightSystemLoaded,
					_settingsControllerComponent.LightSystemInitTransforms[_settingsControllerComponent.ActiveRoom]
				);

				_settingsControllerComponent.IsLoading = false;
			}
		}

		private void LoadCustomSystem(ref GameObject instance, int id, string prefix, string postfix, ref bool isLoaded, SettingsController.InitTransform initTransform)
		{
			// The old instance is destroyed before loading so a room switch does not leave two
			// copies of a system.
			Unload(ref instance);

			// Room ids are 0-based and the path numbers 1-based: ActiveRoom 0 gives
			// ResourcesRoomScenePathPrefix + "1" + ResourcesRoomScenePathPostfix + prefix + "1" +
			// postfix.
			instance = (GameObject)Instantiate(Resources.Load(_settingsControllerComponent.ResourcesRoomScenePathPrefix + (id + 1).ToString() +
			                                               						_settingsControllerComponent.ResourcesRoomScenePathPostfix + 
			                                               						prefix + (id + 1).ToString() + postfix, typeof(GameObject)));

			instance.transform.position = initTransform.Position;
			instance.transform.rotation = initTransform.Rotation;

			// Setting the flag through ref lets InitRoom skip this system until Update or
			// UnloadRoom clears it.
			isLoaded = true;
		}

		private List<GameObject> FindGameObjectsByLayer(int layer)
		{
			// FindObjectsOfType returns only active objects, so inactive ones on the layer are not
			// found.
			var objects = FindObjectsOfType(typeof(GameObject)) as GameObject[];
			var result = new List<GameObject>();

			for(int i = 0; i < objects.Length; i++)
			{
				if(objects[i].layer == layer)
				{
					result.Add(objects[i]);
				}
			}

			// An empty result is returned as null, so callers must check for null rather than for
			// an empty list.
			if(result.Count == 0)
			{
				return null;
			}

			return result;
		}

		private void InstantiateProBuilderObjects()
		{
			List<GameObject> proBuilderObjectsCollider = FindGameObjectsByLayer(9);
			List<GameObject> proBuilderObjectsNoCollider = FindGameObjectsByLayer(13);

			if(proBuilderObjectsCollider != null)
			{
				foreach(GameObject gameObject_ in proBuilderObjectsCollider)
				{
					pb_Object pbObjectComponent = gameObject_.GetComponent<pb_Object>();
					
					if(pbObjectComponent)
					{
					}
				}
			}
			
			if(proBuilderObjectsNoCollider != null)
			{
				foreach(GameObject gameObject_ in proBuilderObjectsNoCollider)
				{
					pb_Object pbObjectComponent = gameObject_.GetComponent<pb_Object>();
					
					if(pbObjectComponent)
					{
					}
				}
			}
		}

		private void Unload(ref GameObject instance)
		{
			// Destroy removes the object at the end of the current frame; the field itself is not
			// cleared here.
			if(instance != null)
			{
				Destroy(instance);
			}
		}
	}
}
