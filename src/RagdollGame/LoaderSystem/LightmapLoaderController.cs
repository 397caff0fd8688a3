/*
 * Holds one set of dual lightmap textures per room and, when LoadLightmaps is called after Start
 * has found the SettingsController, installs the set at the ActiveRoom index.
 */
using UnityEngine;
using System.Collections.Generic;
using RagdollGame.SettingsSystem;

namespace RagdollGame.LoaderSystem
{
	public class LightmapLoaderController : MonoBehaviour
	{
		[System.Serializable]
		public class LightmapItem
		{
			public List<Texture2D> LightmapFar = new List<Texture2D>();
			public List<Texture2D> LightmapNear = new List<Texture2D>();
		}

		public List<LightmapItem> Lightmaps = new List<LightmapItem>();
		
		private SettingsController _settingsControllerComponent;

		void Start()
		{
			_settingsControllerComponent = GameObject.Find("SettingsController").GetComponent<SettingsController>();
		}

		public void LoadLightmaps()
		{
			int activeRoom = _settingsControllerComponent.ActiveRoom;

			// With ActiveRoom 1 and three far textures in Lightmaps[1], three entries are built,
			// entry i taking far and near texture i; the near list must be at least as long.
			LightmapData[] lightmapData = new LightmapData[ Lightmaps[activeRoom].LightmapFar.Count ];

			int id = 0;
			
			for(int i = 0; i < Lightmaps[activeRoom].LightmapFar.Count; i++)
			{
				lightmapData[i] = new LightmapData();
			}
			
			foreach(LightmapData data in lightmapData)
			{
				data.lightmapFar = Lightmaps[activeRoom].LightmapFar[id];
				data.lightmapNear = Lightmaps[activeRoom].LightmapNear[id];
				
				id++;
			}
			
			LightmapSettings.lightmapsMode = LightmapsMode.Dual;
			
			LightmapSettings.lightmaps = lightmapData;
		}
	}
}
