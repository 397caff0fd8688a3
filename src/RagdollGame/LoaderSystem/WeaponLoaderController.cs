/*
 * Keeps one weapon from WeaponList active, the one at SettingsController.ActiveWeapon, which must
 * be a valid index. Start selects it, and Update re-selects it whenever the settings raise the
 * reactivation flag.
 */
using System.Collections.Generic;
using UnityEngine;
using RagdollGame.SettingsSystem;

namespace RagdollGame.LoaderSystem
{
	public class WeaponLoaderController : MonoBehaviour
	{
		public List<GameObject> WeaponList = new List<GameObject>();

		void Start()
		{
			DisableWeapons();

			InitWeapon(GameObject.Find("SettingsController").GetComponent<SettingsController>().ActiveWeapon);
		}

		void Update()
		{
			SettingsController settingsController = GameObject.Find("SettingsController").GetComponent<SettingsController>();

			// Set when the fatality swaps the active weapon.
			if(settingsController.IsWeaponReactivate)
			{
				// The flag is cleared before re-selecting, so each request is handled once.
				settingsController.IsWeaponReactivate = false;
				InitWeapon();
			}
		}

		public void InitWeapon()
		{
			DisableWeapons();

			InitWeapon(GameObject.Find("SettingsController").GetComponent<SettingsController>().ActiveWeapon);
		}

		private void InitWeapon(int weaponID)
		{
			WeaponList[weaponID].SetActive(true);
		}

		private void DisableWeapons()
		{
			foreach(GameObject obj in WeaponList)
			{
				obj.SetActive(false);
			}
		}
	}
}
