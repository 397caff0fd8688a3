/*
 * Accumulates a ragdoll's score from weapon impacts and blowtorch damage. HandleCollision, called
 * by ScorePartController, and BlowTorchDamage add into a pending _lastHit and record its position
 * and a critical flag. ResetHit plays a hit or critical sound, adds the pending value to _score
 * when it reaches 5, and publishes the total to SettingsController.CurrentScore. Coefficients come
 * from SettingsController, and stopping the counting blocks all scoring.
 */
using UnityEngine;

namespace RagdollGame.ScoreSystem
{
    public class ScoreController : MonoBehaviour 
    {
        public ParticleSystem BloodParticleSystem;
        
        private RagdollGame.SettingsSystem.SettingsController _settingsControllerComponent;
        private RagdollGame.SoundSystem.HitSoundController _hitSoundControllerComponent;
        /// <summary>
        /// When false, HandleCollision and BlowTorchDamage return at once.
        /// </summary>
        private bool _isCounting = true;
        private ParticleSystem _bloodClonedParticleSystem;
        private float _score = 0.0f;
        /// <summary>
        /// _getHit and _lastHit hold one pending hit between scoring calls and ResetHit, so several
        /// collisions before a reset add up into one _lastHit.
        /// </summary>
        private bool _getHit = false;
        private float _lastHit = 0.0f;
        private Vector3 _lastHitPosition;
        private float _mininalScore = 1.0f;
        private float _minimalVelocity = 5.0f;
        /// <summary>
        /// A Weapon collision must exceed this speed to score, while _minimalVelocity only divides
        /// the speed. Speeds between 2.5 and 5 therefore give a multiplier below 1.
        /// </summary>
        private float _minimalWeaponVelocity = 2.5f;
        
        private bool _isLastHitCritical = false;

	    private void Start()
        {
            // GameObject.Find returns null when no object has this name, and the chained
            // GetComponent would then throw.
            _settingsControllerComponent = GameObject.Find("SettingsController").GetComponent<RagdollGame.SettingsSystem.SettingsController>();

            _hitSoundControllerComponent = GetComponent<RagdollGame.SoundSystem.HitSoundController>();
        }

        public void StartCounting()
        {
            _isCounting = true;
        }

        public void StopCounting()
        {
            _isCounting = false;
        }

        public float GetScore()
        {
            return _score;
        }

        public bool IsGetHit()
        {
            return _getHit;
        }

        public void ResetHit()
        {
            if (_isLastHitCritical)
            {
                _hitSoundControllerComponent.PlayCriticalSound();
            }
            else
            {
                _hitSoundControllerComponent.PlayHitSound();
            }

            // Pending hits below 5 add nothing to _score but still count toward FireDamage. With
            // ActiveWeapon 4, a pending 4.6 adds 0 to the score and 4 to FireDamage.
            if (_lastHit >= 5.0f)
            {
                _score += _lastHit;
            }

            _getHit = false;
            _isLastHitCritical = false;

            if (_settingsControllerComponent.ActiveWeapon == 4)
            {
                // The cast truncates, so a pending 12.9 adds 12.
                _settingsControllerComponent.FireDamage += (int)_lastHit;
            }

            _lastHit = 0.0f;

            _settingsControllerComponent.CurrentScore = (int) _score;
        }

        public float GetLastHit()
        {
            return _lastHit;
        }

