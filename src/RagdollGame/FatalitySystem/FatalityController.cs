/*
 * Runs three bonuses bought with score, slow motion, rapid hits and fatality, as buttons drawn in
 * OnGUI under an energy bar. Update recomputes FatalityValue from the shared SettingsController's
 * score minus what was spent, and counts down each active bonus in seconds until its timer drops
 * below zero and the matching end method runs. Slow motion halves Time.timeScale, rapid hits
 * raises a flag in settings, and the fatality moves the character onto a separate bezier path with
 * swipe prompts. When the game finishes, any fatality is ended and FinalFatality runs once.
 */
using System.Collections.Generic;
using UnityEngine;
using RagdollGame.UISystem;
using RagdollGame.WeaponSystem;
using RagdollGame.SettingsSystem;
using AnimFollow;
using SWS;
using RagdollGame.SDKIntegrationSystem;

namespace RagdollGame.FatalitySystem
{
    public class FatalityController : MonoBehaviour
    {
        public GameGUIController GameGUIControllerComponent = null;
        public WeaponAnimationController WeaponAnimationControllerComponent = null;
        public EnergyBar EnergyBarComponent = null;
        public EnergyBarToolkit.EnergyBarRenderer EnergyBarRendererComponent = null;
        public RagdollControl_AF RagdollControl_AFComponent = null;
        public GameObject CharacterMasterGameObject = null;
        public GameObject CharacterGameObject = null;
        public GameObject FatalityGameObject = null;
        public GameObject SpineGameoObject = null;
        public GameObject HeadBloodGameObject = null;
        public BezierPathManager RunningBezierPathManagerComponent = null;
        public BezierPathManager FatalityBezierPathManagerComponent = null;
        public Texture2D SlowMotionOffTexture = null;
        public Texture2D SlowMotionOnTexture = null;
        public Texture2D RapidHitsOffTexture = null;
        public Texture2D RapidHitsOnTexture = null;
        public Texture2D FatalityOffTexture = null;
        public Texture2D FatalityOnTexture = null;
        public Texture2D SwipeLeftTexture = null;
        public Texture2D SwipeRightTexture = null;
        public GUISkin EmptyGUISkin = null;
        public GUISkin TimerGUISkin = null;

        /// <summary>
        /// Score multiplier for the bar: FatalityValue is the truncated score times this, less
        /// _fatalityValueDelta.
        /// </summary>
        public float FatalitySpeed = 0.2f;
        public int SlowMotionTimeLength = 10;
        public int RapidHitsTimeLength = 10;
        public int FatalityTimeLength = 10;
        /// <summary>
        /// Each period is the bar value that enables its button; pressing a button charges the sum
        /// of its own period and all periods before it.
        /// </summary>
        public int PeriodToSlowMotion = 30;
        public int PeriodToRapidHits = 63;
        public int PeriodToFatality = 100;

        private SettingsController _settingsControllerComponent = null;
        private bool _isSlowMotion = false;
        private bool _isRapidHits = false;
        private bool _isFatality = false;
        /// <summary>
        /// Makes FinalFatality run once per component, though IsFinished stays true across frames.
        /// </summary>
        private bool _isFinalFatalityInited = false;
        private bool _isShowProgressBar = true;
        /// <summary>
        /// Set on the fatality's first frame so the path, camera and object swap in Fatality happen
        /// once; DisableFatality clears it.
        /// </summary>
        private bool _stopTrigger = false;

        private Rect _slowMotionButtonRect;
        private Rect _rapidHitsButtonRect;
        private Rect _fatalityButtonRect;

        private Rect _slowMotionTimerRect;
        private Rect _rapidHitsTimerRect;
        private Rect _fatalityTimerRect;

        /// <summary>
        /// Total bar value spent on bonuses; it only grows, so spending lowers FatalityValue for
        /// the rest of the scene.
        /// </summary>
        private int _fatalityValueDelta = 0;
        private float _slowMotionTimer = 0.0f;
        private float _rapidHitsTimer = 0.0f;
        private float _fatalityTimer = 0.0f;
        /// <summary>
        /// Remembers that the fatality swapped weapon 4 out, so DisableFatality can give it back.
        /// </summary>
        private bool _blowtorchFatalityOn = false;

