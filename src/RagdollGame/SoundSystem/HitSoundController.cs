/*
 * Plays the normal or critical hit clip as a one-shot on this object's AudioSource, so overlapping
 * hits do not cut each other off.
 */
namespace RagdollGame.SoundSystem
{
    using UnityEngine;
	
    public class HitSoundController : MonoBehaviour
    {
        public AudioClip _hitSount;

        public AudioClip _criticalHitSound;
		

        /// <summary>
        /// Play usual hit sound
        /// </summary>
        public void PlayHitSound()
        {
            this.PlaySound(this._hitSount);
        }
				

		/// <summary>
		/// Play critical hit sound
        /// </summary>
        public void PlayCriticalSound()
		{
	        this.PlaySound(this._criticalHitSound);
		}
		
		
		//----------------
		
		
		private void PlaySound(AudioClip sound)
        {
            // A missing clip or AudioSource makes the call do nothing.
            if ((sound != null) && (this.gameObject.audio != null))
            {
                this.gameObject.audio.PlayOneShot(sound);
            }
        }
    }
}
