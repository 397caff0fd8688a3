namespace RagdollGame.SoundSystem
{
    using RagdollGame.SettingsSystem;
    using UnityEngine;

    /// <summary>
    /// Copies MusicEnabled onto this object's AudioSource every frame, so a toggle takes effect on
    /// the next frame. The object needs an AudioSource.
    /// </summary>
    public class MusicController : MonoBehaviour
    {
        public SettingsController SettingsControllerComponent;


        /// <summary>
        /// The SettingsController object must already exist here; otherwise Find returns null and
        /// this line throws.
        /// </summary>
        private void Start()
        {
			// Find settings controller component
			this.SettingsControllerComponent = GameObject.Find("SettingsController").GetComponent<SettingsController>();
        }
					
		
		//--------------
		// Runs every frame
        private void Update()
        {
			// Check whether music is enable
			if (this.SettingsControllerComponent.MusicEnabled)
            {
				// Enable music
				this.gameObject.audio.enabled = true;
            }
            else
			{
				// Disable music
				this.gameObject.audio.enabled = false;
            }
        }
    }
}