        private void Awake()
        {
            // Time.timeScale is global and survives scene loads, so a scene left in slow motion
            // would otherwise start at half speed.
            Time.timeScale = 1.0f;
        }

        private void Start()
        {
            _settingsControllerComponent = GameObject.Find("SettingsController").GetComponent<SettingsController>();
        }

        private void OnGUI()
        {
            if (_isShowProgressBar)
            {
                DrawProgressBar();
            }
            if (_settingsControllerComponent.FatalityStarted)
            {
                // The prompts ask for right, left, right: the right arrow shows before the first
                // swipe and between the second and third, the left arrow between the first and
                // second.
                if ((!_settingsControllerComponent.FatalityFirstSwipe || (_settingsControllerComponent.FatalitySecondSwipe && !_settingsControllerComponent.FatalityThirdSwipe)))
                {
                    GUI.DrawTexture(new Rect(Screen.width * 0.7f, Screen.height * 0.5f, Screen.width * 0.3f, Screen.height * 0.1f), SwipeRightTexture);
                }

                if (_settingsControllerComponent.FatalityFirstSwipe && !_settingsControllerComponent.FatalitySecondSwipe)
                {
                    GUI.DrawTexture(new Rect(Screen.width * 0f, Screen.height * 0.5f, Screen.width * 0.3f, Screen.height * 0.1f), SwipeLeftTexture);
                }
            }
        }

        private void Update()
        {
            // Rects follow the current screen size, so they are rebuilt each frame before OnGUI
            // uses them.
            InitGUIRects();

            if (_settingsControllerComponent.IsFinished || _settingsControllerComponent.IsPaused || _settingsControllerComponent.IsLoading || !_settingsControllerComponent.IsStarted)
            {
                HideProgressBar();
            }
            else
            {
                ShowProgressBar();
            }

            // The bar value is recomputed every frame, also while paused, loading or finished.
            CalculateFatalityValue(FatalitySpeed);
            UpdateProgressBar();

            // Each bonus runs its per-frame method while its flag is set and ends on the first
            // frame its timer is below zero, not at exactly zero.
            if (_isSlowMotion)
            {
                SlowMotion();

                if (_slowMotionTimer < 0.0f)
                {
                    _slowMotionTimer = 0.0f;
                    _isSlowMotion = false;
                    NormalMotion();
                }
            }

            if (_isRapidHits)
            {
                RapidHits();

                if (_rapidHitsTimer < 0.0f)
                {
                    _rapidHitsTimer = 0.0f;
                    _isRapidHits = false;
                    NormalHits();
                }
            }

            // Fatality resets the time scale and the rapid hits flag each frame, so the other two
            // bonuses keep counting down but are undone by the end of each frame while it runs.
            if (_isFatality)
            {
                Fatality();

                if (_fatalityTimer < 0.0f)
                {
                    _fatalityTimer = 0.0f;
                    _isFatality = false;
                    DisableFatality();
                }
            }

            if (_settingsControllerComponent.IsFinished)
            {
                if (_isFatality)
                {
                    _isFatality = false;
                    DisableFatality();
                }

                // Zeroed timers drop below zero on the next unpaused frame, so running slow motion
                // or rapid hits end then; FinalFatality follows the undoing of any fatality.
                _slowMotionTimer = 0.0f;
                _rapidHitsTimer = 0.0f;
                _fatalityTimer = 0.0f;

                if (!_isFinalFatalityInited)
                {
                    _isFinalFatalityInited = true;
                    FinalFatality();
                }
            }
        }

        public void ShowProgressBar()
        {
            _isShowProgressBar = true;
            EnergyBarRendererComponent.enabled = true;
        }

        public void HideProgressBar()
        {
            _isShowProgressBar = false;
            EnergyBarRendererComponent.enabled = false;
        }

        /// <summary>
        /// Returns the three button rects in the order slow motion, rapid hits, fatality, as last
        /// built by InitGUIRects.
        /// </summary>
        public List<Rect> GetGUIRects()
        {
            List<Rect> rects = new List<Rect>();
            rects.Add(_slowMotionButtonRect);
            rects.Add(_rapidHitsButtonRect);
            rects.Add(_fatalityButtonRect);

            return rects;
        }

