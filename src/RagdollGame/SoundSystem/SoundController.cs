/*
 * Each frame, turns this object's AudioSource on or off to follow SoundsEnabled on the shared
 * settings component.
 */
namespace RagdollGame.SoundSystem
{
	using RagdollGame.SettingsSystem;
    using UnityEngine;
	
    public class SoundController : MonoBehaviour
    {
        private SettingsController _settingsControllerComponent;

        private void Start()
        {
            // Throws if no object named "SettingsController" exists when Start runs, because Find
            // then returns null.
            this._settingsControllerComponent = GameObject.Find("SettingsController").GetComponent<SettingsController>();
        }
        
        
		//--------------
		// Runs every frame
        private void Update()
        {
			// Check whether sounds are enable
            if (this._settingsControllerComponent.SoundsEnabled)
            {
				// Enable sounds
				this.gameObject.audio.enabled = true;
            }
            else
            {
				// Disable sounds
				this.gameObject.audio.enabled = false;
            }
        }
    }
}
