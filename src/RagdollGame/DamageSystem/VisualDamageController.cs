/*
 * Swaps the active victim's material texture for a more damaged one as the critical damage count
 * in the shared SettingsController crosses the HitNumbers thresholds, and plays random screams
 * from that victim's clips. Update watches CriticalDamageAmount; a change reloads the texture
 * through LoadVictimTexture and restarts the main scream timer, and screams play only while that
 * timer is within NoKickScreamTimerLimit seconds of the last change. Both timers advance only
 * while the game is started and not paused, loading or finished. Start must find an object named
 * SettingsController, since every other method reads from it.
 */
using System;
using System.Collections.Generic;
using RagdollGame.DebugSystem;
using RagdollGame.SettingsSystem;
using UnityEngine;

namespace RagdollGame.DamageSystem
{
    public class VisualDamageController : MonoBehaviour
    {
        public List<VictimScream> VictimScreams;
        public HitNumbers HitNumbersComponent;
        /// <summary>
        /// Materials indexed by ActiveVictim; LoadTexture replaces the main texture of the active
        /// one only.
        /// </summary>
        public List<Material> Victims;
        /// <summary>
        /// Seconds after the last change of critical damage during which screams may still play.
        /// </summary>
        public int NoKickScreamTimerLimit = 4;

        private SettingsController _settingsControllerComponent = null;
        /// <summary>
        /// Starts at -1 so the first Update always sees a change and loads the texture, because
        /// Start sets the amount to 0.
        /// </summary>
        private int _lastCriticalDamageAmount = -1;
        /// <summary>
        /// Starting at 3 means the first scream can only be clip 0, 1 or 2, because
        /// GenerateRandomScreamID rejects a repeat of the last ID.
        /// </summary>
        private int _lastScreamID = 3;
        private float _mainScreamTimer = 0.0f;
        private float _screamTimer = 0.0f;
        private int _minRandomValue = 0;
        private int _maxRandomValue = 4;
        private float _minRangeScreamTimer = 2.0f;
        private float _maxRangeScreamTimer = 3.5f;

        private void Start()
        {
            _settingsControllerComponent = GameObject.Find("SettingsController").GetComponent<SettingsController>();
            _settingsControllerComponent.CriticalDamageAmount = 0;

            // In room 3 every threshold is halved with integer division, so the defaults 3, 6, 9,
            // 12, 15 become 1, 3, 4, 6, 7.
            if (_settingsControllerComponent.ActiveRoom == 3)
            {
                HitNumbersComponent.FirstHitNumber = HitNumbersComponent.FirstHitNumber/2;
                HitNumbersComponent.SecondHitNumber = HitNumbersComponent.SecondHitNumber/2;
                HitNumbersComponent.ThirdHitNumber = HitNumbersComponent.ThirdHitNumber/2;
                HitNumbersComponent.FourthHitNumber = HitNumbersComponent.FourthHitNumber/2;
                HitNumbersComponent.FifthHitNumber = HitNumbersComponent.FifthHitNumber/2;
            }

            Reset();
        }


        private void Update()
        {
            if (_settingsControllerComponent.IsStarted && !_settingsControllerComponent.IsPaused && !_settingsControllerComponent.IsLoading && !_settingsControllerComponent.IsFinished)
            {
                _mainScreamTimer += Time.deltaTime;
            }

            if (_lastCriticalDamageAmount != _settingsControllerComponent.CriticalDamageAmount)
            {
                _lastCriticalDamageAmount = _settingsControllerComponent.CriticalDamageAmount;
                LoadVictimTexture();
                _mainScreamTimer = 0.0f;
            }

            // Once more than NoKickScreamTimerLimit seconds pass with no new damage, screams stop
            // until the amount changes again.
            if (_mainScreamTimer <= NoKickScreamTimerLimit)
            {
                ScreamUpdate();
            }
        }

        private void OnApplicationQuit()
        {
            Reset();
        }

