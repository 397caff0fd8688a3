namespace RagdollGame.SettingsSystem
{
    using UnityEngine;
	
    /// <summary>
    /// Keeps exactly one SettingsController object. The first loader creates it under
    /// SettingsSystemGameObject; a later loader finds it and removes its own
    /// SettingsSystemGameObject instead.
    /// </summary>
    public class SettingsLoader : MonoBehaviour
    {
        /// <summary>
        /// Must be assigned. It becomes the parent of a newly created controller, or is destroyed
        /// when a controller already exists.
        /// </summary>
        public GameObject SettingsSystemGameObject;
		

        // Holds reference to SettingsController game object
        private GameObject _settingsControllerGameObject;
        

        // Use this for initialization
        private void Awake()
        {
			// Find SettingsController game object
			this._settingsControllerGameObject = GameObject.Find("SettingsController");
			
			// Cehck whether theere are GameObjects
			if (this._settingsControllerGameObject == null)
			{
				// Creat SettingsController game object
				this._settingsControllerGameObject = new GameObject("SettingsController");
				
				// Attach SettingsController script
				this._settingsControllerGameObject.AddComponent<SettingsController>();
			}
			else
			{
				// Destroy parent game object that is already in scene
				Destroy(this.SettingsSystemGameObject);
				
				// Break out to avoid making parent the same game object
				return;
			}
			
			// Attach game object to this parent by hierarchy
			this._settingsControllerGameObject.transform.parent = this.SettingsSystemGameObject.transform;
		}
    }
}
