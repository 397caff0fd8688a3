/*
 * Shows fire on a ragdoll character in stages as fire damage grows, using four groups of particle
 * effects for the head, spine, hand and foot. Start looks up the shared SettingsController, zeroes
 * its FireDamage and stops every effect. Each frame, Update first moves every group onto either
 * the animated body or the ragdoll body, then lights at most one more group according to the
 * damage. The four State flags record which groups are lit; they are only ever set to true here,
 * so a group lights once and stays lit.
 */
using UnityEngine;
using RagdollGame.SettingsSystem;

namespace RagdollGame.AnimationSystem
{
    public class FireAnimation : MonoBehaviour
    {
		public AnimFollow.RagdollControl_AF RagdollControl_AFComponent;
		public FireParticleSystem HeadFireParticleSystem;
		public FireParticleSystem SpineFireParticleSystem;
		public FireParticleSystem HandFireParticleSystem;
		public FireParticleSystem FootFireParticleSystem;
		private SettingsController _settingsControllerComponent;
		public bool HeadState;
		public bool SpineState;
		public bool HandState;
		public bool FootState;

		/// <summary>
		/// Bundles one body part's four effects with the root object they sit under and the two
		/// bones it can follow; it is serializable so it can be filled in from the Inspector.
		/// </summary>
		[System.Serializable]
		public class FireParticleSystem
		{
			public GameObject BaseGameObject;
			public ParticleSystem BaseFire;
			public ParticleSystem CenterFire;
			public ParticleSystem Smoke;
			public ParticleSystem Sparks;
			public Transform MasterTransform;
			public Transform RagdollTransform;
		}

		// Use this for initialization
		void Start()
		{
			// If no object named SettingsController exists, GetComponent is called on null and
			// Start throws. The damage counter is reset so a new run begins with no fire shown.
			_settingsControllerComponent = GameObject.Find("SettingsController").GetComponent<SettingsController>();
			_settingsControllerComponent.FireDamage = 0;

			// Every effect is stopped and its emission turned off, so none shows until UpdateState
			// lights it.
			ResetParticleSystems();
		}

		// Update is called once per frame
		void Update()
		{
			UpdatePossitions();
			UpdateState();
		}
		private void UpdatePossitions()
		{
			UpdatePosition(HeadFireParticleSystem);
			UpdatePosition(SpineFireParticleSystem);
			UpdatePosition(HandFireParticleSystem);
			UpdatePosition(FootFireParticleSystem);
		}
		private void UpdatePosition(FireParticleSystem fireParticleSystem)
		{
			// While the ragdoll is not falling, the effects follow the animated master bone; once
			// it is falling, they follow the physical ragdoll bone, so the fire stays on the body
			// that is actually visible.
			if (!RagdollControl_AFComponent.falling)
			{
				fireParticleSystem.BaseGameObject.transform.position = fireParticleSystem.MasterTransform.transform.position;
			}
			else
			{
				fireParticleSystem.BaseGameObject.transform.position = fireParticleSystem.RagdollTransform.transform.position;
			}
		}
		private void UpdateState()
		{
			// Each band is a multiple of FireDamageLimit. With a limit of 10 and a damage of 25,
			// only the spine band [20, 30) matches. A part lights only on a frame when the damage
			// falls inside its band, so damage that skips past a band leaves that part unlit.
			// Damage of five times the limit or more lights nothing new. The else-if chain lights
			// at most one part per frame.
			if(_settingsControllerComponent.FireDamage >= _settingsControllerComponent.FireDamageLimit && _settingsControllerComponent.FireDamage < (_settingsControllerComponent.FireDamageLimit * 2) && HeadState == false)
			{
				EnableParticleSystem(HeadFireParticleSystem.BaseFire);
				EnableParticleSystem(HeadFireParticleSystem.CenterFire);
				EnableParticleSystem(HeadFireParticleSystem.Smoke);
				EnableParticleSystem(HeadFireParticleSystem.Sparks);
				HeadState = true;
			}
			else if(_settingsControllerComponent.FireDamage >= (_settingsControllerComponent.FireDamageLimit * 2) 
				&& _settingsControllerComponent.FireDamage < (_settingsControllerComponent.FireDamageLimit * 3)
				&& SpineState == false)
			{
				EnableParticleSystem(SpineFireParticleSystem.BaseFire);
				EnableParticleSystem(SpineFireParticleSystem.CenterFire);
				EnableParticleSystem(SpineFireParticleSystem.Smoke);
				EnableParticleSystem(SpineFireParticleSystem.Sparks);
				SpineState = true;
			}
			else if(_settingsControllerComponent.FireDamage >= (_settingsControllerComponent.FireDamageLimit * 3) 
				&& _settingsControllerComponent.FireDamage < (_settingsControllerComponent.FireDamageLimit * 4)
				&& HandState == false)
			{
				EnableParticleSystem(HandFireParticleSystem.BaseFire);
				EnableParticleSystem(HandFireParticleSystem.CenterFire);
				EnableParticleSystem(HandFireParticleSystem.Smoke);
				EnableParticleSystem(HandFireParticleSystem.Sparks);
				HandState = true;
			}
			else if(_settingsControllerComponent.FireDamage >= (_settingsControllerComponent.FireDamageLimit * 4) &&
				_settingsControllerComponent.FireDamage < (_settingsControllerComponent.FireDamageLimit * 5) 
				&& FootState == false)
			{
				EnableParticleSystem(FootFireParticleSystem.BaseFire);
				EnableParticleSystem(FootFireParticleSystem.CenterFire);
				EnableParticleSystem(FootFireParticleSystem.Smoke);
				EnableParticleSystem(FootFireParticleSystem.Sparks);
				FootState = true;
			}
		}
		private void ResetParticleSystems()
		{
			DisableParticleSystem(HeadFireParticleSystem.BaseFire);
			DisableParticleSystem(HeadFireParticleSystem.CenterFire);
			DisableParticleSystem(HeadFireParticleSystem.Smoke);
			DisableParticleSystem(HeadFireParticleSystem.Sparks);
			DisableParticleSystem(SpineFireParticleSystem.BaseFire);
			DisableParticleSystem(SpineFireParticleSystem.CenterFire);
			DisableParticleSystem(SpineFireParticleSystem.Smoke);
			DisableParticleSystem(SpineFireParticleSystem.Sparks);
			DisableParticleSystem(HandFireParticleSystem.BaseFire);
			DisableParticleSystem(HandFireParticleSystem.CenterFire);
			DisableParticleSystem(HandFireParticleSystem.Smoke);
			DisableParticleSystem(HandFireParticleSystem.Sparks);
			DisableParticleSystem(FootFireParticleSystem.BaseFire);
			DisableParticleSystem(FootFireParticleSystem.CenterFire);
			DisableParticleSystem(FootFireParticleSystem.Smoke);
			DisableParticleSystem(FootFireParticleSystem.Sparks);
		}
		/// <summary>
		/// Emission is switched back on before Play because DisableParticleSystem left it off.
		/// </summary>
		private void EnableParticleSystem(ParticleSystem particleSystem)
		{
			particleSystem.enableEmission = true;
			particleSystem.Play();
		}
		/// <summary>
		/// Playback is stopped first and emission is then switched off, reversing the order used in
		/// EnableParticleSystem.
		/// </summary>
		private void DisableParticleSystem(ParticleSystem particleSystem)
		{
				particleSystem.Stop();
				particleSystem.enableEmission = false;
		}
    }
}