        public void ResetActivatedBonuces()
        {
            _settingsControllerComponent.SlowMotionActivated = false;
            _settingsControllerComponent.RapidHitsActivated = false;
            _settingsControllerComponent.FatalityActivated = false;

            // Ends what is running, since the settings outlive the scene.
            if (_isFatality)
            {
                DisableFatality();
            }
            NormalMotion();
            NormalHits();
        }

        /// <summary>
        /// Hides the head through settings, lets the ragdoll fall and shows the head blood effect.
        /// </summary>
        public void FinalFatality()
        {
            Debug.Log("Final fatality started");

            _settingsControllerComponent.IsHideHead = true;
            RagdollControl_AFComponent.falling = true;
            HeadBloodGameObject.SetActive(true);
        }

        /// <summary>
        /// Draws the three buttons in turn. Each is disabled while the bar is below its period,
        /// unless its Activated flag in settings is set; an empty-skinned button laid over the
        /// texture takes the click.
        /// </summary>
        private void DrawProgressBar()
        {
            if (_settingsControllerComponent.FatalityValue < PeriodToSlowMotion && !_settingsControllerComponent.SlowMotionActivated)
            {
                // GUI.enabled is set back to true after this button's timer label, so the disabled
                // state covers just this button.
                GUI.enabled = false;
                GUI.DrawTexture(_slowMotionButtonRect, SlowMotionOffTexture);
            }
            else
            {
                GUI.DrawTexture(_slowMotionButtonRect, SlowMotionOnTexture);
            }
            GUI.skin = EmptyGUISkin;
            if (GUI.Button(_slowMotionButtonRect, string.Empty))
            {
                // flurry
                FlurryManager.LogEvent(FlurryManager.EventList.Room_ID_Bonus_SlowMotion_Enabled.ToString(), _settingsControllerComponent.ActiveRoom.ToString());

                // A set Activated flag makes one press free: the flag is cleared and nothing is
                // charged. Pressing again while the bonus runs charges again and restarts its full
                // timer.
                if (_settingsControllerComponent.SlowMotionActivated)
                {
                    _settingsControllerComponent.SlowMotionActivated = false;
                }
                else
                {
                    // Example: with score 200 and nothing spent the bar reads 40; pressing charges
                    // 30, so it drops to 10.
                    _fatalityValueDelta += PeriodToSlowMotion;
                }

                _slowMotionTimer = SlowMotionTimeLength;
                _isSlowMotion = true;
            }

            GUI.skin = TimerGUISkin;
            // The timer shows with two decimals while not zero; the Update countdowns set it back
            // to exactly zero when a bonus ends.
            if (_slowMotionTimer != 0.0f)
            {
                GUI.Label(_slowMotionTimerRect, _slowMotionTimer.ToString("F"));
            }
            GUI.skin = EmptyGUISkin;
            GUI.enabled = true;

            if (_settingsControllerComponent.FatalityValue < PeriodToRapidHits && !_settingsControllerComponent.RapidHitsActivated)
            {
                GUI.enabled = false;
                GUI.DrawTexture(_rapidHitsButtonRect, RapidHitsOffTexture);
            }
            else
            {
                GUI.DrawTexture(_rapidHitsButtonRect, RapidHitsOnTexture);
            }
            if (GUI.Button(_rapidHitsButtonRect, string.Empty))
            {
                // flurry
                FlurryManager.LogEvent(FlurryManager.EventList.Room_ID_Bonus_RapidHits_Enabled.ToString(), _settingsControllerComponent.ActiveRoom.ToString());

                if (_settingsControllerComponent.RapidHitsActivated)
                {
                    _settingsControllerComponent.RapidHitsActivated = false;
                }
                else
                {
                    // Rapid hits charges 30 + 63 = 93 with the default periods, more than the 63
                    // that enables it, so the bar can go negative: at 70 it falls to -23.
                    _fatalityValueDelta += (PeriodToSlowMotion + PeriodToRapidHits);
                }

                _rapidHitsTimer = RapidHitsTimeLength;
                _isRapidHits = true;
            }

            GUI.skin = TimerGUISkin;
            if (_rapidHitsTimer != 0.0f)
            {
                GUI.Label(_rapidHitsTimerRect, _rapidHitsTimer.ToString("F"));
            }
            GUI.skin = EmptyGUISkin;
            GUI.enabled = true;

            if (_settingsControllerComponent.FatalityValue < PeriodToFatality && !_settingsControllerComponent.FatalityActivated)
            {
                GUI.enabled = false;
                GUI.DrawTexture(_fatalityButtonRect, FatalityOffTexture);
            }
            else
            {
                GUI.DrawTexture(_fatalityButtonRect, FatalityOnTexture);
            }
            if (GUI.Button(_fatalityButtonRect, string.Empty))
            {
                // flurry
                FlurryManager.LogEvent(FlurryManager.EventList.Room_ID_Bonus_Fatality_Enabled.ToString(), _settingsControllerComponent.ActiveRoom.ToString());

                if (_settingsControllerComponent.FatalityActivated)
                {
                    _settingsControllerComponent.FatalityActivated = false;
                }
                else
                {
                    // Fatality charges 30 + 63 + 100 = 193 with the default periods.
                    _fatalityValueDelta += (PeriodToSlowMotion + PeriodToRapidHits + PeriodToFatality);
                }

                _fatalityTimer = FatalityTimeLength;
                _isFatality = true;
            }

            GUI.skin = TimerGUISkin;
            if (_fatalityTimer != 0.0f)
            {
                GUI.Label(_fatalityTimerRect, _fatalityTimer.ToString("F"));
            }
            // Restores the default skin and enabled state for any OnGUI code that draws after
            // this.
            GUI.skin = null;
            GUI.enabled = true;
        }

