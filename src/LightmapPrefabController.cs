/*
 * Applies the LightmapFar and LightmapNear textures as the scene's dual lightmaps. Update waits
 * until a SettingsController is found, then on a later frame loads the lightmaps once;
 * OnLevelWasLoaded clears the flag so the next level gets them again.
 */
using UnityEngine;
using System.Collections.Generic;
using RagdollGame.SettingsSystem;

public class LightmapPrefabController : MonoBehaviour
{
	public List<Texture2D> LightmapFar = new List<Texture2D>();
	public List<Texture2D> LightmapNear = new List<Texture2D>();

	private SettingsController _settingsControllerComponent;

	private bool _isSettingsInited;
	private bool _isLoadedLightmaps;

	void OnLevelWasLoaded()
	{
		_isLoadedLightmaps = false;
	}
	
	void Update()
	{			
		if(_isSettingsInited == false)
		{
			_settingsControllerComponent = GameObject.Find("SettingsController").GetComponent<SettingsController>();
			
			if(_settingsControllerComponent != null)
			{
				_isSettingsInited = true;
			}
		}
		else
		{
			if(_isLoadedLightmaps == false)
			{
				LoadLightmaps();
				
				_isLoadedLightmaps = true;
			}
		}
	}

	public void LoadLightmaps()
	{
		int activeRoom = _settingsControllerComponent.ActiveRoom;
		
		// Entry i pairs LightmapFar[i] with LightmapNear[i], so LightmapNear needs at least as
		// many textures as LightmapFar.
		LightmapData[] lightmapData = new LightmapData[ LightmapFar.Count ];
		
		int id = 0;
		
		for(int i = 0; i < LightmapFar.Count; i++)
		{
			lightmapData[i] = new LightmapData();
		}
		
		foreach(LightmapData data in lightmapData)
		{
			data.lightmapFar = LightmapFar[id];
			data.lightmapNear = LightmapNear[id];
			
			id++;
		}
		
		// Dual mode makes Unity use both the far and the near texture of each entry.
		LightmapSettings.lightmapsMode = LightmapsMode.Dual;
		
		LightmapSettings.lightmaps = lightmapData;
	}
}
