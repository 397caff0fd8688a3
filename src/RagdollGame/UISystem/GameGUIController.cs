/*
 * Drives the on-screen interface of one round, switching between the in-round HUD, the staggered
 * results screen and a spinning loading indicator. Update recomputes every size and Rect from the
 * current screen each frame, ages the floating damage labels and pauses or resumes the path
 * movement while the ragdoll falls. OnGUI then draws whichever screen _screenId selects. Because
 * OnGUI runs several times per frame, the per-frame flags _deltaTimeUsed and
 * _temporaryDisableInput, which Update clears, make sure time advances once and a click acts once
 * per frame. Round state is read from and written to the SettingsController found by name in
 * Start.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using RagdollGame.ScoreSystem;
using RagdollGame.InputSystem;
using RagdollGame.SoundSystem;
using RagdollGame.AnimationSystem;
using RagdollGame.SettingsSystem;
using RagdollGame.FatalitySystem;
using RagdollGame.DamageSystem;
using RagdollGame.VideoSystem;
using RagdollGame.GameCenterSystem;
using RagdollGame.SDKIntegrationSystem;
using AnimFollow;

namespace RagdollGame.UISystem {
	/// <summary>
	/// Public fields are expected to be filled in the Unity Inspector. Nothing here checks them for
	/// null, so a missing component fails at its first use.
	/// </summary>
	public class GameGUIController : MonoBehaviour {
		
		public ScoreController ScoreControllerComponent;
		public GesturesController GesturesControllerCompenent;
		public HitSoundController HitSoundControllerComponent;
		public SWS.bezierMove BezierMoveComponent;
		public RagdollControl_AF RagdollControl_AFComponent;
		public FatalityController FatalityControllerComponent;
		public VisualDamageController VisualDamageControllerComponent;
		public VideoController VideoControllerComponent;
		public GameCenterController GameCenterControllerComponent;
		public FacebookController InviteManagerComponent;
		
		public GUITextures CustomGUITextures;
		public Sounds CustomSounds;
		public Animator CustomAnimator;
		public GUISkin CustomLabelSkin;
		public GUISkin SmallLabelSkin;
		public GUISkin CustomBigLabelSkin;
		public GUISkin EmptySkin;
		public GUISkin YellowLabelGUISkin;
		
		/// <summary>
		/// The public textures come in On/Off pairs for pressable buttons. AnimateButton copies one
		/// texture of each pair into the matching internal field, and that internal field is what
		/// gets drawn.
		/// </summary>
		[Serializable]
		public class GUITextures {
			public Texture2D RecTexture;
			public Texture2D ThreeTexture;
			public Texture2D TwoTexture;
			public Texture2D OneTexture;
			public Texture2D GoTexture;
			public Texture2D SawTexture;
			public Texture2D ResultsBladeTexture;
			public Texture2D ShareTexture;
			public Texture2D PauseTexture;
			public Texture2D PlayButtonTexture;
			public Texture2D PauseButtonTexture;
			
			public Texture2D WatchVideoOnTexture;
			public Texture2D WatchVideoOffTexture;
			public Texture2D RestartOnTexture;
			public Texture2D RestartOffTexture;
			public Texture2D HomeOnTexture;
			public Texture2D HomeOffTexture;
			public Texture2D FacebookOnTexture;
			public Texture2D FacebookOffTexture;
			public Texture2D YoutubeOnTexture;
			public Texture2D YoutubeOffTexture;
			public Texture2D LeaderboardsOnTexture;
			public Texture2D LeaderboardsOffTexture;
			public Texture2D BeatMyScoreOnTexture;
			public Texture2D BeatMyScoreOffTexture;
			
			public Texture2D SwitchOnTexture;
			public Texture2D SwitchOffTexture;
			public Texture2D SwitchButtonTexture;
			
			public Texture2D PauseReplayButtonOnTexture;
			public Texture2D PauseReplayButtonOffTexture;
			public Texture2D PauseHomeButtonOnTexture;
			public Texture2D PauseHomeButtonOffTexture;
			
			/// <summary>
			/// These stay null until DetectTouch first runs AnimateButton for them. The draw code
			/// only shows each button under the same timer or pause condition that DetectTouch
			/// uses, and DetectTouch runs earlier in the same OnGUI pass.
			/// </summary>
			internal Texture2D WatchVideoTexture;
			internal Texture2D RestartTexture;
			internal Texture2D HomeTexture;
			internal Texture2D FacebookTexture;
			internal Texture2D YoutubeTexture;
			internal Texture2D LeaderboardsTexture;
			internal Texture2D BeatMyScoreTexture;
			internal Texture2D PauseReplayButtonTexture;
			internal Texture2D PauseHomeButtonTexture;
		}
		
		/// <summary>
		/// Every clip is optional: each Play helper checks the clip and the AudioSource for null
		/// before calling PlayOneShot.
		/// </summary>
		[Serializable]
		public class Sounds {
			public AudioClip ClickAudioClip;
			public AudioClip SwitcherAudioClip;
			public AudioClip ThreeAudioClip;
			public AudioClip TwoAudioClip;
			public AudioClip OneAudioClip;
			public AudioClip GoAudioClip;
			public AudioClip ScoreAudioClip;
			public AudioClip AnimatedScoreButtonsAudioClip;
			public AudioClip HeadExplosionAudioClip;
		}
		
		/// <summary>
		/// A damage number floats upward from the hit point. Update lowers Lifetime and moves the
		/// label up by _floatingLabelSpeed per second while Lifetime is positive, and removes it
		/// once Lifetime drops below zero.
		/// </summary>
		private class FloatingDamageLabel {
			public Vector2 Position;
			public string Value;
			public bool IsCriticalHit;
			public float Lifetime = 1f;
		}
		
		/// <summary>
		/// GAME is the enum's zero value, so a fresh controller starts on the in-round screen.
		/// ResetSettingsController switches to LOAD and ProcessGame switches to RESULTS.
		/// </summary>
		public enum ScreenID {
			GAME,
			RESULTS,
			LOAD
		}
		
		/// <summary>
		/// Looked up in Start by the GameObject name "SettingsController". Update and OnGUI
		/// dereference it without a check, so that object must exist in the scene.
		/// </summary>
		private SettingsController _settingsControllerComponent;
		
		private ScreenID _screenId;
		
		/// <summary>
		/// Labels are queued in order of creation and all get a Lifetime of 1, so the oldest label
		/// is always at the front. That lets Update drop expired labels by peeking only at the
		/// head.
		/// </summary>
		private Queue<FloatingDamageLabel> _floatingDamageLabels = new Queue<FloatingDamageLabel>();
		
		/// <summary>
		/// Holds the switcher animation now running, or null. The On/Off instances below are
		/// rebuilt by InitRects every frame, but this reference keeps the instance that was started
		/// until it finishes.
		/// </summary>
		private TranslateAnimation _pauseMusicAnimation;
		
		private TranslateAnimation _pauseMusicOnAnimation;
		
		private TranslateAnimation _pauseMusicOffAnimation;
		
		private TranslateAnimation _pauseSoundsAnimation;
		
		private TranslateAnimation _pauseSoundsOnAnimation;
		
		private TranslateAnimation _pauseSoundsOffAnimation;
		
		private TranslateAnimation _bladeAnimation;
		
		private TranslateAnimation _bladeOnAnimation;
		
		private TranslateAnimation _bladeOffAnimation;
		
		/// <summary>
		/// NavigateToMainMenu re-initialises it before the scene load, and AnimateLoading advances
		/// it while the LOAD screen shows.
		/// </summary>
		private RotateAnimation _loadingAnimation = new RotateAnimation(0, 360, 5, true);

	    /// <summary>
	    /// Counts down from 3 through the 3, 2, 1 and GO stages. Play begins once it passes -1, so
	    /// the countdown lasts about four unpaused seconds.
	    /// </summary>
	    private float _countdownTimeRemaining = 3;
		
		private float _roundTimeRemaining = 30;
		
		/// <summary>
		/// Measured in pixels per second, set to a fifth of the screen height. On a 1920-pixel-high
		/// screen a label rises 384 pixels during its one-second life.
		/// </summary>
		private float _floatingLabelSpeed = Screen.height / 5;
		
		private float _scoreAnimLength = 4;
		
		/// <summary>
		/// Counts from _scoreAnimLength down to zero. FinishGame uses the fact that it still equals
		/// the length as the sign that the score sound has not played yet.
		/// </summary>
		private float _scoreAnimRemaining = 4;
		
		private DateTime _recordingStartedAt;
		
		private Texture2D _playPauseTexture;
		
		private Texture2D _countdownTexture;
		
		private bool _isPaused;
		
		private bool _countdownFinished;
		
		/// <summary>
		/// Update clears it each frame, and the first animation or timer step in OnGUI sets it.
		/// This stops the several OnGUI calls in one frame from each subtracting the frame's delta.
		/// </summary>
		private bool _deltaTimeUsed;
		
		private bool _scoreReported;
		
		/// <summary>
		/// Set when a button action fires, and cleared by Update. DetectTouch returns early while
		/// it is set, so the same release cannot trigger a second action in a later OnGUI pass of
		/// that frame.
		/// </summary>
		private bool _temporaryDisableInput;
		
		private bool _isInputDisabled;
		
		/// <summary>
		/// Remembers that the path movement was stopped for a fall, so movement restarts only once
		/// after the ragdoll has both landed and got up.
		/// </summary>
		private bool _isFalling;
		
		/// <summary>
		/// Makes sure StopRecordingVideo is called at most once, whether the stop comes from
		/// FinishGame, NavigateToMainMenu or RestartLevel.
		/// </summary>
		private bool _isStopedVideoRecording;
		
		private bool _isBladeAnimationStarted;
		
		private bool _isWatchVideoButtonSoundPlayed;
		
		private bool _isRestartButtonSoundPlayed;
		
		private bool _isHomeButtonSoundPlayed;
		
		private bool _isHeadExplosionSoundPlayed;
		
		#region CachedProperties
		/// <summary>
		/// Start overwrites this value only when GameplayDuration lies between 1 and 59. For any
		/// other duration the display keeps "00:30" until ProcessGame rewrites it during play.
		/// </summary>
		private string _timerText = "00:30";
		
		private float __bladeAnimationHeight;
		
		private float __width;
		private float __height;
		private float __center;
		
		/// <summary>
		/// These are thresholds in seconds on _resultTimer for revealing the results pieces one by
		/// one: blade at 2, score at 2.5, share bar at 2.75, then the three navigation buttons at
		/// 3.2, 3.5 and 3.8. _limitDealay stops the timer from growing once it passes 100.
		/// </summary>
		private float _limitDealay = 100;
		private float _bladeDelay = 2f;
		private float _scoreDelay = 2.5f;
		private float _shareItemsDelay = 2.75f;
		private float _watchVideoButtonDelay = 3.2f;
		private float _restartButtonDelay = 3.5f;
		private float _homeButtonDelay = 3.8f;

		private float __bladeWidth;
		private float __bladeHeight;
		
		private float __scoreWidth;
		private float __scoreHeight;
		private float __scoreHeightOffset;
		private float __scoreValueWidth;
		private float __scoreValueHeight;
		private float __scoreValueHeightOffset;
		
		private float __leaderboardWidth;
		private float __leaderboardHeight;
		private float __leaderboardHeightOffset;
		private float __beatMyScoreWidth;
		private float __beatMyScoreHeight;
		private float __beatMyScoreHeightOffset;
		private float __navigateButtonWidth;
		private float __navigateButtonHeight;
		private float __navigateButtonHeightOffset;
		private float __navigateButtonHeightCenterOffset;
		private float __navigateButtonWidthOffset;
		private float __navigateLabelWidth;
		private float __navigateLabelHeight;
		private float __navigateLabelHeightOffset;
			
		private float __shareTextureWidth;
		private float __shareTextureHeight;
		private float __shareButtonWidth;
		private float __shareButtonHeight;
		private float __shareButtonWidthCenterOffset;
		private float __shareButtonHeightBottomOffset;
		
		private float __sawSize;
		
		private float __playPauseButtonWidth;
		private float __playPauseButtonHeight;
		private float __playPauseButtonWidthOffset;
		private float __playPauseButtonHeightOffset;
		private float __pauseTextureWidth;
		private float __pauseTextureHeight;
		private float __switcherLabelWidth;
		private float __switcherLabelHeight;
		private float __switcherButtonWidth;
		private float __switcherButtonHeight;
		private float __switcherIndicatorWidth;
		private float __switcherIndicatorHeight;
		private float __switcherHeightOffset;
		private float __switcherWidthOffset;
		private float __switcherButtonHeightOffset;
		private float __navigatePauseButtonsWidthOffset;
		private float __navigatePauseButtonsHeightOffset;
		private float __pauseTitleWidth;
		private float __pauseTitleHeight;
		private float __pauseTitleHeightOffset;
		private float __recordVideoTextureWidth;
		private float __recordVideoTextureHeight;
		
		/// <summary>
		/// Derived in InitUI from the small label font size. Width is twice height, and the same
		/// width keeps floating labels away from both screen edges.
		/// </summary>
		private int __floatingDamageHeight;
		
		private int __floatingDamageWidth;
		
		private Rect __bladeTextureRect;
		
		private Rect __scoreTitleLabelRect;
		
		private Rect __scoreValueLabelRect;
		
		private Rect __leaderboardButtonRect;
		
		private Rect __beatMyScoreButtonRect;
		
		private Rect __watchVideoButtonRect;
		
		private Rect __restartGameButtonRect;
		
		private Rect __homeButtonRect;
		
		private Rect __watchVideoTitleLabelRect;
		
		private Rect __restartGameTitleLabelRect;
		
		private Rect __homeTitleLabelRect;
		
		private Rect __shareTextureRect;
		
		private Rect __facebookButtonRect;
		
		private Rect __youtubeButtonRect;
		
		private Rect __sawRect;
		
		private Rect __playPauseButtonRect;
		
		private Rect __pauseTextureRect;
		
		private Rect __musicSwitcherLabelRect;
		
		private Rect __musicSwitcherIndicatorRect;
		
		private Rect __musicSwitcherButtonRect;
		
		private Rect __soundsSwitcherLabelRect;
		
		private Rect __soundsSwitcherIndicatorRect;
		
		private Rect __soundsSwitcherButtonRect;
		
		private Rect __restartPauseButtonRect;
		
		private Rect __homePauseButtonRect;
		
		private Rect __pauseTitleRect;
		
		private Rect __recordVideoTextureRect;
		
		private float __lastHit;
		
		private float __lastHitLabelLifetime;
		
		private float __lastHitSummary;
		
		private float _deltaTime;
		
		private float _loadingAngle;
		
		private float _scoreAnimValue;

	    /// <summary>
	    /// Counts only while SettingsController.IsFinished is true. FinishGame sets that flag on
	    /// the first results pass, so the timer starts roughly when the results screen appears.
	    /// </summary>
	    private float _resultTimer = 0;

		#endregion
		
		/// <summary>
		/// InitUI runs first, so the sizes, Rects and font sizes follow the current screen size
		/// before this frame's OnGUI calls use them.
		/// </summary>
		private void Update() {
			InitUI();
			
			CustomInput.Update();
			
			_deltaTime = Time.deltaTime;
			
			// Once past _limitDealay the timer simply stops, because every reveal threshold has
			// long been reached by then.
			if (_settingsControllerComponent.IsFinished && _resultTimer <= _limitDealay) {
				_resultTimer += Time.deltaTime;
			}
			
			// Both flags are reset here, once per frame, and not in OnGUI, because OnGUI runs
			// several times per frame.
			_deltaTimeUsed = false;
			
			_temporaryDisableInput = false;
			
			// A label stops moving as soon as its Lifetime reaches zero. It is only removed when
			// Lifetime becomes negative, so it may stay still for one frame before it goes.
			foreach (FloatingDamageLabel label in _floatingDamageLabels) {
				label.Lifetime -= _deltaTime;
				if (label.Lifetime > 0) {
					label.Position.y -= _floatingLabelSpeed * _deltaTime;
				}
			}
			
			// The queue is dequeued from the head only while the head has expired. The equal
			// lifetimes make expiry follow queue order.
			while (_floatingDamageLabels.Count > 0 && _floatingDamageLabels.Peek().Lifetime < 0) {
				_floatingDamageLabels.Dequeue();
			}
			
			// While the ragdoll is falling the path movement is stopped every frame. It restarts
			// once, with moveToPath set, after falling and gettingUp are both false.
			if (RagdollControl_AFComponent.falling) {
				BezierMoveComponent.Stop();
				_isFalling = true;
			} else if (!RagdollControl_AFComponent.falling && !RagdollControl_AFComponent.gettingUp && _isFalling) {
				BezierMoveComponent.moveToPath = true;
				BezierMoveComponent.StartMove();
				_isFalling = false;
			}
		}
		
		/// <summary>
		/// Clears the loading and rapid-hit flags left by the previous scene. It also sets the
		/// round length from the settings before the countdown starts.
		/// </summary>
		private void Start() {
			_settingsControllerComponent = GameObject.Find("SettingsController").GetComponent<SettingsController>();
			
			_settingsControllerComponent.IsLoading = false;
			
			_settingsControllerComponent.RapidHitsStarted = false;

			_roundTimeRemaining = _settingsControllerComponent.GameplayDuration;
			// Worked examples: a duration of 45 gives "00:45", and a duration of 7 gives "00:07".
			if(_settingsControllerComponent.GameplayDuration >= 10 && _settingsControllerComponent.GameplayDuration < 60)
				_timerText = "00:" + _settingsControllerComponent.GameplayDuration;
			else if(_settingsControllerComponent.GameplayDuration < 10 && _settingsControllerComponent.GameplayDuration > 0)
				_timerText = "00:0" + _settingsControllerComponent.GameplayDuration;
			
			_playPauseTexture = CustomGUITextures.PauseButtonTexture;
		}
		
		/// <summary>
		/// Unity calls OnGUI once per GUI event, often more than once a frame, so every Draw method
		/// must be safe to repeat within a frame.
		/// </summary>
		private void OnGUI() {
			switch (_screenId) {
			case ScreenID.GAME :
				DrawGame();
				break;
			case ScreenID.RESULTS :
				DrawResults();
				break;
			case ScreenID.LOAD :
				DrawLoad();
				break;
			}
		}
		
		/// <summary>
		/// Font sizes scale with screen width against a 1024-pixel base, multiplied by 1.8. At 2048
		/// pixels wide the scale is 3.6, so the big label becomes 360 and the small label 86.
		/// </summary>
		private void UpdateGUISkins() {
			int labelFontSize = 28;
			int bigLabelFontSize = 100;
			int customLabelFontSize = 40;
			int smallLabelFontSize = 24;
			float viewScale = __width / 1024 * 1.8f;
			
			YellowLabelGUISkin.label.fontSize = (int)(labelFontSize * viewScale);
			CustomLabelSkin.label.fontSize = (int)(customLabelFontSize * viewScale);
			CustomBigLabelSkin.label.fontSize = (int)(bigLabelFontSize * viewScale);
			SmallLabelSkin.label.fontSize = (int)(smallLabelFontSize * viewScale);
		}
		
		/// <summary>
		/// Runs every frame from Update, so a change in resolution or orientation is picked up
		/// right away. Every texture whose aspect ratio is read here must be assigned, or this
		/// throws each frame.
		/// </summary>
		private void InitUI() {
			__width = Screen.width;
			__height = Screen.height;
			__center = __width / 2;
			
			__bladeWidth = __width;
			// Height is width divided by the texture's aspect ratio. For a 1024 by 256 texture on
			// a 1080-pixel-wide screen the blade is 1080 wide and 270 high.
			__bladeHeight = __bladeWidth / ((float)CustomGUITextures.ResultsBladeTexture.width / (float)CustomGUITextures.ResultsBladeTexture.height);

			__scoreWidth = __width / 2;
			__scoreHeight = __height * 0.05f;
			__scoreHeightOffset = __height * 0.02f;
			__scoreValueWidth = __width;
			__scoreValueHeight = __height * 0.12f;
			__scoreValueHeightOffset = __height * 0.02f;
			
			__leaderboardWidth = __width * 0.7f;
			__leaderboardHeight = __leaderboardWidth / ((float)CustomGUITextures.LeaderboardsOffTexture.width / (float)CustomGUITextures.LeaderboardsOffTexture.height);
			__leaderboardHeightOffset = __height * 0.01f;
			__beatMyScoreWidth = __width * 0.7f;
			__beatMyScoreHeight = __beatMyScoreWidth / ((float)CustomGUITextures.BeatMyScoreOffTexture.width / (float)CustomGUITextures.BeatMyScoreOffTexture.height);
			__beatMyScoreHeightOffset = __height * 0.01f;
			__navigateButtonWidth = __width * 0.16f;
            __navigateButtonHeight = __navigateButtonWidth / ((float)CustomGUITextures.WatchVideoOffTexture.width / (float)CustomGUITextures.WatchVideoOffTexture.height);
			__navigateButtonHeightOffset = __height * 0.06f;
			__navigateButtonHeightCenterOffset = __height * 0.03f;
			__navigateButtonWidthOffset = __width * 0.32f;
			__navigateLabelWidth = __navigateButtonWidth * 1.5f;
			__navigateLabelHeight = __navigateButtonHeight * 0.6f;
			__navigateLabelHeightOffset = __height * 0.01f;
			
			__shareTextureWidth = __width;
			__shareTextureHeight = __shareTextureWidth / ((float)CustomGUITextures.ShareTexture.width / (float)CustomGUITextures.ShareTexture.height);
			__shareButtonWidth = __width * 0.1f;
			__shareButtonHeight = __shareButtonWidth / ((float)CustomGUITextures.FacebookOffTexture.width / (float)CustomGUITextures.FacebookOffTexture.height);
			__shareButtonWidthCenterOffset = __width * 0.06f;
			__shareButtonHeightBottomOffset = __height * 0.05f;
			
			__sawSize = __width * 0.5f;
			
			__playPauseButtonWidth = __width * 0.1f;
			__playPauseButtonHeight = __playPauseButtonWidth / ((float)CustomGUITextures.PlayButtonTexture.width / (float)CustomGUITextures.PlayButtonTexture.height);
			__playPauseButtonWidthOffset = __width * 0.05f;
			__playPauseButtonHeightOffset = __width * 0.05f;
			__pauseTextureWidth = __width;
			__pauseTextureHeight = __pauseTextureWidth / ((float)CustomGUITextures.PauseTexture.width / (float)CustomGUITextures.PauseTexture.height);
			__switcherIndicatorWidth = __width * 0.25f;
			__switcherIndicatorHeight = __switcherIndicatorWidth / ((float)CustomGUITextures.SwitchOffTexture.width / (float)CustomGUITextures.SwitchOffTexture.height);
			__switcherLabelWidth = __switcherIndicatorWidth;
			__switcherLabelHeight = __switcherIndicatorHeight;
			__switcherButtonWidth = __switcherIndicatorHeight * 0.95f;
			__switcherButtonHeight = __switcherIndicatorHeight * 0.95f;
			__switcherWidthOffset = __width * 0.02f;
			__switcherHeightOffset = __height * 0.05f;
			__switcherButtonHeightOffset = __switcherIndicatorHeight * 0.06f;
			__navigatePauseButtonsWidthOffset = __height * 0.075f;
			__navigatePauseButtonsHeightOffset = __width * 0.3f;
			__pauseTitleWidth = __width * 0.5f;
			__pauseTitleHeight = __height * 0.15f;
			__pauseTitleHeightOffset = __height * -0.025f;
			__recordVideoTextureWidth = __width * 0.15f;
			__recordVideoTextureHeight = __recordVideoTextureWidth / ((float)CustomGUITextures.RecTexture.width / (float)CustomGUITextures.RecTexture.height);
			
			InitRects();
			
			UpdateGUISkins();
			
			__floatingDamageHeight = SmallLabelSkin.label.fontSize * 2;
			__floatingDamageWidth = __floatingDamageHeight * 2;
			
		}
		
		
		
		/// <summary>
		/// Builds every Rect from the sizes computed in InitUI, so it must run after them. It also
		/// rebuilds the blade and switcher animation objects each frame, and any animation already
		/// running keeps its own instance.
		/// </summary>
		private void InitRects() {
			// The blade Rect is reset every frame to the animation's ending position. While a
			// blade animation runs, AnimateBlade then overrides x and y with the current position
			// during OnGUI.
			_bladeOnAnimation = new TranslateAnimation(new Vector2(0, __bladeHeight), new Vector2(0, 0), 0.5f, false);
			__bladeTextureRect = new Rect(_bladeOnAnimation.GetEndingPosition().x,
				_bladeOnAnimation.GetEndingPosition().y, __bladeWidth, __bladeHeight);
			
			__scoreTitleLabelRect = new Rect(__center - __scoreWidth / 2, __scoreHeightOffset, __scoreWidth, __scoreHeight);
			__scoreValueLabelRect = new Rect(__center - __scoreValueWidth / 2, 
					__scoreHeightOffset + __scoreHeight + __scoreValueHeightOffset, __scoreValueWidth, __scoreValueHeight);
			
			__leaderboardButtonRect = new Rect(__center - __leaderboardWidth / 2, 
					__scoreHeightOffset + __scoreHeight + __scoreValueHeightOffset + __scoreValueHeight + __leaderboardHeightOffset,
					__leaderboardWidth, __leaderboardHeight);
			__beatMyScoreButtonRect = new Rect(__center - __beatMyScoreWidth / 2,
				__scoreHeightOffset + __scoreHeight + __scoreValueHeightOffset + __scoreValueHeight + __leaderboardHeightOffset + __leaderboardHeight + __beatMyScoreHeightOffset,
				__beatMyScoreWidth, __beatMyScoreHeight);

			// The three navigation buttons sit just below the blade, spaced 0.32 of the screen
			// width apart. The middle one is lowered by a further 3% of the screen height, and
			// each caption sits under its button with the same shifts.
			__watchVideoButtonRect = new Rect(__center - __navigateButtonWidth / 2 - __navigateButtonWidthOffset,
					__bladeHeight + __navigateButtonHeightOffset,
					__navigateButtonWidth, __navigateButtonHeight);
			__restartGameButtonRect = new Rect(__center - __navigateButtonWidth / 2,
					__bladeHeight + __navigateButtonHeightOffset + __navigateButtonHeightCenterOffset,
					__navigateButtonWidth, __navigateButtonHeight);
			__homeButtonRect = new Rect(__center - __navigateButtonWidth / 2 + __navigateButtonWidthOffset,
					__bladeHeight + __navigateButtonHeightOffset,
					__navigateButtonWidth, __navigateButtonHeight);
			
			__watchVideoTitleLabelRect = new Rect(__center - __navigateLabelWidth / 2 - __navigateButtonWidthOffset,
					__bladeHeight + __navigateButtonHeightOffset + __navigateButtonHeight + __navigateLabelHeightOffset,
					__navigateLabelWidth, __navigateLabelHeight);
			__restartGameTitleLabelRect = new Rect(__center - __navigateLabelWidth / 2,
					__bladeHeight + __navigateButtonHeightOffset + __navigateButtonHeightCenterOffset + __navigateButtonHeight + __navigateLabelHeightOffset,
					__navigateLabelWidth, __navigateLabelHeight);
			__homeTitleLabelRect = new Rect(__center - __navigateLabelWidth / 2 + __navigateButtonWidthOffset,
					__bladeHeight + __navigateButtonHeightOffset + __navigateButtonHeight + __navigateLabelHeightOffset,
					__navigateLabelWidth, __navigateLabelHeight);
			
			__shareTextureRect = new Rect(__center - __shareTextureWidth / 2,
				__height - __shareTextureHeight, __shareTextureWidth, __shareTextureHeight);
			// The two share buttons sit 6% of the width to either side of the centre, resting 5%
			// of the height above the bottom edge.
			__facebookButtonRect = new Rect(__center - __shareButtonWidthCenterOffset - __shareButtonWidth,
					__height - __shareButtonHeightBottomOffset - __shareButtonHeight,
					__shareButtonWidth, __shareButtonHeight);
			__youtubeButtonRect = new Rect(__center + __shareButtonWidthCenterOffset,
					__height - __shareButtonHeightBottomOffset - __shareButtonHeight,
					__shareButtonWidth, __shareButtonHeight);
			
			__sawRect = new Rect(__center - __sawSize / 2, __height / 2 - __sawSize / 2, __sawSize, __sawSize);
			
			__playPauseButtonRect = new Rect(__playPauseButtonWidthOffset,
					__playPauseButtonHeightOffset, __playPauseButtonWidth, __playPauseButtonHeight);
			__pauseTextureRect = new Rect(__center - __pauseTextureWidth / 2,
					__height / 2 - __pauseTextureHeight / 2, __pauseTextureWidth, __pauseTextureHeight);
			
			__musicSwitcherLabelRect = new Rect(__center - __switcherLabelWidth - __switcherWidthOffset,
					__height / 2 - __switcherLabelHeight - __switcherHeightOffset, __switcherLabelWidth, __switcherLabelHeight);
			__soundsSwitcherLabelRect = new Rect(__center - __switcherLabelWidth - __switcherWidthOffset,
					__height / 2 + __switcherLabelHeight - __switcherHeightOffset * 2, __switcherLabelWidth, __switcherLabelHeight);
			__musicSwitcherIndicatorRect = new Rect(__center + __switcherWidthOffset, __height / 2 - __switcherIndicatorHeight - __switcherHeightOffset,
					__switcherIndicatorWidth, __switcherIndicatorHeight);
			__soundsSwitcherIndicatorRect = new Rect(__center + __switcherWidthOffset, __height / 2 + __switcherIndicatorHeight - __switcherHeightOffset * 2,
					__switcherIndicatorWidth, __switcherIndicatorHeight);
			
			// Each On animation slides the knob from the left edge of its indicator to the right
			// edge minus the knob width, over 0.3 seconds. Each Off animation runs the same path
			// in reverse.
			_pauseMusicOnAnimation = new TranslateAnimation(new Vector2(__musicSwitcherIndicatorRect.x, __musicSwitcherIndicatorRect.y + __switcherButtonHeightOffset),
					new Vector2(__musicSwitcherIndicatorRect.x + __musicSwitcherIndicatorRect.width - __switcherButtonWidth, __musicSwitcherIndicatorRect.y + __switcherButtonHeightOffset), 0.3f, false);
			_pauseMusicOffAnimation = new TranslateAnimation(new Vector2(__musicSwitcherIndicatorRect.x + __musicSwitcherIndicatorRect.width - __switcherButtonWidth, 
					__musicSwitcherIndicatorRect.y + __switcherButtonHeightOffset), new Vector2(__musicSwitcherIndicatorRect.x, __musicSwitcherIndicatorRect.y + __switcherButtonHeightOffset), 0.3f, false);
			_pauseSoundsOnAnimation = new TranslateAnimation(new Vector2(__soundsSwitcherIndicatorRect.x, __soundsSwitcherIndicatorRect.y + __switcherButtonHeightOffset),
					new Vector2(__soundsSwitcherIndicatorRect.x + __soundsSwitcherIndicatorRect.width - __switcherButtonWidth, __soundsSwitcherIndicatorRect.y + __switcherButtonHeightOffset), 0.3f, false);
			_pauseSoundsOffAnimation = new TranslateAnimation(new Vector2(__soundsSwitcherIndicatorRect.x + __soundsSwitcherIndicatorRect.width - __switcherButtonWidth,
					__soundsSwitcherIndicatorRect.y + __switcherButtonHeightOffset), new Vector2(__soundsSwitcherIndicatorRect.x, __soundsSwitcherIndicatorRect.y + __switcherButtonHeightOffset), 0.3f, false);
			
			// When no animation is running, the knob rests at the right end for enabled and at the
			// left end for disabled. This follows the current setting, which the button handlers
			// change at the moment the animation starts.
			if (_settingsControllerComponent.MusicEnabled) {
				__musicSwitcherButtonRect = new Rect(_pauseMusicOnAnimation.GetEndingPosition().x, _pauseMusicOnAnimation.GetEndingPosition().y, __switcherButtonWidth, __switcherButtonHeight);
			} else {
				__musicSwitcherButtonRect = new Rect(_pauseMusicOnAnimation.GetStartingPosition().x, _pauseMusicOnAnimation.GetStartingPosition().y, __switcherButtonWidth, __switcherButtonHeight);
			}
			if (_settingsControllerComponent.SoundsEnabled) {
				__soundsSwitcherButtonRect = new Rect(_pauseSoundsOnAnimation.GetEndingPosition().x, _pauseSoundsOnAnimation.GetEndingPosition().y, __switcherButtonWidth, __switcherButtonHeight);
			} else {
				__soundsSwitcherButtonRect = new Rect(_pauseSoundsOnAnimation.GetStartingPosition().x, _pauseSoundsOnAnimation.GetStartingPosition().y, __switcherButtonWidth, __switcherButtonHeight);
			}
			
			__restartPauseButtonRect = new Rect(__center - __navigatePauseButtonsWidthOffset - __playPauseButtonWidth / 2,
					__height / 2 + __pauseTextureHeight / 2 - __navigatePauseButtonsHeightOffset, __playPauseButtonWidth, __playPauseButtonHeight);
			__homePauseButtonRect = new Rect(__center + __navigatePauseButtonsWidthOffset - __playPauseButtonWidth / 2,
					__height / 2 + __pauseTextureHeight / 2 - __navigatePauseButtonsHeightOffset, __playPauseButtonWidth, __playPauseButtonHeight);
			__pauseTitleRect = new Rect(__center - __pauseTitleWidth / 2,
					__musicSwitcherIndicatorRect.y + __switcherButtonHeightOffset - __pauseTitleHeight - __pauseTitleHeightOffset, __pauseTitleWidth, __pauseTitleHeight);
			
			// Mirrors the play/pause button: same top offset, and the same inset from the right
			// edge that the play/pause button has from the left.
			__recordVideoTextureRect = new Rect(__width - __recordVideoTextureWidth - __playPauseButtonWidthOffset,
				__playPauseButtonHeightOffset, __recordVideoTextureWidth, __recordVideoTextureHeight);
		}
		
		/// <summary>
		/// FinishGame runs before anything is drawn. Its DetectTouch call chooses the button
		/// textures drawn below, and its AnimateScore call must come before AnimateBlade, which
		/// uses up the frame's delta.
		/// </summary>
		private void DrawResults() {
			FinishGame();
			
			AnimateBlade();
			
			#region Blade&Score
			// Crossing the blade delay also sets IsHeadExploded, which FinishGame needs before it
			// will stop a running video recording.
			if (_resultTimer >= _bladeDelay) {
				if (!_isBladeAnimationStarted) {
					_settingsControllerComponent.IsHeadExploded = true;
					OnAnimateBlade();
					_isBladeAnimationStarted = true;
				}
				
				// The blade is drawn rotated 180 degrees about the centre of its resting Rect.
				// Starting at y equal to bladeHeight, it begins fully above the screen and slides
				// down until it is flush with the top, upside down. The second call undoes the
				// rotation for later drawing.
				GUIUtility.RotateAroundPivot(180, new Vector2(__bladeWidth / 2, __bladeHeight / 2));
				GUI.DrawTexture(__bladeTextureRect, CustomGUITextures.ResultsBladeTexture);
				GUIUtility.RotateAroundPivot(-180, new Vector2(__bladeWidth / 2, __bladeHeight / 2));
				
				
			}
			if (_resultTimer >= _scoreDelay) {
				GUI.skin = CustomLabelSkin;
				GUI.Label(__scoreTitleLabelRect, "SCORE");
				GUI.skin = CustomBigLabelSkin;
				GUI.Label(__scoreValueLabelRect, Math.Round(_scoreAnimValue).ToString());
				GUI.skin = null;
				GUI.DrawTexture(__leaderboardButtonRect, CustomGUITextures.LeaderboardsTexture);
				GUI.DrawTexture(__beatMyScoreButtonRect, CustomGUITextures.BeatMyScoreTexture);
			}
			
			if (_settingsControllerComponent.IsRecordingVideo && _resultTimer >= _shareItemsDelay) {
				GUI.DrawTexture(__shareTextureRect, CustomGUITextures.ShareTexture);
				GUI.DrawTexture(__facebookButtonRect, CustomGUITextures.FacebookTexture);
				GUI.DrawTexture(__youtubeButtonRect, CustomGUITextures.YoutubeTexture);
			}
			#endregion
			
			// The three captions share this skin, and it is cleared at the end so other drawing is
			// not affected.
			GUI.skin = YellowLabelGUISkin;
			
			if (_resultTimer >= _watchVideoButtonDelay) {
				GUI.DrawTexture(__watchVideoButtonRect, CustomGUITextures.WatchVideoTexture);
				GUI.Label(__watchVideoTitleLabelRect, "Watch\nvideos");
			}
			if (_resultTimer >= _restartButtonDelay) {
				GUI.DrawTexture(__restartGameButtonRect, CustomGUITextures.RestartTexture);
				GUI.Label(__restartGameTitleLabelRect, "Restart");
			}
			if (_resultTimer >= _homeButtonDelay) {
				GUI.DrawTexture(__homeButtonRect, CustomGUITextures.HomeTexture);
				GUI.Label(__homeTitleLabelRect, "Home");
			}
			
			GUI.skin = null;
		}
		
		/// <summary>
		/// Draws nothing unless IsLoading is true. ResetSettingsController sets it just before a
		/// scene load begins.
		/// </summary>
		private void DrawLoad() {
			if (_settingsControllerComponent.IsLoading) {
				AnimateLoading();
				// The saw spins about the screen centre, which is also the centre of __sawRect, so
				// it turns in place. The rotation is undone before the label is drawn.
				GUIUtility.RotateAroundPivot(_loadingAngle, new Vector2(__center, __height / 2));
				GUI.DrawTexture(__sawRect, CustomGUITextures.SawTexture);
				GUIUtility.RotateAroundPivot(-_loadingAngle, new Vector2(__center, __height / 2));
				GUI.skin = SmallLabelSkin;
				GUI.Label(__sawRect, "LOADING...");
				GUI.skin = null;
			}
		}
		
		/// <summary>
		/// ProcessGame advances the countdown or round timer and may switch to RESULTS. The switch
		/// takes effect on the next OnGUI call, so this pass still draws the HUD.
		/// </summary>
		private void DrawGame() {
			ProcessGame();
			
			AnimatePauseOverlay();
			
			DetectTouch();
			
			GUI.DrawTexture(__playPauseButtonRect, _playPauseTexture);
			// The texture is drawn first, then an invisible button with GUIStyle.none is placed
			// over it to catch the click.
			if (GUI.Button(__playPauseButtonRect, string.Empty, GUIStyle.none) && !_isInputDisabled) {
				PlayButtonClickSound();
				OnPlayPauseButton();
			}
			
		    GUI.skin = CustomLabelSkin;
		    GUI.Label(new Rect(Screen.width/2-Screen.width/4, 25, Screen.width/2, __playPauseButtonHeight),_timerText);
			GUI.skin = null;
			
			// Each new hit is consumed once through ResetHit. Only hits above 5 become labels and
			// add to PlayerExperience, while a critical hit is counted whatever its size.
			if (ScoreControllerComponent.IsGetHit()) {
				__lastHitLabelLifetime = 3;
				__lastHit = ScoreControllerComponent.GetLastHit();
				FloatingDamageLabel label = new FloatingDamageLabel();
				// WorldToScreenPoint measures y from the bottom, but GUI coordinates measure y
				// from the top, so the height is flipped.
				label.Position = Camera.main.WorldToScreenPoint(ScoreControllerComponent.GetLastHitPosition());
				label.Position.y = Screen.height - label.Position.y;
				// Clamps x to the range from one label width to the screen width minus one label
				// width. With a 172-pixel label on a 1080 screen, x stays between 172 and 908.
				if (label.Position.x > Screen.width - __floatingDamageWidth) {
					label.Position.x = Screen.width - __floatingDamageWidth;
				}
				if (label.Position.x < __floatingDamageWidth) {
					label.Position.x = __floatingDamageWidth;
				}
				label.Lifetime = 1;
				label.IsCriticalHit = ScoreControllerComponent.IsLastHitCritical();
				
				// The experience gain is read back from the rounded text. A hit of 12.6 shows "13"
				// and adds 13 to PlayerExperience.
				if(__lastHit > 5f)
				{
					__lastHitSummary += __lastHit;
					label.Value = Math.Round(__lastHit).ToString();
					_settingsControllerComponent.PlayerExperience+=Int32.Parse(label.Value);
					_floatingDamageLabels.Enqueue(label);
				}
				
				if (label.IsCriticalHit) {
					_settingsControllerComponent.CriticalDamageAmount++;
				}
				ScoreControllerComponent.ResetHit();
			}
			
			GUI.skin = null;
		
			if (_settingsControllerComponent.IsRecordingVideo) {
				GUI.DrawTexture(__recordVideoTextureRect, CustomGUITextures.RecTexture);
			}
			
			GUI.skin = CustomLabelSkin;
			GUI.Label(new Rect(Screen.width/2-Screen.width/4, 25+__playPauseButtonHeight, Screen.width/2, __playPauseButtonHeight),Math.Round(ScoreControllerComponent.GetScore()).ToString());
			GUI.skin = null;
			
			__lastHitLabelLifetime -= _deltaTime;
			// Each label gets the small skin and, for critical hits, a red content colour. The
			// colour is reset to white right after the label so later GUI calls are not tinted.
			foreach (FloatingDamageLabel label in _floatingDamageLabels) {
				GUI.skin = SmallLabelSkin;
				if (label.IsCriticalHit) {
					GUI.contentColor = Color.red;
				}
				
				GUI.Label(new Rect(label.Position.x, label.Position.y, __floatingDamageWidth, __floatingDamageHeight), label.Value);
				GUI.contentColor = Color.white;
				GUI.skin = null;
			}
			
			if (_isPaused) {
				GUI.DrawTexture(__pauseTextureRect, CustomGUITextures.PauseTexture);
				GUI.skin = CustomLabelSkin;
				GUI.Label(__pauseTitleRect, "PAUSE");
				GUI.Label(__musicSwitcherLabelRect, "music");
				GUI.Label(__soundsSwitcherLabelRect, "sound");
				GUI.skin = null;
				
				// The indicator shows the current setting, and an invisible button over it toggles
				// that setting. The knob is drawn after the button so it appears on top.
				if (_settingsControllerComponent.MusicEnabled) {
					GUI.DrawTexture(__musicSwitcherIndicatorRect, CustomGUITextures.SwitchOnTexture);
				} else {
					GUI.DrawTexture(__musicSwitcherIndicatorRect, CustomGUITextures.SwitchOffTexture);
				}
				if (GUI.Button(__musicSwitcherIndicatorRect, string.Empty, GUIStyle.none) && !_isInputDisabled) {
					PlaySwitcherClickSound();
					OnPauseMusicButton();
				}
				
				if (_settingsControllerComponent.SoundsEnabled) {
					GUI.DrawTexture(__soundsSwitcherIndicatorRect, CustomGUITextures.SwitchOnTexture);
				} else {
					GUI.DrawTexture(__soundsSwitcherIndicatorRect, CustomGUITextures.SwitchOffTexture);
				}
				if (GUI.Button(__soundsSwitcherIndicatorRect, string.Empty, GUIStyle.none) && !_isInputDisabled) {
					PlaySwitcherClickSound();
					OnPauseSoundsButton();
				}
				
				GUI.DrawTexture(__musicSwitcherButtonRect, CustomGUITextures.SwitchButtonTexture);
				GUI.DrawTexture(__soundsSwitcherButtonRect, CustomGUITextures.SwitchButtonTexture);
				
				GUI.DrawTexture(__restartPauseButtonRect, CustomGUITextures.PauseReplayButtonTexture);
				GUI.DrawTexture(__homePauseButtonRect, CustomGUITextures.PauseHomeButtonTexture);
			}
		}
		
		/// <summary>
		/// Only the first OnGUI pass of a frame advances the switcher knobs. A finished animation
		/// is released to null, which lets its toggle button respond again.
		/// </summary>
		private void AnimatePauseOverlay() {
			if (!_deltaTimeUsed) {
				if (_pauseMusicAnimation != null) {
					if (_pauseMusicAnimation.IsRunning()) {
						_pauseMusicAnimation.Animate(_deltaTime);
						Vector2 currentPosition = _pauseMusicAnimation.GetCurrentPosition();
						__musicSwitcherButtonRect.x = currentPosition.x;
						__musicSwitcherButtonRect.y = currentPosition.y;
					} else {
						_pauseMusicAnimation = null;
					}
				}
				if (_pauseSoundsAnimation != null) {
					if (_pauseSoundsAnimation.IsRunning()) {
						_pauseSoundsAnimation.Animate(_deltaTime);
						Vector2 currentPosition = _pauseSoundsAnimation.GetCurrentPosition();
						__soundsSwitcherButtonRect.x = currentPosition.x;
						__soundsSwitcherButtonRect.y = currentPosition.y;
					} else {
						_pauseSoundsAnimation = null;
					}
				}
				_deltaTimeUsed = true;
			}
		}
		
		/// <summary>
		/// The blade's per-frame step. It also claims the frame's delta even when no blade
		/// animation is set, which is why AnimateScore has to run before it.
		/// </summary>
		private void AnimateBlade() {
			if (!_deltaTimeUsed) {
				if (_bladeAnimation != null) {
					if (_bladeAnimation.IsRunning()) {
						_bladeAnimation.Animate(_deltaTime);
						Vector2 currentPosition = _bladeAnimation.GetCurrentPosition();
						__bladeTextureRect.x = currentPosition.x;
						__bladeTextureRect.y = currentPosition.y;
					} else {
						_bladeAnimation = null;
					}
				}
				_deltaTimeUsed = true;
			}
		}
		
		/// <summary>
		/// Uses the same delta guard as the other animations, so the saw turns once per frame no
		/// matter how many OnGUI passes happen.
		/// </summary>
		private void AnimateLoading() {
			if (_deltaTimeUsed) {
				return;
			}
			_deltaTimeUsed = true;
			_loadingAnimation.Animate(_deltaTime);
			_loadingAngle = _loadingAnimation.GetCurrentAngle();
		}
		
		/// <summary>
		/// Ignored while a blade animation is already set; once finished and cleared it could start
		/// again, so the caller guards it with _isBladeAnimationStarted.
		/// </summary>
		private void OnAnimateBlade() {
			if (_bladeAnimation != null) {
				return;
			}
			// _bladeOnAnimation is replaced every frame by InitRects, so this captures the
			// instance of the moment and Init starts it.
			_bladeAnimation = _bladeOnAnimation;
			_bladeAnimation.Init();
		}
		
		/// <summary>
		/// Ignored while the knob is still moving. Otherwise it logs the event for the active room,
		/// starts the matching slide and flips MusicEnabled immediately.
		/// </summary>
		private void OnPauseMusicButton() {
			if (_pauseMusicAnimation != null) {
				return;
			}
			if (_settingsControllerComponent.MusicEnabled) {
				FlurryManager.LogEvent(FlurryManager.EventList.Room_ID_Music_Off_Button.ToString(), _settingsControllerComponent.ActiveRoom.ToString());
				_pauseMusicAnimation = _pauseMusicOffAnimation;
				_pauseMusicAnimation.Init();
				_settingsControllerComponent.MusicEnabled = false;
			} else {
                FlurryManager.LogEvent(FlurryManager.EventList.Room_ID_Music_On_Button.ToString(), _settingsControllerComponent.ActiveRoom.ToString());
				_pauseMusicAnimation = _pauseMusicOnAnimation;
				_pauseMusicAnimation.Init();
				_settingsControllerComponent.MusicEnabled = true;
			}
		}
		
		private void OnPauseSoundsButton() {
			if (_pauseSoundsAnimation != null) {
				return;
			}
			if (_settingsControllerComponent.SoundsEnabled) {
                FlurryManager.LogEvent(FlurryManager.EventList.Room_ID_Sounds_Off_Button.ToString(), _settingsControllerComponent.ActiveRoom.ToString());
				_pauseSoundsAnimation = _pauseSoundsOffAnimation;
				_pauseSoundsAnimation.Init();
				_settingsControllerComponent.SoundsEnabled = false;
			} else {
                FlurryManager.LogEvent(FlurryManager.EventList.Room_ID_Sounds_On_Button.ToString(), _settingsControllerComponent.ActiveRoom.ToString());
				_pauseSoundsAnimation = _pauseSoundsOnAnimation;
				_pauseSoundsAnimation.Init();
				_settingsControllerComponent.SoundsEnabled = true;
			}
		}
		
		/// <summary>
		/// The branch reads _isPaused before the toggle at the end. Pausing pauses recording, path
		/// movement and the animator and disables gestures; resuming reverses each step.
		/// </summary>
		private void OnPlayPauseButton() {
			if (_isPaused) {
                FlurryManager.LogEvent(FlurryManager.EventList.Room_ID_InGame_Resume_Button.ToString(), _settingsControllerComponent.ActiveRoom.ToString());
				if (_settingsControllerComponent.IsRecordingVideo) {
					VideoControllerComponent.ResumeRecordingVideo();	
				}
				BezierMoveComponent.Resume();
				_settingsControllerComponent.IsPaused = false;
				if (CustomAnimator != null) {
					CustomAnimator.speed = 1;
				}
				
				_playPauseTexture = CustomGUITextures.PauseButtonTexture;
				
				GesturesControllerCompenent.EnableInput();
			} else {
                FlurryManager.LogEvent(FlurryManager.EventList.Room_ID_InGame_Pause_Button.ToString(), _settingsControllerComponent.ActiveRoom.ToString());
                if (_settingsControllerComponent.IsRecordingVideo) {
					VideoControllerComponent.PauseRecordingVideo();
				}
				BezierMoveComponent.Pause();
				_settingsControllerComponent.IsPaused = true;
				if (CustomAnimator != null) {
					CustomAnimator.speed = 0;
				}
				
				_playPauseTexture = CustomGUITextures.PlayButtonTexture;
				
				GesturesControllerCompenent.DisableInput();
			}
			// Toggled last, so the branch above reflects the state before the click.
			_isPaused = !_isPaused;
		}
		
		/// <summary>
		/// A click counts only on release. While the pointer is held inside the Rect the On texture
		/// is shown and false is returned. On the frame the pointer is released inside, the Off
		/// texture is restored and true is returned.
		/// </summary>
		private bool AnimateButton(ref Texture2D mainTexture, Texture2D onTexture, Texture2D offTexture, Rect rect) {
			if (CustomInput.IsMouseDown() && rect.Contains(CustomInput.GetMouseInvertedPosition())) {
				mainTexture = onTexture;
			} else {
				mainTexture = offTexture;
				if (CustomInput.IsMouseUpOnThisFrame() && rect.Contains(CustomInput.GetMouseInvertedPosition())) {
					return true;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// Returns at once after an action fired in an earlier pass of this frame. On the results
		/// screen each navigation button plays its sound once when it appears and only becomes
		/// clickable after its delay. On the game screen only the two pause-menu buttons are
		/// handled, and only while paused.
		/// </summary>
		private void DetectTouch() {
			if (_temporaryDisableInput || _isInputDisabled) {
				return;
			}
			// The head explosion sound plays on the first results pass that gets past the input
			// guard.
			if (_screenId == ScreenID.RESULTS) {
				if (!_isHeadExplosionSoundPlayed) {
					HeadExplosionSound();
					_isHeadExplosionSoundPlayed = true;
				}
				if (_resultTimer >= _watchVideoButtonDelay) {
					if (!_isWatchVideoButtonSoundPlayed) {
						PlayGurgleSound();
						_isWatchVideoButtonSoundPlayed = true;
					}
					if (AnimateButton(ref CustomGUITextures.WatchVideoTexture, CustomGUITextures.WatchVideoOnTexture, CustomGUITextures.WatchVideoOffTexture, __watchVideoButtonRect)) {
                        FlurryManager.LogEvent(FlurryManager.EventList.Room_ID_WatchVideos_Button.ToString(), _settingsControllerComponent.ActiveRoom.ToString());
						// Each action sets _temporaryDisableInput so the other buttons checked
						// later in this same pass stay inactive too.
						_temporaryDisableInput = true;
						PlayButtonClickSound();
						VideoControllerComponent.PlayVideo();
					}
				}
				if (_resultTimer >= _restartButtonDelay) {
					if (!_isRestartButtonSoundPlayed) {
						PlayGurgleSound();
						_isRestartButtonSoundPlayed = true;
					}
					if (AnimateButton(ref CustomGUITextures.RestartTexture, CustomGUITextures.RestartOnTexture, CustomGUITextures.RestartOffTexture, __restartGameButtonRect)) {
                        FlurryManager.LogEvent(FlurryManager.EventList.Room_ID_Restart_Button.ToString(), _settingsControllerComponent.ActiveRoom.ToString());
						_temporaryDisableInput = true;
						PlayButtonClickSound();
						RestartLevel();
					}
				}
				if (_resultTimer >= _homeButtonDelay) {
					if (!_isHomeButtonSoundPlayed) {
						PlayGurgleSound();
						_isHomeButtonSoundPlayed = true;
					}
					if (AnimateButton(ref CustomGUITextures.HomeTexture, CustomGUITextures.HomeOnTexture, CustomGUITextures.HomeOffTexture, __homeButtonRect)) {
                        FlurryManager.LogEvent(FlurryManager.EventList.Room_ID_Home_Button.ToString(), _settingsControllerComponent.ActiveRoom.ToString());
						_temporaryDisableInput = true;
						PlayButtonClickSound();
						NavigateToMainMenu();
					}
				}
				if (_resultTimer >= _scoreDelay) {
					if (AnimateButton(ref CustomGUITextures.LeaderboardsTexture, CustomGUITextures.LeaderboardsOnTexture, CustomGUITextures.LeaderboardsOffTexture, __leaderboardButtonRect)) {
                        FlurryManager.LogEvent(FlurryManager.EventList.Room_ID_Leaderboards_Button.ToString(), _settingsControllerComponent.ActiveRoom.ToString());
						_temporaryDisableInput = true;
						PlayButtonClickSound();
						GameCenterControllerComponent.ShowLeaderboard();
					}
					
					if (AnimateButton(ref CustomGUITextures.BeatMyScoreTexture, CustomGUITextures.BeatMyScoreOnTexture, CustomGUITextures.BeatMyScoreOffTexture, __beatMyScoreButtonRect)) {
						PlayButtonClickSound();
						InviteManagerComponent.Invite();
						_temporaryDisableInput = true;
					}
				}
				if (_resultTimer >= _shareItemsDelay && _settingsControllerComponent.IsRecordingVideo) {
					if (AnimateButton(ref CustomGUITextures.FacebookTexture, CustomGUITextures.FacebookOnTexture, CustomGUITextures.FacebookOffTexture, __facebookButtonRect)) {
                        FlurryManager.LogEvent(FlurryManager.EventList.Room_ID_FacebookShare.ToString(), _settingsControllerComponent.ActiveRoom.ToString());
						_temporaryDisableInput = true;
						PlayButtonClickSound();
						VideoControllerComponent.ShareVideo();
					}
					if (AnimateButton(ref CustomGUITextures.YoutubeTexture, CustomGUITextures.YoutubeOnTexture, CustomGUITextures.YoutubeOffTexture, __youtubeButtonRect)) {
                        FlurryManager.LogEvent(FlurryManager.EventList.Room_ID_YouTubeShare.ToString(), _settingsControllerComponent.ActiveRoom.ToString());
						_temporaryDisableInput = true;
						PlayButtonClickSound();
						VideoControllerComponent.ShareVideo();
					}
				}
			} else if (_screenId == ScreenID.GAME && _isPaused) {
				if (AnimateButton(ref CustomGUITextures.PauseHomeButtonTexture, CustomGUITextures.PauseHomeButtonOnTexture, CustomGUITextures.PauseHomeButtonOffTexture, __homePauseButtonRect)) {
                    FlurryManager.LogEvent(FlurryManager.EventList.Room_ID_InGame_Home_Button.ToString(), _settingsControllerComponent.ActiveRoom.ToString());
					_temporaryDisableInput = true;
					PlayButtonClickSound();
					NavigateToMainMenu();
				}
				if (AnimateButton(ref CustomGUITextures.PauseReplayButtonTexture, CustomGUITextures.PauseReplayButtonOnTexture, CustomGUITextures.PauseReplayButtonOffTexture, __restartPauseButtonRect)) {
                    FlurryManager.LogEvent(FlurryManager.EventList.Room_ID_InGame_Restart_Button.ToString(), _settingsControllerComponent.ActiveRoom.ToString());
					_temporaryDisableInput = true;
					PlayButtonClickSound();
					RestartLevel();
				}
			}
		}
		
		private void AnimateScore() {
			// Called before AnimateBlade, which marks this frame's delta as used.
			if (_scoreAnimRemaining <= 0 || _deltaTimeUsed) {
				return;
			}
			// The score counts up in a straight line. With a length of 4 and 3 seconds left, t is
			// 0.25, so a score of 200 shows 50. Remaining is clamped at 0 so the final frame shows
			// the exact score.
			_scoreAnimRemaining -= Time.deltaTime;
			if (_scoreAnimRemaining < 0) {
				_scoreAnimRemaining = 0;
			}
			float t = (_scoreAnimLength - _scoreAnimRemaining) / _scoreAnimLength;
			_scoreAnimValue = ScoreControllerComponent.GetScore() * t;
		}
		
		/// <summary>
		/// Each Play helper logs, then plays its clip once through this GameObject's AudioSource,
		/// if both exist. The Go, Score and HeadExplosion helpers also log a FlurryManager event.
		/// </summary>
		private void PlayButtonClickSound() {
			Debug.Log("CLICK!");
			if (CustomSounds.ClickAudioClip != null && gameObject.audio != null) {
				gameObject.audio.PlayOneShot(CustomSounds.ClickAudioClip);
			}
		}
		
		private void PlaySwitcherClickSound() {
			Debug.Log("SWITCHER!");
			if (CustomSounds.SwitcherAudioClip != null && gameObject.audio != null) {
				gameObject.audio.PlayOneShot(CustomSounds.SwitcherAudioClip);
			}
		}
		
		private void PlayThreeSound() {
			Debug.Log("THREE!");
			if (CustomSounds.ThreeAudioClip != null && gameObject.audio != null) {
				gameObject.audio.PlayOneShot(CustomSounds.ThreeAudioClip);
			}
		}
		
		private void PlayTwoSound() {
			Debug.Log("TWO!");
			if (CustomSounds.TwoAudioClip != null && gameObject.audio != null) {
				gameObject.audio.PlayOneShot(CustomSounds.TwoAudioClip);
			}
		}
		
		private void PlayOneSound() {
			Debug.Log("ONE!");
			if (CustomSounds.OneAudioClip != null && gameObject.audio != null) {
				gameObject.audio.PlayOneShot(CustomSounds.OneAudioClip);
			}
		}
		
		private void PlayGoSound() {
			Debug.Log("GO!");
            FlurryManager.LogEvent(FlurryManager.EventList.Room_ID_Started.ToString(), _settingsControllerComponent.ActiveRoom.ToString());
			if (CustomSounds.GoAudioClip != null && gameObject.audio != null) {
				gameObject.audio.PlayOneShot(CustomSounds.GoAudioClip);
			}
		}
		
		private void PlayScoreSound() {
			Debug.Log("SCORE!");
            FlurryManager.LogEvent(FlurryManager.EventList.Room_ID_Finished.ToString(), _settingsControllerComponent.ActiveRoom.ToString());
			if (CustomSounds.ScoreAudioClip != null && gameObject.audio != null) {
				gameObject.audio.PlayOneShot(CustomSounds.ScoreAudioClip);
			}
		}
		
		private void PlayGurgleSound() {
			Debug.Log("GURGLE!");
			if (CustomSounds.AnimatedScoreButtonsAudioClip != null && gameObject.audio != null) {
				gameObject.audio.PlayOneShot(CustomSounds.AnimatedScoreButtonsAudioClip);
			}
		}
		
		private void HeadExplosionSound() {
			Debug.Log("HEAD EXPLOSION!");
            FlurryManager.LogEvent(FlurryManager.EventList.Room_ID_FinalFatality.ToString(), _settingsControllerComponent.ActiveRoom.ToString());
			if (CustomSounds.HeadExplosionAudioClip != null && gameObject.audio != null) {
				gameObject.audio.PlayOneShot(CustomSounds.HeadExplosionAudioClip);
			}
			
		}
		
		/// <summary>
		/// Recording is stopped here only if it is paused and not already stopped, which is the
		/// case when leaving from the pause menu. On the results screen FinishGame has usually
		/// stopped it already.
		/// </summary>
		private void NavigateToMainMenu() {
			if (_settingsControllerComponent.IsRecordingVideo && _settingsControllerComponent.IsPaused && !_isStopedVideoRecording) {
				_isStopedVideoRecording = true;
				VideoControllerComponent.StopRecordingVideo();
			}
			ResetSettingsController();
			VisualDamageControllerComponent.Reset();
			FatalityControllerComponent.ResetActivatedBonuces();
			_loadingAnimation.Init();
			Application.LoadLevelAsync("MainMenuScene");
		}
		
		/// <summary>
		/// Follows the same steps as NavigateToMainMenu but reloads "RoomScene". It does not
		/// re-initialise the loading animation first.
		/// </summary>
		private void RestartLevel() {
			Debug.Log("INFO: Restart level");
			if (_settingsControllerComponent.IsRecordingVideo && _settingsControllerComponent.IsPaused &&!_isStopedVideoRecording) {
				_isStopedVideoRecording = true;
				VideoControllerComponent.StopRecordingVideo();
			}
			ResetSettingsController();
			VisualDamageControllerComponent.Reset();
			FatalityControllerComponent.ResetActivatedBonuces();
			Application.LoadLevelAsync("RoomScene");
		}
		
		/// <summary>
		/// Saves the rounded score, switches this controller to the LOAD screen and clears the
		/// round flags in the shared settings. The next scene's Start then sees a fresh state.
		/// </summary>
		private void ResetSettingsController() {
			Debug.Log("INFO: Reset settings");
			
			_settingsControllerComponent.PlayerExperienceLastRecord = (int)Math.Round(ScoreControllerComponent.GetScore());
			
			// From the next OnGUI call DrawLoad takes over, so neither the HUD nor the results are
			// drawn while the scene loads.
			_screenId = ScreenID.LOAD;
			_settingsControllerComponent.IsStarted = false;
			_settingsControllerComponent.IsFinished = false;
			_settingsControllerComponent.IsPaused = false;
			_settingsControllerComponent.IsHideHead = false;
			_settingsControllerComponent.IsHeadExploded = false;
			_settingsControllerComponent.IsLoading = true;
			_settingsControllerComponent.CurrentScore = 0;
			_settingsControllerComponent.FatalityValue = 0;
		}
		
		private void ProcessGame() {
			if (!_countdownFinished) {
				GesturesControllerCompenent.DisableInput();
				
                //countdown
				if (!_deltaTimeUsed && !_isPaused) {
					// The countdown freezes while paused, and it only advances in the first OnGUI
					// pass of the frame.
					_countdownTimeRemaining -= _deltaTime;
					_deltaTimeUsed = true;
				}
				
				// Each stage lasts one second. Its sound plays only when the texture changes, so
				// it plays once per stage. Since the texture starts null, the "three" sound plays
				// on the very first pass.
				if (_countdownTimeRemaining > 2) {
					if (_countdownTexture != CustomGUITextures.ThreeTexture) {
						PlayThreeSound();
					}
					_countdownTexture = CustomGUITextures.ThreeTexture;
				} else if (_countdownTimeRemaining > 1) {
					if (_countdownTexture != CustomGUITextures.TwoTexture) {
						PlayTwoSound();
					}
					_countdownTexture = CustomGUITextures.TwoTexture;
				} else if (_countdownTimeRemaining > 0) {
					if (_countdownTexture != CustomGUITextures.OneTexture) {
						PlayOneSound();
					}
					_countdownTexture = CustomGUITextures.OneTexture;
				} else if (_countdownTimeRemaining > -1) {
					if (_countdownTexture != CustomGUITextures.GoTexture) {
						PlayGoSound();
					}
					_countdownTexture = CustomGUITextures.GoTexture;
				} else if (!_countdownFinished) {
					GesturesControllerCompenent.EnableInput();
					_countdownFinished = true;
					BezierMoveComponent.onStart = true;
					BezierMoveComponent.StartMove();
					_settingsControllerComponent.IsStarted = true;
					_settingsControllerComponent.IsFinished = false;
					if (_settingsControllerComponent.IsRecordingVideo) {
						VideoControllerComponent.StartRecordingVideo();
					}
				}
				
				// The countdown image is 40% of the screen height, keeps its aspect ratio and is
				// centred.
				int textureHeight = (int)(Screen.height * 0.4f);
				int textureWidth = (int)(textureHeight * ((float)_countdownTexture.width / (float)_countdownTexture.height));
				
				if (!_countdownFinished) {
					GUI.DrawTexture(new Rect(Screen.width / 2 - textureWidth / 2, Screen.height / 2 - textureHeight / 2, textureWidth, textureHeight), _countdownTexture);
				}
				
			} else {
				// The round clock also freezes while paused and shares the once-per-frame delta
				// guard with the countdown.
				if (!_deltaTimeUsed && !_isPaused) {
					_roundTimeRemaining -= _deltaTime;
					_deltaTimeUsed = true;
				}
				
				// Once time runs out, gestures and hit sounds are turned off and the screen
				// switches to RESULTS. The timer text keeps its last value.
				if (_roundTimeRemaining < 0) {
					GesturesControllerCompenent.DisableInput();
					HitSoundControllerComponent.enabled = false;
					_screenId = ScreenID.RESULTS;
				} else if (_roundTimeRemaining > 10) {
					_timerText = "00:" + Math.Floor(_roundTimeRemaining);
				} else {
					_timerText = "00:0" + Math.Floor(_roundTimeRemaining);
				}
			}
		}
		
		/// <summary>
		/// Runs on every results pass, so each one-off step here is guarded by a flag. The rest
		/// simply reapply the finished, stopped and input-disabled state each time.
		/// </summary>
		private void FinishGame() {
			_settingsControllerComponent.IsFinished = true;
			// Recording stops only after IsHeadExploded has been set at the blade delay, so the
			// recording continues for about the first two seconds of the results.
			if (_settingsControllerComponent.IsRecordingVideo && !_isStopedVideoRecording && _settingsControllerComponent.IsHeadExploded) {
				_isStopedVideoRecording = true;
				VideoControllerComponent.StopRecordingVideo();
			}
			
			BezierMoveComponent.Stop();
			GesturesControllerCompenent.DisableInput();
			// Input is handled before DrawResults draws, so the textures chosen by AnimateButton
			// are in place for this pass.
			DetectTouch();
			
			// Scores above 5 count up with a sound once the share delay has passed. Smaller scores
			// are shown as they are, with no animation.
			if (_resultTimer >= _shareItemsDelay) {
				if (ScoreControllerComponent.GetScore() > 5) {
					if (_scoreAnimRemaining == _scoreAnimLength) {
						PlayScoreSound();
					}
					AnimateScore();
				} else {
					_scoreAnimValue = ScoreControllerComponent.GetScore();
				}
			}
			
			// Runs on the first results pass only: it logs the score, submits it through
			// GameCenterControllerComponent and awards coins.
			if (!_scoreReported) {
				_scoreReported = true;
                FlurryManager.LogEvent(FlurryManager.EventList.Room_ID_ScoreSubmitted.ToString(), _settingsControllerComponent.ActiveRoom.ToString(), _settingsControllerComponent.CurrentScore.ToString());
				GameCenterControllerComponent.SubmitScore();
				// Coins are whole multiples of StartCoinsValue in the score. For a score of 237
				// and a value of 50, the calculation is (237 - 37) / 50, which gives 4 coins.
				int addCoins = (int)((ScoreControllerComponent.GetScore() - ScoreControllerComponent.GetScore() % _settingsControllerComponent.StartCoinsValue) / _settingsControllerComponent.StartCoinsValue);
				_settingsControllerComponent.PlayerCoins += addCoins;
				Debug.Log("Added " + addCoins + " coins.");
			}
		}
		
		public float GetRoundTimeRemaining() {
			return _roundTimeRemaining;
		}
		
		/// <summary>
		/// The value is read by ProcessGame on its next pass. A negative value ends the round and
		/// opens the results screen.
		/// </summary>
		public void SetRoundTimeRemaining(float value) {
			_roundTimeRemaining = value;
		}
		
		/// <summary>
		/// Returns a new list holding only the play/pause button Rect, as it was at the last
		/// InitRects.
		/// </summary>
		public List<Rect> GetGUIRects()
		{
			List<Rect> guiRects = new List<Rect>();
			guiRects.Add(__playPauseButtonRect);
			
			return guiRects;
		}
	}
}