        public void HandleCollision(Collision collision)
        {
            if (! _isCounting)
            {
                return;
            }
            // Each contact point scores on its own with the same collision speed, so three
            // contacts add three times as much.
            for(int i = 0; i != collision.contacts.Length; i ++)
            {
                GameObject otherColliderGameObject = collision.contacts[i].otherCollider.gameObject;
                GameObject thisColliderGameObject = collision.contacts[i].thisCollider.gameObject;

                // A contact is skipped only when both of its colliders are tagged Player.
                if (otherColliderGameObject.tag != "Player" || thisColliderGameObject.tag != "Player")
                {
                    ScorePartController scorePartControllerOther = otherColliderGameObject.GetComponent<ScorePartController>();
                    ScorePartController scorePartControllerThis = thisColliderGameObject.GetComponent<ScorePartController>();
                    float scoreMultiplier = 1.0f;
                    
                    if (scorePartControllerOther != null)
                    {
                        // The multipliers of both parts combine: 2 on one side and 1.5 on the
                        // other give 3.
                        scoreMultiplier *= scorePartControllerOther.Multiplier;
                    }
                    
                    if (scorePartControllerThis != null)
                    {
                        scoreMultiplier *= scorePartControllerThis.Multiplier;
                    }

                    // Collision.collider is the other object's collider, so only impacts from
                    // something tagged Weapon, faster than 2.5, score.
                    if (collision.relativeVelocity.magnitude > _minimalWeaponVelocity && collision.collider.tag == "Weapon")
                    {
                        // A relative speed of 10 gives a multiplier of 2.
                        float multiplier = collision.relativeVelocity.magnitude / _minimalVelocity;

                        int fatalityCoeff = 1;
                        if (_settingsControllerComponent.FatalityStarted)
                        {
                            // Fatality counts twice: once as the factor 10 here and again through
                            // BonusScoreCoeffs[2] in specialCoeff.
                            fatalityCoeff = 10;
                        }
                        
                        float specialCoeff = 1.0f;
                        if (_settingsControllerComponent.IsRecordingVideo)
                        {
                            specialCoeff *= _settingsControllerComponent.RecordingVideoScoreCoeff;
                        }
                        
                        if (_settingsControllerComponent.SlowMotionStarted)
                        {
                            specialCoeff *= _settingsControllerComponent.BonusScoreCoeffs[0];
                        }
                        
                        if (_settingsControllerComponent.RapidHitsStarted)
                        {
                            specialCoeff *= _settingsControllerComponent.BonusScoreCoeffs[1];
                        }
                        
                        if (_settingsControllerComponent.FatalityStarted)
                        {
                            specialCoeff *= _settingsControllerComponent.BonusScoreCoeffs[2];
                        }
                        

                        // Take speed 10, a part multiplier of 2, room coefficient 1, weapon
                        // coefficient 1.5 and no bonuses: this adds 2 × 2 × 1 × 1 × 1 × 1.5 × 1 =
                        // 6. ActiveRoom and ActiveWeapon must be valid indexes, and
                        // BonusScoreCoeffs needs at least three entries.
                        _lastHit += multiplier * scoreMultiplier * _mininalScore * fatalityCoeff
                            *  _settingsControllerComponent.RoomsScoreCoeffs[_settingsControllerComponent.ActiveRoom]
                                * _settingsControllerComponent.WeaponScoreCoeffs[_settingsControllerComponent.ActiveWeapon]
                                * specialCoeff;
                        _lastHitPosition = collision.contacts[i].point;

                        // The critical test ignores the room, weapon and bonus coefficients: speed
                        // 10 with part multiplier 4 gives 8, which exceeds 7.5.
                        if (multiplier * scoreMultiplier * fatalityCoeff > 7.5f)
                        {
                            // Blood spawns only for the first critical contact of a pending hit,
                            // facing against the contact normal, and _isLastHitCritical stays set
                            // until ResetHit.
                            if (! _isLastHitCritical && BloodParticleSystem != null)
                            {
                                _bloodClonedParticleSystem = Instantiate(BloodParticleSystem, collision.contacts[i].point, Quaternion.LookRotation(-collision.contacts[i].normal)) as ParticleSystem;
                                _bloodClonedParticleSystem.Play();

                                // This destroys the cloned GameObject after 5 seconds.
                                Destroy(_bloodClonedParticleSystem.gameObject, 5.0f);
                            }
                            _isLastHitCritical = true;
                        }

                        _getHit = true;
                    }
                }
            }
        }

        public void BlowTorchDamage(float damage, float criticalLevel, Vector3 position)
        {
            if (! _isCounting)
            {
                return;
            }

            // Both factors stay 1, so damage takes the place of a weapon hit's speed ratio in the
            // same formula.
            float multiplier = 1.0f;
            
            float scoreMultiplier = 1.0f;
            
            int fatalityCoeff = 1;
            if (_settingsControllerComponent.FatalityStarted)
            {
                fatalityCoeff = 10;
            }
            
            float specialCoeff = 1.0f;
            if (_settingsControllerComponent.IsRecordingVideo)
            {
                specialCoeff *= _settingsControllerComponent.RecordingVideoScoreCoeff;
            }
            
            if (_settingsControllerComponent.SlowMotionStarted)
            {
                specialCoeff *= _settingsControllerComponent.BonusScoreCoeffs[0];
            }
            
            if (_settingsControllerComponent.RapidHitsStarted)
            {
                specialCoeff *= _settingsControllerComponent.BonusScoreCoeffs[1];
            }
            
            if (_settingsControllerComponent.FatalityStarted)
            {
                specialCoeff *= _settingsControllerComponent.BonusScoreCoeffs[2];
            }

            _lastHit += damage * multiplier * scoreMultiplier * fatalityCoeff
                *  _settingsControllerComponent.RoomsScoreCoeffs[_settingsControllerComponent.ActiveRoom]
                    * _settingsControllerComponent.WeaponScoreCoeffs[_settingsControllerComponent.ActiveWeapon]
                      * specialCoeff;
            _lastHitPosition = position;
            // Unlike HandleCollision, this compares the whole pending _lastHit, with all
            // coefficients applied, against the caller's criticalLevel, and spawns no blood.
            if (_lastHit >= criticalLevel)
            {
                _isLastHitCritical = true;
            }
            _getHit = true;
        }

        public Vector3 GetLastHitPosition()
        {
            return _lastHitPosition;
        }

        public bool IsLastHitCritical()
        {
            return _isLastHitCritical;
        }
    }
}
