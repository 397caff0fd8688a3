/*
 * Shows the models of the selected victim and hides the rest. The four lists are parallel, indexed
 * by the victim id from SettingsController, and each entry needs a Body and a Head. InitModel
 * deactivates every model, then activates the victim's entries in all four lists; Update hides the
 * master and ragdoll heads once IsHideHead is set.
 */
using UnityEngine;
using System.Collections.Generic;
using RagdollGame.SettingsSystem;

namespace RagdollGame.LoaderSystem
{
	public class ModelLoaderController : MonoBehaviour
	{
		[System.Serializable]
		public class ModelGroup
		{
			public GameObject Body;
			public GameObject Head;
		}

		public List<ModelGroup> MasterModelList = new List<ModelGroup>();
		public List<ModelGroup> RagdollModelList = new List<ModelGroup>();

		public List<ModelGroup> FatalityMasterModelList = new List<ModelGroup>();
		public List<ModelGroup> FatalityRagdollModelList = new List<ModelGroup>();

		private SettingsController _settingsControllerComponent;
		/// <summary>
		/// Never cleared, so the Update check calls HideHead at most once per component.
		/// </summary>
		private bool _isHideHeadInited;

		void Start()
		{
			_settingsControllerComponent = GameObject.Find("SettingsController").GetComponent<SettingsController>();

			// InitModel runs from Start, so the settings must already hold the victim when this
			// object starts.
			InitModel();
		}

		void Update()
		{
			if(_settingsControllerComponent.IsHideHead && !_isHideHeadInited)
			{
				_isHideHeadInited = true;
				HideHead();
			}
		}

		public void InitModel()
		{
			DisableModels();

			// ActiveVictim must be a valid index in all four lists.
			int victimId = _settingsControllerComponent.ActiveVictim;

			InitModel(victimId);
		}

		private void InitModel(int victimId)
		{
			MasterModelList[victimId].Body.SetActive(true);
			MasterModelList[victimId].Head.SetActive(true);

			RagdollModelList[victimId].Body.SetActive(true);
			RagdollModelList[victimId].Head.SetActive(true);
			
			
			FatalityMasterModelList[victimId].Body.SetActive(true);
			FatalityMasterModelList[victimId].Head.SetActive(true);
			
			FatalityRagdollModelList[victimId].Body.SetActive(true);
			FatalityRagdollModelList[victimId].Head.SetActive(true);
		}

		private void DisableModels()
		{
			HideHead();

			HideBody();

			// The fatality lists are hidden here too, so a previous victim's fatality models do
			// not stay active after switching.
			foreach(List<ModelGroup> list in new[] { FatalityMasterModelList, FatalityRagdollModelList })
			{
				foreach(ModelGroup model in list)
				{
					model.Body.SetActive(false);
					model.Head.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Only the master and ragdoll lists are covered; the fatality heads keep their state.
		/// </summary>
		private void HideHead()
		{
			foreach(ModelGroup model in MasterModelList)
			{
				model.Head.SetActive(false);
			}
			
			foreach(ModelGroup model in RagdollModelList)
			{
				model.Head.SetActive(false);
			}
		}
		
		private void HideBody()
		{
			foreach(ModelGroup model in MasterModelList)
			{
				model.Body.SetActive(false);
			}
			
			foreach(ModelGroup model in RagdollModelList)
			{
				model.Body.SetActive(false);
			}
		}
	}
}