        /// <summary>
        /// Example for 1920 x 1080: buttons are 230.4 px squares whose bottom edge sits 29.16 px
        /// above the screen bottom, centred at x = 652.8, 1171.2 and 1699.2; each 384 x 54 timer
        /// label sits right above its button.
        /// </summary>
        private void InitGUIRects()
        {
            float buttonSize = Screen.width * 0.12f;
            float buttonOffset = Screen.height * 0.027f;
            float leftButtonCenter = Screen.width * 0.34f;
            float rightButtonCenter = Screen.width * 0.61f;
            float lastButtonCenter = Screen.width * 0.885f;
            float timerWidth = Screen.width * 0.2f;
            float timerHeight = Screen.height * 0.05f;

            _slowMotionButtonRect = new Rect(leftButtonCenter - buttonSize/2, Screen.height - buttonOffset - buttonSize, buttonSize, buttonSize);
            _rapidHitsButtonRect = new Rect(rightButtonCenter - buttonSize/2, Screen.height - buttonOffset - buttonSize, buttonSize, buttonSize);
            _fatalityButtonRect = new Rect(lastButtonCenter - buttonSize/2, Screen.height - buttonOffset - buttonSize, buttonSize, buttonSize);

            _slowMotionTimerRect = new Rect(leftButtonCenter - timerWidth/2, Screen.height - buttonOffset - buttonSize - timerHeight, timerWidth, timerHeight);
            _rapidHitsTimerRect = new Rect(rightButtonCenter - timerWidth/2, Screen.height - buttonOffset - buttonSize - timerHeight, timerWidth, timerHeight);
            _fatalityTimerRect = new Rect(lastButtonCenter - timerWidth/2, Screen.height - buttonOffset - buttonSize - timerHeight, timerWidth, timerHeight);
        }

        /// <summary>
        /// Called each frame while slow motion is on, so the time scale is set again every frame.
        /// </summary>
        private void SlowMotion()
        {
            _settingsControllerComponent.SlowMotionStarted = true;
            Time.timeScale = 0.5f;

            if (!_settingsControllerComponent.IsPaused)
            {
                // The frame's unscaled time keeps the countdown in real seconds, also while the
                // fatality sets the time scale back to 1 each frame.
                _slowMotionTimer -= Time.unscaledDeltaTime;
            }
        }

        private void NormalMotion()
        {
            _settingsControllerComponent.SlowMotionStarted = false;
            Time.timeScale = 1.0f;
        }

