namespace RagdollGame.SettingsSystem
{
    using UnityEngine;
	
	/// <summary>
	/// The first copy renames itself with the marker. Later copies with the same base name find the
	/// marked one and destroy themselves.
	/// </summary>
	public class SettingsSystem : MonoBehaviour
	{
		private string _settingsNameMarker = " [Inited]";


		private void Awake()
		{
			// Prevent self destoying of the setting system (settings loader) when
			// the game scene has being changed
			DontDestroyOnLoad(this.gameObject);

			// Check whether an inited settings system already exists and destroy
			// this one if so
			if (GameObject.Find(this.gameObject.name + this._settingsNameMarker))
			{
				// Destroy game object
				Destroy(this.gameObject);
			}
			else
			{
				// Modify game object's name
				this.gameObject.name += this._settingsNameMarker;
			}
		}
	}
}