        /// <summary>
        /// Maps the amount to texture stage 0 to 4 by half-open ranges. Example: with default
        /// thresholds 7 lies in [6, 9) and gives stage 2; anything below FirstHitNumber gives 0,
        /// and 12 or more gives 4. FifthHitNumber takes no part here.
        /// </summary>
        private void LoadVictimTexture(int criticalDamageAmount)
        {
            int textureID = 0;

            if (criticalDamageAmount >= HitNumbersComponent.FirstHitNumber && criticalDamageAmount < HitNumbersComponent.SecondHitNumber)
            {
                textureID = 1;
            }
            else if (criticalDamageAmount >= HitNumbersComponent.SecondHitNumber && criticalDamageAmount < HitNumbersComponent.ThirdHitNumber)
            {
                textureID = 2;
            }
            else if (criticalDamageAmount >= HitNumbersComponent.ThirdHitNumber && criticalDamageAmount < HitNumbersComponent.FourthHitNumber)
            {
                textureID = 3;
            }
            else if (criticalDamageAmount >= HitNumbersComponent.FourthHitNumber)
            {
                textureID = 4;
            }

            // The path is the prefix, the victim's texture name from settings and the stage
            // number, joined without separators; victim IDs outside 0 to 5 only log.
            switch (_settingsControllerComponent.ActiveVictim)
            {
                case 0:
                    LoadTexture(_settingsControllerComponent.VictimTexturePathPrefix + _settingsControllerComponent.AnjelinaTextureName + textureID);
                    break;
                case 1:
                    LoadTexture(_settingsControllerComponent.VictimTexturePathPrefix + _settingsControllerComponent.BarakTextureName + textureID);
                    break;
                case 2:
                    LoadTexture(_settingsControllerComponent.VictimTexturePathPrefix + _settingsControllerComponent.TonyTextureName + textureID);
                    break;
                case 3:
                    LoadTexture(_settingsControllerComponent.VictimTexturePathPrefix + _settingsControllerComponent.JustinTextureName + textureID);
                    break;
                case 4:
                    LoadTexture(_settingsControllerComponent.VictimTexturePathPrefix + _settingsControllerComponent.KimTextureName + textureID);
                    break;
                case 5:
                    LoadTexture(_settingsControllerComponent.VictimTexturePathPrefix + _settingsControllerComponent.FlaydTextureName + textureID);
                    break;
                default:
                    Debug.Log("ERROR: Victim ID is incorrect");
                    break;
            }
        }

        private void LoadTexture(string path)
        {
            // Resources.Load returns null when nothing exists at the path, which leaves the
            // material without a texture.
            Victims[_settingsControllerComponent.ActiveVictim].mainTexture = (Texture2D)Resources.Load(path);
        }

        private void PlaySound(AudioClip audioClip)
        {
            // The AudioSource is fetched on each call; giving it a new clip and playing replaces
            // any scream still sounding.
            AudioSource audioSource = gameObject.GetComponent<AudioSource>();
            audioSource.clip = audioClip;
            audioSource.Play();
        }

        private void ScreamUpdate()
        {
            if (_settingsControllerComponent.IsStarted && !_settingsControllerComponent.IsPaused && !_settingsControllerComponent.IsLoading && !_settingsControllerComponent.IsFinished)
            {
                _screamTimer += Time.deltaTime;
                // The threshold is drawn anew each frame, so a scream fires on the first frame the
                // accumulated time reaches that frame's draw: never before 2 seconds, always by
                // 3.5.
                if (_screamTimer >= UnityEngine.Random.Range(_minRangeScreamTimer, _maxRangeScreamTimer))
                {
                    switch (GenerateRandomScreamID())
                    {
                        case 0:
                            PlaySound(VictimScreams[_settingsControllerComponent.ActiveVictim].FirstScream);
                            break;
                        case 1:
                            PlaySound(VictimScreams[_settingsControllerComponent.ActiveVictim].SecondScream);
                            break;
                        case 2:
                            PlaySound(VictimScreams[_settingsControllerComponent.ActiveVictim].ThirdScream);
                            break;
                        case 3:
                            PlaySound(VictimScreams[_settingsControllerComponent.ActiveVictim].FourthScream);
                            break;
                        default:
                            break;
                    }
                    _screamTimer = 0.0f;
                }
            }
        }

        /// <summary>
        /// Random.Range on integers excludes its upper bound, giving IDs 0 to 3; a repeat of the
        /// last ID, with chance 1 in 4 per draw, triggers another draw by recursion.
        /// </summary>
        private int GenerateRandomScreamID()
        {
            int id = UnityEngine.Random.Range(_minRandomValue, _maxRandomValue);

            if (id == _lastScreamID)
            {
                return GenerateRandomScreamID();
            }

            _lastScreamID = id;
            return id;
        }

        /// <summary>
        /// Loads stage 0 regardless of the current damage count; Start and OnApplicationQuit call
        /// it.
        /// </summary>
        public void Reset()
        {
            LoadVictimTexture(0);
        }

        public void LoadVictimTexture()
        {
            LoadVictimTexture(_settingsControllerComponent.CriticalDamageAmount);
        }

        [Serializable]
        public class VictimScream
        {
            public AudioClip FirstScream;
            public AudioClip SecondScream;
            public AudioClip ThirdScream;
            public AudioClip FourthScream;
        }

        /// <summary>
        /// Damage counts at which the texture moves to the next stage; the ranges in
        /// LoadVictimTexture assume they rise in order.
        /// </summary>
        [Serializable]
        public class HitNumbers
        {
            public int FirstHitNumber = 3;
            public int SecondHitNumber = 6;
            public int ThirdHitNumber = 9;
            public int FourthHitNumber = 12;
            public int FifthHitNumber = 15;
        }
    }
}