        /// <summary>
        /// Marks rapid hits as running in settings and counts its timer down while not paused.
        /// </summary>
        private void RapidHits()
        {
            _settingsControllerComponent.RapidHitsStarted = true;
            // Rapid hits also counts in real seconds, in the frame's unscaled time while slow motion
            // runs.
            if (!_settingsControllerComponent.SlowMotionStarted)
            {
                if (!_settingsControllerComponent.IsPaused)
                {
                    _rapidHitsTimer -= Time.deltaTime;
                }
            }
            else
            {
                if (!_settingsControllerComponent.IsPaused)
                {
                    _rapidHitsTimer -= Time.unscaledDeltaTime;
                }
            }
        }

        private void NormalHits()
        {
            _settingsControllerComponent.RapidHitsStarted = false;
        }

        private void Fatality()
        {
            NormalMotion();
            NormalHits();
            _settingsControllerComponent.FatalityStarted = true;

            // Weapon 4 is replaced by weapon 0 for the fatality; after the swap this check fails,
            // so it happens once unless weapon 4 is selected again.
            if (_settingsControllerComponent.ActiveWeapon == 4)
            {
                _blowtorchFatalityOn = true;
                _settingsControllerComponent.ActiveWeapon = 0;
                _settingsControllerComponent.IsWeaponReactivate = true;
            }

            // One-time setup: stop the runner, put it on the fatality path without looping, blend
            // to Idle, narrow the camera to 40 degrees and show the fatality object in place of
            // the character.
            if (_stopTrigger == false)
            {
                CharacterMasterGameObject.GetComponent<bezierMove>().Stop();
                CharacterMasterGameObject.GetComponent<bezierMove>().pathContainer = FatalityBezierPathManagerComponent;
                CharacterMasterGameObject.GetComponent<bezierMove>().loopType = bezierMove.LoopType.none;
                CharacterMasterGameObject.GetComponent<Animator>().CrossFade("Idle", 0.2f);
                Camera.main.fieldOfView = 40;
                CharacterGameObject.SetActive(false);
                FatalityGameObject.SetActive(true);
                _stopTrigger = true;
            }

            if (!_settingsControllerComponent.IsPaused)
            {
                _fatalityTimer -= Time.deltaTime;
            }
        }

        /// <summary>
        /// Undoes Fatality: gives back weapon 4 if it was swapped, returns the character to the
        /// looping running path with a 90 degree view, and clears the swipe flags so the next
        /// fatality prompts from the start.
        /// </summary>
        private void DisableFatality()
        {
            if (_blowtorchFatalityOn)
            {
                _blowtorchFatalityOn = false;
                _settingsControllerComponent.ActiveWeapon = 4;
                _settingsControllerComponent.IsWeaponReactivate = true;
            }
            
            _settingsControllerComponent.FatalityStarted = false;
            CharacterGameObject.SetActive(true);
            FatalityGameObject.SetActive(false);
            CharacterMasterGameObject.GetComponent<bezierMove>().pathContainer = RunningBezierPathManagerComponent;
            CharacterMasterGameObject.GetComponent<bezierMove>().loopType = bezierMove.LoopType.loop;
            CharacterMasterGameObject.GetComponent<bezierMove>().StartMove();
            Camera.main.fieldOfView = 90;
            _settingsControllerComponent.FatalityFirstSwipe = false;
            _settingsControllerComponent.FatalitySecondSwipe = false;
            _settingsControllerComponent.FatalityThirdSwipe = false;
            _stopTrigger = false;

            Debug.Log("DisableFatality.");
        }

        /// <summary>
        /// Example: score 317 times 0.2 is 63.4, truncated to 63; less a spent 30, the bar reads
        /// 33.
        /// </summary>
        private void CalculateFatalityValue(float coefficent)
        {
            _settingsControllerComponent.FatalityValue = (int)(_settingsControllerComponent.CurrentScore * coefficent) - _fatalityValueDelta;
        }

        /// <summary>
        /// Pushes the value into the energy bar each frame; no clamping happens here.
        /// </summary>
        private void UpdateProgressBar()
        {
            EnergyBarComponent.valueCurrent = _settingsControllerComponent.FatalityValue;
        }
    }
}
