/*
 * Plays the get-up clip once each time maxForce on AnimFollow_AF passes through the band between
 * 0.8 and 1, then waits for maxForce to go above 1 before it can play again.
 */
namespace RagdollGame.SoundSystem
{
    using UnityEngine;
	using AnimFollow;
	
    public class GetupSoundController : MonoBehaviour
    {
        public AudioClip GetupSound;


        private AnimFollow_AF _animFollowComponent;

        private bool _soundPlayed = false;

        private void Start()
		{
			// Find animation follow script
			this._animFollowComponent = GetComponent<AnimFollow_AF>();
		}
        
        //------------------

		
        private void Update()
        {
            // Both bounds are exclusive, so at exactly 1 nothing plays and nothing resets.
            if (this._animFollowComponent.maxForce > 0.8 && this._animFollowComponent.maxForce < 1f && !this._soundPlayed)
            {
                if ((this.gameObject.audio != null) && (this.GetupSound != null))
                {
                    this.gameObject.audio.PlayOneShot(this.GetupSound);
                }

                // The flag is set even when no AudioSource or clip exists, so the clip is not
                // tried again until the force goes above 1.
                this._soundPlayed = true;
            }

            if (this._animFollowComponent.maxForce > 1)
            {
                this._soundPlayed = false;
            }
        }
    }
}
