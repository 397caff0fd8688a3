/*
 * Runs the game's front-end menus with Unity's immediate-mode GUI: a main menu, scrolling victim
 * and weapon lists, a swipeable room carousel, an asset-loading wait, a ready screen with
 * coin-priced boosters and a video-recording switch, and a settings page with music and sound
 * switches. Update rebuilds every size and rect from the current screen, refreshes the shared
 * input helper and steps the current screen's animations. OnGUI draws the screen named by
 * _screenId and, through DetectTouch, turns presses and releases into actions. Every screen change
 * goes through NavigateTo, which also clears scroll and press state. The chosen victim, room and
 * weapon, the coin balance, booster and purchase flags, and the loading handshakes all live on the
 * SettingsController that Start looks up, so everything drawn depends on what Start sets up.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using RagdollGame.AnimationSystem;
using RagdollGame.InputSystem;
using RagdollGame.SettingsSystem;

namespace RagdollGame.UISystem
{
	/// <summary>
	/// MonoBehaviour whose Awake, Start, Update and OnGUI callbacks drive everything below;
	/// _screenId starts as MAIN_MENU because that is the enum's first member, and it picks which
	/// Draw and Animate methods run.
	/// </summary>
	public class MainMenuController : MonoBehaviour
	{
		/// <summary>
		/// Loader components called on every GUI pass of the weapon and ready screens, right after
		/// the current indices are pushed to the settings controller.
		/// </summary>
		public RagdollGame.LoaderSystem.ModelLoaderController ModelLoaderControllerComponent;
		public RagdollGame.LoaderSystem.WeaponLoaderController WeaponLoaderControllerComponent;
		/// <summary>
		/// ShowLeaderboard on this component is called when the main menu's leaderboards button is
		/// released.
		/// </summary>
		public RagdollGame.GameCenterSystem.GameCenterController GameCenterControllerComponent;
		/// <summary>
		/// Its Invite method is called when the main menu's invite friends button is released.
		/// </summary>
		public FacebookController InviteManagerComponent;
			
		/// <summary>
		/// Found by GameObject name in Start; every method that reads settings, coins or loading
		/// flags dereferences it, so none of them may run before Start has set it.
		/// </summary>
		private RagdollGame.SettingsSystem.SettingsController _settingsControllerComponent;
		
		/// <summary>
		/// Textures set in the Inspector. For the buttons DetectTouch handles, the plain field is
		/// the one drawn, and DetectTouch overwrites it with the On or Off variant before the draw
		/// in the same pass.
		/// </summary>
		[Serializable()]
		public class GUITextures {
			public Texture2D LoadingBackground;
			public Texture2D StartButtonTexture;
			public Texture2D StartButtonOnTexture;
			public Texture2D StartButtonOffTexture;
			public Texture2D LeaderboardsButtonTexture;
			public Texture2D LeaderboardsButtonOnTexture;
			public Texture2D LeaderboardsButtonOffTexture;
			public Texture2D InviteFriendsButtonTexture;
			public Texture2D InviteFriendsButtonOnTexture;
			public Texture2D InviteFriendsButtonOffTexture;
			public Texture2D RestoreButtonTexture;
			public Texture2D RestoreButtonOnTexture;
			public Texture2D RestoreButtonOffTexture;
			public Texture2D PlayButtonTexture;
			public Texture2D PlayButtonOnTexture;
			public Texture2D PlayButtonOffTexture;
			public Texture2D SettingsButtonTexture;
			public Texture2D SettingsButtonOnTexture;
			public Texture2D SettingsButtonOffTexture;
			public Texture2D InviteButtonTexture;
			public Texture2D InviteButtonOnTexture;
			public Texture2D InviteButtonOffTexture;
			public Texture2D BackButtonTexture;
			public Texture2D BackButtonOnTexture;
			public Texture2D BackButtonOffTexture;
			public Texture2D VictimOnTexture;
			public Texture2D VictimOffTexture;
			public Texture2D VictimNotPurchasedTexture;
			public Texture2D RoomNotPurchasedTexture;
			public Texture2D VictimOnButton;
			public Texture2D VictimOffButton;
			public Texture2D RoomOnButton;
			public Texture2D RoomOffButton;
			public Texture2D WeaponOnButton;
			public Texture2D WeaponOffButton;
			public Texture2D ArrowLeftTexture;
			public Texture2D ArrowRightTexture;
			public Texture2D switcherOnTexture;
			public Texture2D switcherOffTexture;
			public Texture2D SawTexture;
			public Texture2D MenuBackgroundTexture;
			public Texture2D LogoTexture;
			public Texture2D BladeTexture;
			public Texture2D VictimBackgroundTexture;
			public Texture2D LockedTexture;
			public Texture2D MoneyTexture;
			public Texture2D Money2Texture;
			public Texture2D storeCellarTexture;
			public Texture2D switcherButtonTexture;
			public Texture2D boneTexture1;
			public Texture2D boneTexture2;
			public Texture2D boneTexture3;
			public Texture2D settingsBladeTexture;
			public Texture2D selectRoomLabelTexture;
			public Texture2D coinTexture;

			public Texture2D SlowMotionOnTexture;
			public Texture2D RapidHitsOnTexture;
			public Texture2D FatalityOnTexture;
			public Texture2D SlowMotionOffTexture;
			public Texture2D RapidHitsOffTexture;
			public Texture2D FatalityOffTexture;
			public Texture2D BonusPriceTexture;
		}
		/// <summary>
		/// CustomLabelGUISkin, YellowTitleGUISkin and BonusLabelGUISkin get their font sizes reset
		/// on every GUI event by UpdateGUISkins; the two coin skins are sized once in InitLayout.
		/// </summary>
		public GUISkin CustomLabelGUISkin;
		public GUISkin YellowTitleGUISkin;
		public GUISkin CoinLabelGUISkin;
		public GUISkin CoinNumberLabelGUISkin;
		public GUISkin EmptyGUISkin;
		public GUISkin BonusLabelGUISkin;
		public GUITextures CustomGUITextures = new GUITextures();

		/// <summary>
		/// Inside this class the name GUILayout means this nested type, not UnityEngine.GUILayout,
		/// so any use of Unity's layout helpers here needs the full name. InitLayout fills it once
		/// from Start with truncated integer pixel sizes and the settings switcher rects.
		/// </summary>
		private class GUILayout {
			public int bladeTextureSize;
			public int logoWidth;
			public int logoHeight;
			public int bladeWidth;
			public int bladeHeight;
			public int leaderboardsWidth;
			public int leaderboardsHeight;
			public int startGameWidth;
			public int startGameHeight;
			/// <summary>
			/// The two y positions the main-menu blade moves between; InitLayout shows how each is
			/// chosen.
			/// </summary>
			public int bladePeriasis;
			public int bladeApoasis;
			public int settingsButtonSize;			
			public int listCellWidth;
			public int listCellHeight;
			public int topBarCellWidth;
			public int topBarHeight;
			public int centerTopBarHeight;
			public int storeBottomHeight;
			public int storeButtonWidth;
			public int storeButtonHeight;
			public int roomCellOffset;
			public int roomCellWidth;
			public int roomCellHeight;
			public int playButtonWidth;
			public int playButtonHeight;
			public int recordButtonWidth;
			public int recordButtonHeight;
			public int firstLayerBoneWidth;
			public int firstLayerBoneHeight;
			public int secondLayerBoneWidth;
			public int secondLayerBoneHeight;
			public int thirdLayerBoneWidth;
			public int thirdLayerBoneHeight;
			
			/// <summary>
			/// DrawSettings draws the switch tracks and knobs from the switcher rects here, while
			/// the blade, title, labels and back button it draws come from the __ rects built in
			/// InitRects.
			/// </summary>
			public Rect settingsBladeRect;
			public Rect settingsMusicLabelRect;
			public Rect settingsMusicSwitcherRect;
			public Rect settingsSoundsLabelRect;
			public Rect settingsSoundsSwitcherRect;
			public Rect settingsBackButtonRect;
			public Rect settingsRestoreButtonRect;
			public Rect settingsSoundsSwitcherButtonRect;
			public Rect settingsMusicSwitcherButtonRect;			
		}
		private GUILayout _customGUILayout = new GUILayout();
		
		/// <summary>
		/// Screens in the order a player passes through them, plus SETTINGS and LOADING. LOADING is
		/// entered twice: after a weapon is picked, and again when Play starts the scene load.
		/// </summary>
		enum ScreenID {MAIN_MENU, SELECT_VICTIM, SELECT_ROOM, SELECT_WEAPON, READY, SETTINGS, LOADING}
		
		private ScreenID _screenId;
		
		/// <summary>
		/// Non-null only while a room slide is in progress; SwipeLeft and SwipeRight refuse to
		/// start a new slide until AnimateSelectRoomScreen clears it.
		/// </summary>
		private IGUIAnimation _roomIGUIAnimation;
		/// <summary>
		/// One full turn per second for the main-menu saw, against five seconds per turn for the
		/// loading spinner below.
		/// </summary>
		private IGUIAnimation _mainMenuSawIGUIAnimation = new RotateAnimation(0.0f, 360.0f, 1.0f, true);
		/// <summary>
		/// Created in Start from the blade's two y positions; AnimateMainMenu plays them
		/// alternately.
		/// </summary>
		private IGUIAnimation _mainMenuBladeUpIGUIAnimation;
		private IGUIAnimation _mainMenuBladeDownIGUIAnimation;
		private RotateAnimation _loadingAnimation = new RotateAnimation(0.0f, 360.0f, 5.0f, true);
		/// <summary>
		/// Points at either the on or the off slide below; OnRecordVideo swaps it and
		/// AnimateReadyScreen steps it.
		/// </summary>
		private RagdollGame.AnimationSystem.IGUIAnimation _recordButtonIGUIAnimation;
		private RagdollGame.AnimationSystem.IGUIAnimation _recordButtonOnIGUIAnimation;
		private RagdollGame.AnimationSystem.IGUIAnimation _recordButtonOffIGUIAnimation;
		
		/// <summary>
		/// Bone counts per background layer; the arrays below and every loop over them use these
		/// sizes.
		/// </summary>
		private const int _firstLayerBonesNumber = 5;
		private const int _secondLayerBonesNumber = 7;
		private const int _thirdLayerBonesNumber = 10;
		
		private class BackgroundBoneInfo {
			public TranslateAnimation translateAnimation;
			public RotateAnimation rotateAnimation;
			
			public Vector2 Position;
			public float RotationAngle;
			
			public Texture2D texture;
			public int width;
			public int height;
			
			public void Animate(float deltaT)
			{
				translateAnimation.Animate(deltaT);
				rotateAnimation.Animate(deltaT);
				this.Position = translateAnimation.GetCurrentPosition();
				this.RotationAngle = rotateAnimation.GetCurrentAngle();
			}
		}
		/// <summary>
		/// Filled in Start; AnimateBackgroundBones and DrawBackgroundBones index these arrays
		/// without null checks, so Start must run before either of them.
		/// </summary>
		private BackgroundBoneInfo[] _firstLayerBones = new BackgroundBoneInfo[_firstLayerBonesNumber];
		private BackgroundBoneInfo[] _secondLayerBones = new BackgroundBoneInfo[_secondLayerBonesNumber];
		private BackgroundBoneInfo[] _thirdLayerBones = new BackgroundBoneInfo[_thirdLayerBonesNumber];
		
		/// <summary>
		/// True while the blade plays its up slide; flipped each time the current slide stops
		/// running.
		/// </summary>
		private bool _mainMenuBladeComingUp = true;
		
		/// <summary>
		/// Reset to false at the start of each Update. The first animation step of the frame sets
		/// it, so later steps in the same frame, including the ones called from OnGUI, are skipped.
		/// </summary>
		private bool _deltaTimeUsed;
		
		// The loading spinner draws over screens whose animations take _deltaTimeUsed, so it has
		// its own once-a-frame flag.
		private bool _loadingAnimated;
		
		/// <summary>
		/// Spinner angle in degrees taken from _loadingAnimation, read by DrawLoading.
		/// </summary>
		private float _loadingAngle;
		
		private float _currentMainMenuSawAngle;
		
		[Serializable()]
		public class Victim {
			public string Name;
			public Texture2D FaceTexture;
		}
		
		/// <summary>
		/// Inspector lists. Index i in each list lines up with index i of the matching
		/// purchased-flag array on the settings controller, and InitUI reads VictimsList[0], so the
		/// victim list must not be empty.
		/// </summary>
		public Victim[] VictimsList;
		
		[Serializable()]
		public class Room {
			public string Name;
			public Texture2D RoomTexture;
		}
		
		public Room[] RoomsList;
		
		[Serializable()]
		public class Weapon {
			public string Name;
			public Texture2D WeaponTexture;
		}
		
		public Weapon[] WeaponList;
		
		private int _roomCellOffset = 30;
		
		/// <summary>
		/// Set to 0.9 for every room drawn; it shrinks both the room image and its label.
		/// </summary>
		private float _roomListTextureMultipler;
		
		/// <summary>
		/// Vertical scroll position of the victim list, which is the y of the first cell. Start
		/// replaces the initial 80 and computes the min and max bounds.
		/// </summary>
		private float _yOffsetVictim = 80;
		/// <summary>
		/// Min is the lowest offset that still shows the last cell. It is never allowed above max,
		/// so a list short enough to fit cannot scroll at all.
		/// </summary>
		private float _yOffsetMinVictim = 80;
		private float _yOffsetMaxVictim = 80;
		
		private float _yOffsetWeapon = 80;
		private float _yOffsetMinWeapon = 80;
		private float _yOffsetMaxWeapon = 80;

		[Serializable()]
		public class Sounds {
			public AudioClip ClickSound;
			public AudioClip SwitcherSound;
		}
		public Sounds CustomSounds;
		
		
		/// <summary>
		/// Selected indices. The selection Draw methods and DrawReady copy them to the settings
		/// controller on every GUI pass, and StartGame copies them once more before loading.
		/// </summary>
		private int _victimIndex;
		private int _weaponIndex;
		private int _roomIndex;
						
		private string _leaderBoardID = "com.melvarixgames.celebritysmack.leaderboards.demoroom";

		
		/// <summary>
		/// Bare styles with only an alignment set, so the buttons that use them draw nothing of
		/// their own and act as invisible hit areas over textures.
		/// </summary>
		private GUIStyle _upAlignedGUIStyle = new GUIStyle();
		private GUIStyle _centerAlignedGUIStyle = new GUIStyle();
				
		/// <summary>
		/// Last sampled pointer position while dragging a list. Vector2.zero means no sample yet,
		/// so the first drag event moves nothing.
		/// </summary>
		private Vector2 _prevMousePos = Vector2.zero;
		/// <summary>
		/// Where the current press began, used to require that press and release fall in the same
		/// rect. NavigateTo sets it to zero so a press made on the previous screen cannot count as
		/// a tap.
		/// </summary>
		private Vector2 _lastMouseDownPosition = Vector2.zero;
		/// <summary>
		/// Only x is used: the horizontal carousel offset, 0 for room 0 and -k * Screen.width for
		/// room k.
		/// </summary>
		private Vector2 _currentRoomCellPosition = new Vector2(0, 0);
		/// <summary>
		/// Milliseconds since the Unix epoch at the last press on the room screen, used for swipe
		/// speed.
		/// </summary>
		private double _lastMouseDownTimestamp = 0;
		
		private bool _isSoundOn = true;
						
		/// <summary>
		/// Time.deltaTime captured at the start of each Update, so every animation step in that
		/// frame uses the same value.
		/// </summary>
		private float _deltaTime;
		
		/// <summary>
		/// Only y varies. InitUI runs before AnimateMainMenu in Update, so __bladeRect is built
		/// from the previous step's position and the drawn blade trails the animation by one frame.
		/// </summary>
		private Vector2 _mainMenuBladePosition;
		
		/// <summary>
		/// DrawReady reads only x; the y values in the record slide animations are not used.
		/// </summary>
		private Vector2 _recordButtonAnimPosition;
		
		/// <summary>
		/// Track texture for the record switch: the on texture while recording is enabled, the off
		/// texture otherwise.
		/// </summary>
		private Texture2D _recordTexture;

		/// <summary>
		/// Set when a main-menu button fires or a purchase is requested, and cleared by the else
		/// branches in DetectTouch on passes that handle nothing; it is checked before main-menu
		/// actions and purchase requests.
		/// </summary>
		private bool _temporaryDisableInput = false;
		/// <summary>
		/// Set by StartGame and cleared nowhere in this class; once a scene load has begun it turns
		/// off the ready screen's buttons and record switch.
		/// </summary>
		private bool _isInputDisabled = false;
		
		private Texture2D _settingsSoundsTexture;
		private Texture2D _settingsMusicTexture;
		private Texture2D _settingsButtonTexture;
		/// <summary>
		/// A running knob slide, or null. AnimateSettings steps it and clears it when it stops, and
		/// the switch handlers ignore taps while it is set. The On and Off slides are built once in
		/// InitLayout and reused.
		/// </summary>
		private TranslateAnimation _settingsSoundsAnimation;
		private TranslateAnimation _settingsSoundsOnAnimation;
		private TranslateAnimation _settingsSoundsOffAnimation;
		private TranslateAnimation _settingsMusicAnimation;
		private TranslateAnimation _settingsMusicOnAnimation;
		private TranslateAnimation _settingsMusicOffAnimation;
		
		// ui
		private float __width;
		/// <summary>
		/// InitUI rewrites every __ field below from the current screen size on each Update, so
		/// these values follow a resize or rotation without any other call.
		/// </summary>
		private float __height;
		private float __center;
		
		//main_menu
		private float __logoWidthOffset;
		private float __logoHeightOffset;
		private float __logoWidth;
		private float __logoHeight;
		
		private float __startGameButtonWidth;
		private float __startGameButtonHeight;
		private float __startGameButtonHeightOffset;
		
		private float __leaderbordsButtonWidth;
		private float __leaderbordsButtonHeight;
		private float __leaderbordsButtonHeightOffset;
		
		private float __inviteFriendsButtonWidth;
		private float __inviteFriendsButtonHeight;
		private float __inviteFriendsButtonHeightOffset;	
		
		private float __settingsButtonWidth;
		private float __settingsButtonHeight;
		private float __settingsButtonWidthOffset;
		private float __settingsButtonHeightOffset;
		
		private float __bladeWidth;
		private float __bladeHeight;
				
		private float __sawWidth;
		private float __sawHeight;
		/// <summary>
		/// A fixed 25 px: the saw's center sits this far above the screen's top edge.
		/// </summary>
		private float __sawCustomValue;
		
		private Rect __menuBackgroundRect;
		private Rect __logoRect;
		private Rect __bladeRect;
		private Rect __sawRect;
		private Rect __leaderboardsButtonRect;
		private Rect __inviteFriendsButtonRect;
		private Rect __startGameButtonRect;
		private Rect __settingsButtonRect;
		
		//settings
		private float __settingsBladeWidth;
		private float __settingsBladeHeight;
		
		private float __backButtonWidth;
		private float __backButtonHeight;
		private float __backButtonWidthOffset;
		private float __backButtonHeightOffset;
		
		private float __settingsSwitcherWidthCenterOffset;
		private float __settingsMusicLabelHeightOffset;
		private float __settingsSoundsLabelHeightOffset;
		
		private float __settingsSwitcherWidth;
		private float __settingsSwitcherHeight;
		
		private float __settingsSwitcherLabelWidth;
		private float __settingsSwitcherLabelHeight;

		private float __settingsSwitcherButtonWidth;
		private float __settingsSwitcherButtonHeight;

		private float __restoreButtonWidth;
		private float __restoreButtonHeight;
		private float __restoreButtonHeightOffset;
		private float __inviteButtonWidth;
		private float __inviteButtonHeight;
		private float __inviteButtonHeightOffset;
		
		private Rect __victimBackgroundRect;
		private Rect __settingsBladeRect;
		private Rect __settingsTitleRect;
		private Rect __backButtonRect;
		private Rect __settingsMusicLabelRect;
		private Rect __settingsSoundsLabelRect;
		private Rect __settingsMusicSwitcherRect;
		private Rect __settingsSoundsSwitcherRect;
		private Rect __settingsMusicSwitcherButtonRect;
		private Rect __settingsSoundsSwitcherButtonRect;
		private Rect __restoreButtonRect;
		private Rect __inviteButtonRect;
		
		/// <summary>
		/// Knob start positions set in InitLayout from the stored music and sound settings; they
		/// feed only the __ knob rects in InitRects.
		/// </summary>
		Vector2 musicSwitcherPosition;
		Vector2 soundsSwitcherPosition;	
		
		//list
		float __verticalListImageElementWidthOffset;
		float __verticalListImageElementMoneyWidthOffset;
		float __verticalListImageElementMoneyHeightOffset;
		
		float __verticalListElementWidth;
		float __verticalListElementHeight;
		
		float __verticalListImageElementWidth;
		float __verticalListImageElementHeight;		
		
		float __verticalListOffsetBetweenElements;		
		float __verticalListElementHeightOffset;
		
		//bonus
		float __popupTitleWidth;
		float __popupTitleHeight;
		float __popupTitleTopOffset;
		
		float __bonusButtonSize;
		float __bonusButtonWidthOffset;
		float __bonusButtonTopOffset;
		float __bonusButtonBetweenBonusesOffset;
		
		float __priceWidth;
		float __priceHeight;
		float __bonusButtonPriceHeightOffset;
		
		float __bonusButtonTitleWidth;
		float __bonusButtonTitleHeight;
		
		float __coinWidth;
		float __coinHeight;
		
		float __coinWidthOffset;
		float __coinHeightOffset;
		
		float __priceTextOffset;
		
		float __playButtonWidth;
		float __playButtonHeight;
		float __playButtonBottomHeightOffset;
		
		float __recordVideoTitleWidth;
		float __recordVideoTitleHeight;
		float __recordVideoTitleWidthOffset;
		
		float __recordVideoSwitcherIndicatorWidth;
		float __recordVideoSwitcherIndicatorHeight;
		float __recordVideoSwitcherIndicatorWidthOffset;
		float __recordVideoSwitcherIndicatorHeightOffset;
		
		float __recordVideoSwitcherButtonWidth;
		float __recordVideoSwitcherButtonHeight;
		
		/// <summary>
		/// Sets the global time scale to 1 so Time.deltaTime, which every animation here consumes,
		/// runs at real speed whatever value it held before.
		/// </summary>
		void Awake() {
			Time.timeScale = 1;
		}
		
		/// <summary>
		/// The order of calls matters. The settings controller must be found before InitLayout
		/// reads MusicEnabled and SoundsEnabled, and InitLayout and InitUI must both run before the
		/// scroll bounds and animations below read their sizes.
		/// </summary>
		void Start() {
			_settingsControllerComponent = GameObject.Find("SettingsController").GetComponent<SettingsController>();
			// Clearing IsLoading hides the spinner. The two unload flags are set true here and
			// again when the ready screen's back button is released.
			_settingsControllerComponent.IsLoading = false;
			_settingsControllerComponent.IsRoomAssetUnload = true;
			_settingsControllerComponent.IsLightmapAssetUnload = true;
			
			InitInAppPurchases();
			
			InitLayout();
			InitUI();
			
			InitGameCenter();
			
			_yOffsetVictim = _customGUILayout.centerTopBarHeight + 25;
			_yOffsetMaxVictim = _yOffsetVictim;
			// For example, a 1136 px screen with a 150 px strip, 200 px cells and a 16.7 px gap
			// gives 1136 - 150 - 216.7 * 7 = -530.7 for six victims, so the first cell can scroll
			// up to y -530.7. Counting one extra cell leaves a cell's worth of space below the
			// last one.
			_yOffsetMinVictim = __height - _customGUILayout.storeBottomHeight - (__verticalListElementHeight + __verticalListOffsetBetweenElements) * (VictimsList.Length + 1);
			// A short list would get a min above max; clamping makes the two equal, which freezes
			// scrolling.
			if (_yOffsetMinVictim > _yOffsetMaxVictim) {
				_yOffsetMinVictim = _yOffsetMaxVictim;
			}
			
			_yOffsetWeapon = _customGUILayout.centerTopBarHeight + 25;
			_yOffsetMaxWeapon = _yOffsetWeapon;
			_yOffsetMinWeapon = __height - _customGUILayout.storeBottomHeight - (__verticalListElementHeight + __verticalListOffsetBetweenElements) * (WeaponList.Length + 1);
			if (_yOffsetMinWeapon > _yOffsetMaxWeapon) {
				_yOffsetMinWeapon = _yOffsetMaxWeapon;
			}
					
			_upAlignedGUIStyle.alignment = TextAnchor.UpperCenter;
			_centerAlignedGUIStyle.alignment = TextAnchor.MiddleCenter;
			
			// The track texture starts out matching the stored recording setting.
			if (_settingsControllerComponent.IsRecordingVideo) {
				_recordTexture = CustomGUITextures.switcherOnTexture;			
			} else {
				_recordTexture = CustomGUITextures.switcherOffTexture;
			}
			
			// The up slide runs from periasis to apoasis and the down slide back again, one second
			// each; the blade starts at apoasis.
			_mainMenuBladeUpIGUIAnimation = new TranslateAnimation(new Vector2(0, _customGUILayout.bladePeriasis), new Vector2(0, _customGUILayout.bladeApoasis), 1.0f, false);
			_mainMenuBladeDownIGUIAnimation = new TranslateAnimation(new Vector2(0, _customGUILayout.bladeApoasis), new Vector2(0, _customGUILayout.bladePeriasis), 1.0f, false);
			_mainMenuBladePosition = new Vector2(0, _customGUILayout.bladeApoasis);	
			
			// Starting knob x is width/2 + recordWidth - recordHeight/4 + 3, all in integer math.
			// At 640 px wide, recordWidth is 160 and recordHeight is 99, so x = 320 + 160 - 24 + 3
			// = 459; the other end the slides use is 320 + 80 = 400.
			_recordButtonAnimPosition = new Vector2(Screen.width / 2 + _customGUILayout.recordButtonWidth - _customGUILayout.recordButtonHeight / 4 + 3, 
													Screen.height - _customGUILayout.playButtonHeight / 3 - _customGUILayout.playButtonHeight - _customGUILayout.recordButtonHeight);
			// In that example the off slide moves the knob from x 459 to x 400 and the on slide
			// does the reverse, each in 0.3 s. Their y values differ from the one DrawReady uses,
			// but only x is read.
			_recordButtonOffIGUIAnimation = new TranslateAnimation(new Vector2(Screen.width / 2 + _customGUILayout.recordButtonWidth - _customGUILayout.recordButtonHeight / 4 + 3, Screen.height - _customGUILayout.playButtonHeight / 3 - _customGUILayout.storeBottomHeight - _customGUILayout.playButtonHeight - _customGUILayout.recordButtonHeight + 2.5f),
			                                                  new Vector2(Screen.width / 2 + _customGUILayout.recordButtonWidth / 2, Screen.height - _customGUILayout.storeBottomHeight - _customGUILayout.playButtonHeight / 3 - _customGUILayout.playButtonHeight - _customGUILayout.recordButtonHeight + 2.5f), 0.3f, false);
			_recordButtonOnIGUIAnimation = new TranslateAnimation(new Vector2(Screen.width / 2 + _customGUILayout.recordButtonWidth / 2, Screen.height - _customGUILayout.storeBottomHeight - _customGUILayout.playButtonHeight / 3 - _customGUILayout.playButtonHeight - _customGUILayout.recordButtonHeight + 2.5f),
				                                              new Vector2(Screen.width / 2 + _customGUILayout.recordButtonWidth - _customGUILayout.recordButtonHeight / 4 + 3, Screen.height - _customGUILayout.storeBottomHeight - _customGUILayout.playButtonHeight / 3 - _customGUILayout.playButtonHeight - _customGUILayout.recordButtonHeight + 2.5f), 0.3f, false);
			
			// Recording on selects the slide that ends at the track's left end (x 400 above), and
			// recording off selects the one ending at x 459. The chosen slide is started here, and
			// AnimateReadyScreen steps it only while READY is shown.
			if (_settingsControllerComponent.IsRecordingVideo) {
				_recordButtonIGUIAnimation = _recordButtonOffIGUIAnimation;
			} else {
				_recordButtonIGUIAnimation = _recordButtonOnIGUIAnimation;
			}
			
			_recordButtonIGUIAnimation.Init();
			_mainMenuSawIGUIAnimation.Init();
			_mainMenuBladeUpIGUIAnimation.Init();
			
			// Three parallax layers of drifting, spinning bones. Each bone starts at a random y in
			// [0, Screen.height), moves from 100 px past the right edge to 100 px past the left
			// edge, and gets random phases so the bones are out of step. Front layers are bigger
			// and faster: widths of 0.3, 0.2 and 0.1 of the screen, with crossing times of 10-20,
			// 20-30 and 30-40 seconds.
			for (int i = 0; i != _firstLayerBonesNumber; i++) {
				int position = UnityEngine.Random.Range(0, Screen.height);
				float translatePhaze = UnityEngine.Random.Range(0.0f, 1.0f);
				float rotatePhaze = UnityEngine.Random.Range(0.0f, 1.0f);
				
				float translateDuration = UnityEngine.Random.Range(10.0f, 20.0f);
				float rotateDuration = UnityEngine.Random.Range(20.0f, 30.0f);
				
				_firstLayerBones[i] = new BackgroundBoneInfo();
				// Start and end are both fully off screen, so a bone enters and leaves at the
				// edges instead of popping into view.
				_firstLayerBones[i].translateAnimation = new TranslateAnimation(new Vector2(Screen.width + _customGUILayout.firstLayerBoneWidth + 100, position), new Vector2(-_customGUILayout.firstLayerBoneWidth - 100, position), translateDuration, true);
				_firstLayerBones[i].rotateAnimation =  new RotateAnimation(0.0f, 360.0f, rotateDuration, true);
				_firstLayerBones[i].texture = CustomGUITextures.boneTexture1;
				_firstLayerBones[i].translateAnimation.Init();
				_firstLayerBones[i].rotateAnimation.Init();
				_firstLayerBones[i].translateAnimation.SetPhaze(translatePhaze);
				_firstLayerBones[i].rotateAnimation.SetPhaze(rotatePhaze);
				_firstLayerBones[i].width = _customGUILayout.firstLayerBoneWidth;
				_firstLayerBones[i].height = _customGUILayout.firstLayerBoneHeight;
			}
			
			for (int i = 0; i != _secondLayerBonesNumber; i++) {
				int position = UnityEngine.Random.Range(0, Screen.height);
				float translatePhaze = UnityEngine.Random.Range(0.0f, 1.0f);
				float rotatePhaze = UnityEngine.Random.Range(0.0f, 1.0f);
				
				float translateDuration = UnityEngine.Random.Range(20.0f, 30.0f);
				float rotateDuration = UnityEngine.Random.Range(30.0f, 40.0f);
				
				_secondLayerBones[i] = new BackgroundBoneInfo();
				_secondLayerBones[i].translateAnimation = new TranslateAnimation(new Vector2(Screen.width + _customGUILayout.secondLayerBoneWidth + 100, position), new Vector2(-_customGUILayout.secondLayerBoneWidth - 100, position), translateDuration, true);
				_secondLayerBones[i].rotateAnimation =  new RotateAnimation(0.0f, 360.0f, rotateDuration, true);
				_secondLayerBones[i].texture = CustomGUITextures.boneTexture2;
				_secondLayerBones[i].translateAnimation.Init();
				_secondLayerBones[i].rotateAnimation.Init();
				_secondLayerBones[i].translateAnimation.SetPhaze(translatePhaze);
				_secondLayerBones[i].rotateAnimation.SetPhaze(rotatePhaze);
				_secondLayerBones[i].width = _customGUILayout.secondLayerBoneWidth;
				_secondLayerBones[i].height = _customGUILayout.secondLayerBoneHeight;
			}

			for (int i = 0; i != _thirdLayerBonesNumber; i++) {
				int position = UnityEngine.Random.Range(0, Screen.height);
				float translatePhaze = UnityEngine.Random.Range(0.0f, 1.0f);
				float rotatePhaze = UnityEngine.Random.Range(0.0f, 1.0f);
				
				float translateDuration = UnityEngine.Random.Range(30.0f, 40.0f);
				float rotateDuration = UnityEngine.Random.Range(40.0f, 50.0f);
				
				_thirdLayerBones[i] = new BackgroundBoneInfo();
				_thirdLayerBones[i].translateAnimation = new TranslateAnimation(new Vector2(Screen.width + _customGUILayout.thirdLayerBoneWidth + 100, position), new Vector2(-_customGUILayout.thirdLayerBoneWidth - 100, position), translateDuration, true);
				_thirdLayerBones[i].rotateAnimation =  new RotateAnimation(0.0f, 360.0f, rotateDuration, true);
				_thirdLayerBones[i].texture = CustomGUITextures.boneTexture3;
				_thirdLayerBones[i].translateAnimation.Init();
				_thirdLayerBones[i].rotateAnimation.Init();
				_thirdLayerBones[i].translateAnimation.SetPhaze(translatePhaze);
				_thirdLayerBones[i].rotateAnimation.SetPhaze(rotatePhaze);
				_thirdLayerBones[i].width = _customGUILayout.thirdLayerBoneWidth;
				_thirdLayerBones[i].height = _customGUILayout.thirdLayerBoneHeight;
			}
		}

		/// <summary>
		/// Converts the screen size into every __ size, then calls InitRects. Each textured element
		/// keeps its texture's aspect ratio by dividing a chosen width by the texture's
		/// width/height ratio. This runs on every Update and reads VictimsList[0].FaceTexture, so
		/// an empty victim list or a missing face texture throws here each frame.
		/// </summary>
		private void InitUI() {
			//ui
			__width = Screen.width;
			__height = Screen.height;
			__center = __width / 2;
			
			//main_menu
			__logoWidthOffset = __width * 0.164f;
			__logoHeightOffset = __height * 0.164f;
			__logoWidth = __width * 0.656f;
			// For example, a 640 px wide screen gives a logo 419.84 px wide; a 512 x 256 texture
			// has a ratio of 2, so the logo is 209.92 px tall.
			__logoHeight = __logoWidth / ((float)CustomGUITextures.LogoTexture.width / (float)CustomGUITextures.LogoTexture.height);
			
			__startGameButtonWidth = __width*0.9f;
			__startGameButtonHeight = __startGameButtonWidth / ((float)CustomGUITextures.StartButtonOffTexture.width / (float)CustomGUITextures.StartButtonOffTexture.height);
			__startGameButtonHeightOffset = __height * (0f);
			
			__leaderbordsButtonWidth = __width*0.75f;
			__leaderbordsButtonHeight = __leaderbordsButtonWidth / ((float)CustomGUITextures.LeaderboardsButtonOffTexture.width / (float)CustomGUITextures.LeaderboardsButtonOffTexture.height);
			__leaderbordsButtonHeightOffset = __height * 0.006f;
			
			__inviteFriendsButtonWidth = __width*0.75f;
			__inviteFriendsButtonHeight = __inviteFriendsButtonWidth / ((float)CustomGUITextures.InviteFriendsButtonOffTexture.width / (float)CustomGUITextures.InviteFriendsButtonOffTexture.height);
			__inviteFriendsButtonHeightOffset = __height * 0.006f;
			
			__settingsButtonWidth = __width*0.14f;
			__settingsButtonHeight = __settingsButtonWidth / ((float)CustomGUITextures.SettingsButtonOffTexture.width / (float)CustomGUITextures.SettingsButtonOffTexture.height);
			__settingsButtonWidthOffset = __width * 0.038f;
			__settingsButtonHeightOffset = __height * 0.024f;
			
			__bladeWidth = __width;
			__bladeHeight = __bladeWidth / ((float)CustomGUITextures.BladeTexture.width / (float)CustomGUITextures.BladeTexture.height);
			
			__sawWidth = __width * 0.5f;
			__sawHeight = __sawWidth / ((float)CustomGUITextures.SawTexture.width / (float)CustomGUITextures.SawTexture.height);
			__sawCustomValue = 25f;
						
			//settings
			__settingsBladeWidth = __width;
			// The same aspect rule, written as width times height/width.
			__settingsBladeHeight = __settingsBladeWidth * ((float)CustomGUITextures.settingsBladeTexture.height / (float)CustomGUITextures.settingsBladeTexture.width);
			
			__backButtonWidth = __width*0.14f;
			__backButtonHeight = __backButtonWidth / ((float)CustomGUITextures.BackButtonOffTexture.width / (float)CustomGUITextures.BackButtonOffTexture.height);
			__backButtonWidthOffset = __width * 0.038f;
			__backButtonHeightOffset = __height * 0.024f;
			
			__settingsSwitcherWidthCenterOffset = __width * 0.024f;
			__settingsMusicLabelHeightOffset = __height * 0.25F;
			__settingsSoundsLabelHeightOffset = __height * 0.05f;
			
			__settingsSwitcherWidth = __width * 0.28f;
			__settingsSwitcherHeight = __settingsSwitcherWidth / ((float)CustomGUITextures.switcherOffTexture.width / (float)CustomGUITextures.switcherOffTexture.height);
			
			__settingsSwitcherLabelWidth = __width * 0.3f;
			// The label height is computed from the switcher's width and texture, so it always
			// equals __settingsSwitcherHeight.
			__settingsSwitcherLabelHeight = __settingsSwitcherWidth / ((float)CustomGUITextures.switcherOffTexture.width / (float)CustomGUITextures.switcherOffTexture.height);

			__settingsSwitcherButtonWidth = __settingsSwitcherHeight * 0.9f;
			__settingsSwitcherButtonHeight = __settingsSwitcherHeight * 0.9f;

			__restoreButtonWidth = __width * 0.6f;
			__restoreButtonHeight = __restoreButtonWidth / ((float)CustomGUITextures.RestoreButtonOffTexture.width / (float)CustomGUITextures.RestoreButtonOffTexture.height);
			__restoreButtonHeightOffset = __height * 0.32f;
			
			__inviteButtonWidth = __width * 0.6f;
			__inviteButtonHeight = __inviteButtonWidth / ((float)CustomGUITextures.InviteButtonOffTexture.width / (float)CustomGUITextures.InviteButtonOffTexture.height);
			__inviteButtonHeightOffset = __height * 0.32f;
			
			//list
			__verticalListImageElementWidthOffset = __width * 0.008f;
			__verticalListImageElementMoneyWidthOffset = __verticalListImageElementWidthOffset * 0.7f;
			__verticalListImageElementMoneyHeightOffset = __verticalListImageElementWidthOffset * 0.8f;
			
			__verticalListElementWidth = __width * 0.92f;
			__verticalListElementHeight = __verticalListElementWidth / ((float)CustomGUITextures.VictimOffTexture.width / (float)CustomGUITextures.VictimOffTexture.height);			
			
			__verticalListImageElementWidth = __width * 0.268f;
			// Every list cell's image uses the first victim's face ratio, weapon images included.
			__verticalListImageElementHeight = __verticalListImageElementWidth / ((float)VictimsList[0].FaceTexture.width / (float)VictimsList[0].FaceTexture.height);			
			
			// The gap between cells is a twelfth of a cell's height; cell i starts at offset + i *
			// (height + gap).
			__verticalListOffsetBetweenElements = __verticalListElementHeight / 12;			
			__verticalListElementHeightOffset = __height * 0.005f;
			
			//bonus
			__popupTitleWidth = __width / 2;
			__popupTitleHeight = __height * 0.05f;
			__popupTitleTopOffset = __height * 0.155f;
			
			__bonusButtonSize = __width * 0.24f;
			__bonusButtonWidthOffset = __width * 0.29f;
			__bonusButtonTopOffset = __height * 0.18f;
			__bonusButtonBetweenBonusesOffset = __height * 0.114f;
			
			__priceWidth = __width * 0.192f;			
			__priceHeight = __priceWidth / ((float)CustomGUITextures.BonusPriceTexture.width / (float)CustomGUITextures.BonusPriceTexture.height);		
			__bonusButtonPriceHeightOffset = __height * 0.03f;
			
			__bonusButtonTitleWidth = __width * 0.32f;
			__bonusButtonTitleHeight = __height * 0.04f;
			
			__coinWidth =  __width * 0.054f;
			__coinHeight =  __coinWidth / ((float)CustomGUITextures.coinTexture.width / (float)CustomGUITextures.coinTexture.height);
	
			__coinWidthOffset = __width * 0.13f;
			__coinHeightOffset = __height * 0.006f;

			__priceTextOffset = __coinHeight / 4;

			__playButtonWidth =  __width * 0.68f;
			__playButtonHeight =  __playButtonWidth / ((float)CustomGUITextures.PlayButtonOffTexture.width / (float)CustomGUITextures.PlayButtonOffTexture.height);		
			__playButtonBottomHeightOffset = __height * 0.045f;

			__recordVideoTitleWidth =  __width * 0.4f;
			__recordVideoTitleHeight = __height * 0.1f;
			__recordVideoTitleWidthOffset = __width * 0.08f;
			
			__recordVideoSwitcherIndicatorWidth =  __width * 0.25f;
			__recordVideoSwitcherIndicatorHeight =  __recordVideoSwitcherIndicatorWidth / ((float)CustomGUITextures.switcherOnTexture.width / (float)CustomGUITextures.switcherOnTexture.height);		
			__recordVideoSwitcherIndicatorWidthOffset = __width * 0.06f;
			__recordVideoSwitcherIndicatorHeightOffset = __height * 0.04f;
			
			__recordVideoSwitcherButtonWidth =  __width * 0.1f;
			__recordVideoSwitcherButtonHeight =  __recordVideoSwitcherButtonWidth / ((float)CustomGUITextures.switcherButtonTexture.width / (float)CustomGUITextures.switcherButtonTexture.height);		
			
			//recalc rects
			InitRects();
		}

		/// <summary>
		/// Builds rects from the sizes InitUI has just set. The blade and knob rects also read
		/// _mainMenuBladePosition and the stored knob positions, so they show whatever those held
		/// at the time of the call.
		/// </summary>
		private void InitRects() {
			//main_menu
			__menuBackgroundRect = new Rect(0, 0, __width, __height);
			__logoRect = new Rect(__logoWidthOffset, __logoHeightOffset, __logoWidth, __logoHeight);
			
			// Uses the blade position from the last animation step.
			__bladeRect = new Rect(_mainMenuBladePosition.x, _mainMenuBladePosition.y, __bladeWidth, __bladeHeight);
			// The saw rect's center is (center, -__sawCustomValue), the same point DrawMainMenu
			// rotates around, so the saw spins in place with only its lower half on screen.
			__sawRect = new Rect(__center - __sawWidth / 2, -__sawHeight / 2 - __sawCustomValue, __sawWidth, __sawHeight);
			
			// The three main-menu buttons stack up from the bottom edge: invite friends lowest,
			// leaderboards above it, start above that. Each y is the screen height minus every
			// height and offset below it. At 1136 px tall with 120 px buttons and 6.8 px offsets,
			// invite sits at about 1009 and leaderboards at about 882.
			__leaderboardsButtonRect = new Rect(__center - __leaderbordsButtonWidth / 2, __height - (__leaderbordsButtonHeightOffset+__leaderbordsButtonHeight+__inviteFriendsButtonHeightOffset+__inviteFriendsButtonHeight), __leaderbordsButtonWidth, __leaderbordsButtonHeight);
			__inviteFriendsButtonRect = new Rect(__center - __inviteFriendsButtonWidth / 2, __height - (__inviteFriendsButtonHeightOffset+__inviteFriendsButtonHeight), __inviteFriendsButtonWidth, __inviteFriendsButtonHeight);
			// Start adds its own offset, which is zero, and its own height on top of the other
			// two.
			__startGameButtonRect = new Rect(__center - __startGameButtonWidth / 2, __height - (__leaderbordsButtonHeightOffset+__leaderbordsButtonHeight+__inviteFriendsButtonHeightOffset+__inviteFriendsButtonHeight+__startGameButtonHeightOffset+__startGameButtonHeight), __startGameButtonWidth, __startGameButtonHeight);
			__settingsButtonRect = new Rect(__width - (__settingsButtonWidthOffset+__settingsButtonWidth), __settingsButtonHeightOffset, __settingsButtonWidth, __settingsButtonHeight);

			
			__victimBackgroundRect = new Rect(0, 0, __width, __height);
			// The settings blade is shifted up by half its height so only its lower half shows;
			// the title fills that visible half.
			__settingsBladeRect = new Rect(0, -__settingsBladeHeight*0.5f, __settingsBladeWidth, __settingsBladeHeight);
			__settingsTitleRect = new Rect(0, 0.0f, __width, __settingsBladeRect.height / 2);
			__backButtonRect = new Rect(__backButtonWidthOffset, __backButtonHeightOffset, __backButtonWidth, __backButtonHeight);
			// Labels sit left of center and switchers right of it, each kept
			// __settingsSwitcherWidthCenterOffset away from the center. The sounds row is one
			// label height plus __settingsSoundsLabelHeightOffset below the music row.
			__settingsMusicLabelRect = new Rect(__center - (__settingsSwitcherWidthCenterOffset + __settingsSwitcherLabelWidth), __settingsMusicLabelHeightOffset, __settingsSwitcherLabelWidth, __settingsSwitcherLabelHeight);
			__settingsSoundsLabelRect = new Rect(__center - (__settingsSwitcherWidthCenterOffset + __settingsSwitcherLabelWidth), __settingsMusicLabelHeightOffset + __settingsSwitcherLabelHeight + __settingsSoundsLabelHeightOffset, __settingsSwitcherLabelWidth, __settingsSwitcherLabelHeight);
			__settingsMusicSwitcherRect = new Rect(__center + __settingsSwitcherWidthCenterOffset, __settingsMusicLabelHeightOffset, __settingsSwitcherWidth, __settingsSwitcherHeight);
			__settingsSoundsSwitcherRect = new Rect(__center + __settingsSwitcherWidthCenterOffset, __settingsMusicLabelHeightOffset + __settingsSwitcherLabelHeight + __settingsSoundsLabelHeightOffset, __settingsSwitcherWidth, __settingsSwitcherHeight);
			__settingsMusicSwitcherButtonRect = new Rect(musicSwitcherPosition.x, musicSwitcherPosition.y, __settingsSwitcherButtonWidth, __settingsSwitcherButtonHeight);
			__settingsSoundsSwitcherButtonRect = new Rect(soundsSwitcherPosition.x, soundsSwitcherPosition.y, __settingsSwitcherButtonWidth, __settingsSwitcherButtonHeight);
			__restoreButtonRect = new Rect(__center - __restoreButtonWidth / 2, __height - (__restoreButtonHeightOffset+__restoreButtonHeight), __restoreButtonWidth, __restoreButtonHeight);
			__inviteButtonRect = new Rect(__center - __inviteButtonWidth / 2, __height - (__inviteButtonHeightOffset+__inviteButtonHeight), __inviteButtonWidth, __inviteButtonHeight);
		}
		
		/// <summary>
		/// Runs once from Start. It fills _customGUILayout with truncated integer sizes, sets the
		/// coin skins' font sizes, and builds the settings switcher rects and their four knob
		/// slides. The knob rects start at the end that matches the stored MusicEnabled and
		/// SoundsEnabled, so the settings controller must already be set.
		/// </summary>
		private void InitLayout() {
			// Half the screen width. The loading spinner is drawn at this size, and the
			// settings-button hit box and the blade limits are derived from it.
			_customGUILayout.bladeTextureSize = Screen.width / 2;
			
			_customGUILayout.logoWidth = (int)(Screen.width * 0.6f);
			_customGUILayout.logoHeight = (int)(_customGUILayout.logoWidth * 0.82222223f * 1.1f);
			
			_customGUILayout.bladeWidth = Screen.width;
			_customGUILayout.bladeHeight = (int)(_customGUILayout.bladeWidth * 0.784375f);
			
			_customGUILayout.leaderboardsWidth = (int)(Screen.width * 0.8f);
			_customGUILayout.leaderboardsHeight = (int)(_customGUILayout.leaderboardsWidth * 0.25441697f);
			
			_customGUILayout.startGameWidth = (int)(Screen.width * 0.6f);
			_customGUILayout.startGameHeight = (int)(_customGUILayout.startGameWidth * 0.3074205f);

			// bladePeriasis is the larger of screen height minus blade height and half the blade
			// texture size plus logo height, so the blade never rises over the logo. At 640 x
			// 1136, a blade height of 502 and a logo height of 347 give max(634, 160 + 347 = 507)
			// = 634.
			_customGUILayout.bladePeriasis = (Screen.height - _customGUILayout.bladeHeight > _customGUILayout.bladeTextureSize / 2 + _customGUILayout.logoHeight) ? (Screen.height - _customGUILayout.bladeHeight) : (_customGUILayout.bladeTextureSize / 2 + _customGUILayout.logoHeight);
			// bladeApoasis is periasis + 50 unless that would pass the screen height minus the
			// leaderboards and start-button heights computed just above, where the start button is
			// still 0.6 of the width. At 640 x 1136 the limit is 1136 - (130 + 118) = 888, so
			// apoasis is 684 and the blade swings 50 px. The later 0.8 reassignment does not
			// change these limits.
			_customGUILayout.bladeApoasis = (_customGUILayout.bladePeriasis + 50 < Screen.height - (_customGUILayout.leaderboardsHeight + _customGUILayout.startGameHeight)) ? (_customGUILayout.bladePeriasis + 50) : (Screen.height - (_customGUILayout.leaderboardsHeight + _customGUILayout.startGameHeight));
			
			_customGUILayout.leaderboardsWidth = (int)(Screen.width * 0.8f);
			_customGUILayout.leaderboardsHeight = (int)(_customGUILayout.leaderboardsWidth * 0.25441697f);
			
			_customGUILayout.startGameWidth = (int)(Screen.width * 0.8f);
			_customGUILayout.startGameHeight = (int)(_customGUILayout.startGameWidth * 0.3074205f);

			// For example, a 640 px wide screen gives 320 * 0.2 = 64 px, the size DetectTouch uses
			// for the main-menu settings hit box.
			_customGUILayout.settingsButtonSize = (int)(_customGUILayout.bladeTextureSize * 0.2f);
			
			_customGUILayout.listCellWidth = (int)(Screen.width * 0.8f);
			// Cell height is a third of cell width; the coin font sizes below are fractions of it.
			_customGUILayout.listCellHeight = (int)(_customGUILayout.listCellWidth * (200.0f / 600.0f));
			
			_customGUILayout.topBarCellWidth = Screen.width / 3;
			_customGUILayout.topBarHeight = (int)(_customGUILayout.topBarCellWidth * 0.7196262f);
			_customGUILayout.centerTopBarHeight = (int)(_customGUILayout.topBarCellWidth * 0.74766356f);
			
			// 360/1536 of the screen width, which is 150 px on a 640 px screen. This strip is
			// drawn across the top of the selection and ready screens under the coins and score,
			// and its height also bounds the lists' touch area.
			_customGUILayout.storeBottomHeight = (int)(Screen.width * (360.0f / 1536.0f));
			_customGUILayout.storeButtonWidth = (int)(Screen.width * 0.8f);
			_customGUILayout.storeButtonHeight = (int)(_customGUILayout.storeButtonWidth * 0.25462964f);
			
			_customGUILayout.roomCellOffset = 50;
			_customGUILayout.roomCellWidth = Screen.width - _customGUILayout.roomCellOffset*2;
			// Fallback box for rooms without a texture: the screen minus 50 px margins, minus
			// centerTopBarHeight and the strip height.
			_customGUILayout.roomCellHeight = Screen.height - _customGUILayout.centerTopBarHeight - _customGUILayout.storeBottomHeight - _customGUILayout.roomCellOffset*2;
			
			_customGUILayout.playButtonWidth = (int)(Screen.width * 0.8f);
			_customGUILayout.playButtonHeight = (int)(_customGUILayout.playButtonWidth * 0.3074205f);
			
			_customGUILayout.recordButtonWidth = (int)(Screen.width * 0.25f);
			_customGUILayout.recordButtonHeight = (int)(_customGUILayout.recordButtonWidth * 0.6233766f);
			
			_customGUILayout.firstLayerBoneWidth = (int)(Screen.width * 0.3f);
			// Each bone layer keeps its texture's aspect ratio.
			_customGUILayout.firstLayerBoneHeight = (int)(_customGUILayout.firstLayerBoneWidth * ((float)CustomGUITextures.boneTexture1.height / (float)CustomGUITextures.boneTexture1.width));
			
			_customGUILayout.secondLayerBoneWidth = (int)(Screen.width * 0.2f);
			_customGUILayout.secondLayerBoneHeight = (int)(_customGUILayout.secondLayerBoneWidth * ((float)CustomGUITextures.boneTexture2.height / (float)CustomGUITextures.boneTexture2.width));
			
			_customGUILayout.thirdLayerBoneWidth = (int)(Screen.width * 0.1f);
			_customGUILayout.thirdLayerBoneHeight = (int)(_customGUILayout.thirdLayerBoneWidth * ((float)CustomGUITextures.boneTexture3.height / (float)CustomGUITextures.boneTexture3.width));
			
			// The CustomLabelGUISkin size set here is overwritten by UpdateGUISkins on every GUI
			// event, while the two coin skins keep these sizes. At 640 px wide the cell height is
			// 170, which gives 27 for the coin label and 34 for the number.
			CustomLabelGUISkin.label.fontSize = (int)(_customGUILayout.listCellHeight * 0.2f);
			CoinLabelGUISkin.label.fontSize = (int)(_customGUILayout.listCellHeight * 0.16f);
			CoinNumberLabelGUISkin.label.fontSize = (int)(_customGUILayout.listCellHeight * 0.2f);
			
			// Settings
			int settingsBladeWidth = Screen.width;
			int settingsBladeHeight = (int)(settingsBladeWidth * ((float)CustomGUITextures.settingsBladeTexture.height / (float)CustomGUITextures.settingsBladeTexture.width));
			_customGUILayout.settingsBladeRect = new Rect(0, 0, settingsBladeWidth, settingsBladeHeight);
			
			int backButtonWidth = (int)(_customGUILayout.storeBottomHeight * 0.8f);
			int backButtonHeight = (int)(_customGUILayout.storeBottomHeight * 0.8f);
			_customGUILayout.settingsBackButtonRect = new Rect(_customGUILayout.storeBottomHeight * 0.1f, 
			                                                        _customGUILayout.storeBottomHeight * 0.1f,
			                                                        backButtonWidth, backButtonHeight);

			int settingsMusicLabelWidth = (int)(Screen.width * 0.3f);
			int settingsMusicLabelHeight = settingsMusicLabelWidth / 2;
			// Music row: the label ends at the horizontal center and the switch starts there, 2.5
			// label heights above the vertical center. At 640 x 1136 the label is 192 x 96 and the
			// row sits at y 568 - 240 = 328.
			_customGUILayout.settingsMusicLabelRect = new Rect(Screen.width/2 - settingsMusicLabelWidth, 
			                                                   Screen.height/2 - (int)(settingsMusicLabelHeight * 2.5f),
			                                                   settingsMusicLabelWidth, settingsMusicLabelHeight);
			
			int settingsMusicSwitcherHeight = settingsMusicLabelHeight;
			// The switch is as tall as the label and as wide as the switcher texture's ratio
			// allows.
			int settingsMusicSwitcherWidth = (int)(settingsMusicSwitcherHeight * ((float)CustomGUITextures.switcherOnTexture.width / (float)CustomGUITextures.switcherOnTexture.height));
			_customGUILayout.settingsMusicSwitcherRect = new Rect(Screen.width/2, 
			                                                       Screen.height/2 - (int)(settingsMusicLabelHeight * (2.5f)),
			                                                       settingsMusicSwitcherWidth, settingsMusicSwitcherHeight);
			
			int settingsSoundsLabelWidth = (int)(Screen.width * 0.3f);
			int settingsSoundsLabelHeight = settingsSoundsLabelWidth / 2;
			// The sounds row sits one label height above the vertical center, at y 472 in the
			// example, and reuses the music switch size.
			_customGUILayout.settingsSoundsLabelRect = new Rect(Screen.width/2 - settingsSoundsLabelWidth, 
			                                                       Screen.height/2 - settingsSoundsLabelHeight,
			                                                       settingsSoundsLabelWidth, settingsSoundsLabelHeight);
			
			_customGUILayout.settingsSoundsSwitcherRect = new Rect(Screen.width/2, 
			                                                        Screen.height/2 - settingsSoundsLabelHeight,
			                                                        settingsMusicSwitcherWidth, settingsMusicSwitcherHeight);

			// The knob is square and 95% of the switch height, and the inset is 5% of the label
			// height, both truncated: 91 px and 4 px in the example.
			int settingsMusicSwitcherButtonWidth = (int)(settingsMusicSwitcherHeight * 0.95f);
			int settingsMusicSwitcherHeightOffset = (int)(settingsSoundsLabelHeight * 0.05f);
			// Each On slide moves the knob from the left end (x + inset/2) to the right end (x +
			// width - inset/2 - knob width) in 0.3 s. Each Off slide is the same path reversed, so
			// the ends of one match the start of the other.
			_settingsSoundsOnAnimation = new TranslateAnimation(new Vector2(_customGUILayout.settingsSoundsSwitcherRect.x + settingsMusicSwitcherHeightOffset / 2, _customGUILayout.settingsSoundsSwitcherRect.y + settingsMusicSwitcherHeightOffset), new Vector2(_customGUILayout.settingsSoundsSwitcherRect.x + _customGUILayout.settingsSoundsSwitcherRect.width - settingsMusicSwitcherHeightOffset / 2 - settingsMusicSwitcherButtonWidth , _customGUILayout.settingsSoundsSwitcherRect.y + settingsMusicSwitcherHeightOffset), 0.3f, false);
			_settingsSoundsOffAnimation = new TranslateAnimation(new Vector2(_customGUILayout.settingsSoundsSwitcherRect.x + _customGUILayout.settingsSoundsSwitcherRect.width - settingsMusicSwitcherHeightOffset / 2 - settingsMusicSwitcherButtonWidth , _customGUILayout.settingsSoundsSwitcherRect.y + settingsMusicSwitcherHeightOffset), new Vector2(_customGUILayout.settingsSoundsSwitcherRect.x + settingsMusicSwitcherHeightOffset / 2, _customGUILayout.settingsSoundsSwitcherRect.y + settingsMusicSwitcherHeightOffset), 0.3f, false);
			_settingsMusicOnAnimation = new TranslateAnimation(new Vector2(_customGUILayout.settingsMusicSwitcherRect.x + settingsMusicSwitcherHeightOffset / 2, _customGUILayout.settingsMusicSwitcherRect.y + settingsMusicSwitcherHeightOffset), new Vector2(_customGUILayout.settingsMusicSwitcherRect.x + _customGUILayout.settingsMusicSwitcherRect.width - settingsMusicSwitcherButtonWidth - settingsMusicSwitcherHeightOffset / 2, _customGUILayout.settingsMusicSwitcherRect.y + settingsMusicSwitcherHeightOffset), 0.3f, false);
			_settingsMusicOffAnimation = new TranslateAnimation(new Vector2(_customGUILayout.settingsMusicSwitcherRect.x + _customGUILayout.settingsMusicSwitcherRect.width - settingsMusicSwitcherButtonWidth - settingsMusicSwitcherHeightOffset / 2, _customGUILayout.settingsMusicSwitcherRect.y + settingsMusicSwitcherHeightOffset), new Vector2(_customGUILayout.settingsMusicSwitcherRect.x + settingsMusicSwitcherHeightOffset / 2, _customGUILayout.settingsMusicSwitcherRect.y + settingsMusicSwitcherHeightOffset), 0.3f, false);
			
			_settingsSoundsTexture = CustomGUITextures.switcherOnTexture;
			_settingsMusicTexture = CustomGUITextures.switcherOnTexture;
			// With music on, the knob starts at the right end and the track shows the on texture;
			// with music off, the knob starts at the left end. Both ends are taken from the On
			// slide.
			if (_settingsControllerComponent.MusicEnabled) {
				_settingsMusicTexture = CustomGUITextures.switcherOnTexture;
				musicSwitcherPosition = _settingsMusicOnAnimation.GetEndingPosition();
			} else {
				_settingsMusicTexture = CustomGUITextures.switcherOffTexture;
				musicSwitcherPosition = _settingsMusicOnAnimation.GetStartingPosition();
			}
			if (_settingsControllerComponent.SoundsEnabled) {
				_settingsSoundsTexture = CustomGUITextures.switcherOnTexture;
				soundsSwitcherPosition = _settingsSoundsOnAnimation.GetEndingPosition();
			} else {
				_settingsSoundsTexture = CustomGUITextures.switcherOffTexture;
				soundsSwitcherPosition = _settingsSoundsOnAnimation.GetStartingPosition();
			}
			_customGUILayout.settingsMusicSwitcherButtonRect = new Rect(musicSwitcherPosition.x, musicSwitcherPosition.y, settingsMusicSwitcherButtonWidth, settingsMusicSwitcherButtonWidth);
			_customGUILayout.settingsSoundsSwitcherButtonRect = new Rect(soundsSwitcherPosition.x, soundsSwitcherPosition.y, settingsMusicSwitcherButtonWidth, settingsMusicSwitcherButtonWidth);
		}
		
		/// <summary>
		/// Per-frame work: rebuild the layout, refresh input, capture delta time, clear the
		/// once-per-frame animation flags, then step the current screen's animations. SETTINGS and
		/// LOADING step nothing here; their animations are stepped from OnGUI under the same flags.
		/// </summary>
		private void Update() {
			InitUI();
			
			// Input is refreshed before any animation step or GUI pass of this frame reads it.
			RagdollGame.InputSystem.CustomInput.Update();
			
			this._deltaTime = Time.deltaTime;
			
			this._deltaTimeUsed = false;
			this._loadingAnimated = false;
			
			// The victim and weapon screens only move the background bones; the room screen also
			// steps any carousel slide in progress.
			switch (_screenId) {
			case ScreenID.MAIN_MENU:
				AnimateMainMenu();
				break;
			case ScreenID.SELECT_VICTIM:
				AnimateBackgroundBones();
				break;
			case ScreenID.SELECT_ROOM:
				AnimateSelectRoomScreen();
				break;
			case ScreenID.SELECT_WEAPON:
				AnimateBackgroundBones();
				break;
			case ScreenID.READY:
				AnimateReadyScreen();
				break;
			}
		}
		
		/// <summary>
		/// OnGUI can run several times per frame, once for each GUI event. Drawing and input
		/// detection happen here, but animation is advanced only in Update, and _deltaTimeUsed
		/// (_loadingAnimated for the spinner) keeps each animation from stepping more than once
		/// per frame.
		/// </summary>
		void OnGUI() {
			// Font sizes follow the screen width on every GUI event.
			UpdateGUISkins();
			
			switch (_screenId) {
			case ScreenID.MAIN_MENU:
				DrawMainMenu();
				break;
			case ScreenID.SELECT_VICTIM:
				DrawSelectVictim();
				break;
			case ScreenID.SELECT_ROOM:
				DrawSelectRoom();
				break;
			case ScreenID.SELECT_WEAPON:
				DrawSelectWeapon();
				break;
			case ScreenID.READY:
				DrawReady();
				break;
			case ScreenID.SETTINGS:
				DrawSettings();
				break;
			case ScreenID.LOADING:
				DrawLoadingScreen();
				break;
			}
			
			// The loading screen draws its own full background, so it skips the coins bar and the
			// spinner; every other screen gets both drawn on top.
			if (_screenId != ScreenID.LOADING) {
				DrawTopBar();
				DrawLoading();
			}
		}
		
		/// <summary>
		/// Makes sure the asset-loading request is made once per stay on the loading screen. It is
		/// cleared when the wait ends, so the next visit asks again.
		/// </summary>
		bool _isLoadingScreenInited = false;
		/// <summary>
		/// Grants room and lightmap loading, shows the loading background, and leaves for READY
		/// once the settings controller reports both assets loaded, withdrawing the grants at that
		/// point. The loading itself is done elsewhere; this method only polls the two flags on
		/// each GUI pass.
		/// </summary>
		void DrawLoadingScreen() {
			if (!_isLoadingScreenInited) {
				_settingsControllerComponent.IsRoomAssetAllowLoading = true;
				_settingsControllerComponent.IsLightmapAssetAllowLoading = true;
				_isLoadingScreenInited = true;
			}
			
			GUI.DrawTexture(new Rect(0, 0, __width, __height), CustomGUITextures.LoadingBackground);
			
			if (_settingsControllerComponent.IsLightmapAssetLoaded && _settingsControllerComponent.IsRoomAssetLoaded) {
				_settingsControllerComponent.IsRoomAssetAllowLoading = false;
				_settingsControllerComponent.IsLightmapAssetAllowLoading = false;
				_isLoadingScreenInited = false;
				NavigateTo (ScreenID.READY);
			}
		}
		
		/// <summary>
		/// Input is handled before drawing, so a button pressed during this pass is drawn with its
		/// On texture at once.
		/// </summary>
		private void DrawMainMenu () {
			DetectTouch();
			
			GUI.DrawTexture(__menuBackgroundRect, CustomGUITextures.MenuBackgroundTexture);
			GUI.DrawTexture(__logoRect, CustomGUITextures.LogoTexture);
			
			GUI.DrawTexture(__bladeRect, CustomGUITextures.BladeTexture);
			
			// Rotates the GUI matrix around the saw's center, draws the saw, then rotates back by
			// the same angle so nothing drawn later is rotated.
			GUIUtility.RotateAroundPivot(_currentMainMenuSawAngle, new Vector2(__center, -__sawCustomValue));
			GUI.DrawTexture(__sawRect, CustomGUITextures.SawTexture);
			GUIUtility.RotateAroundPivot(-_currentMainMenuSawAngle, new Vector2(__center, -__sawCustomValue));
			
			
			// The settings button is drawn at __settingsButtonRect, but DetectTouch tests its own
			// rect built from settingsButtonSize.
			GUI.DrawTexture(__settingsButtonRect, CustomGUITextures.SettingsButtonTexture);
			
			GUI.DrawTexture(__startGameButtonRect, CustomGUITextures.StartButtonTexture);
			GUI.DrawTexture(__leaderboardsButtonRect, CustomGUITextures.LeaderboardsButtonTexture);
			GUI.DrawTexture(__inviteFriendsButtonRect, CustomGUITextures.InviteFriendsButtonTexture);
		}
		
		/// <summary>
		/// Draws the settings page. AnimateSettings is called here, in the GUI pass, and because of
		/// _deltaTimeUsed it steps only on the first pass after each Update.
		/// </summary>
		private void DrawSettings() {
			DetectTouch();
			AnimateSettings();
			
			GUI.DrawTexture(__victimBackgroundRect, CustomGUITextures.VictimBackgroundTexture);
			GUI.DrawTexture(__settingsBladeRect, CustomGUITextures.settingsBladeTexture);
							
			// Skins are set just for the label calls and reset to null, so later controls fall
			// back to the default skin.
			GUI.skin = CustomLabelGUISkin;			
			GUI.Label(__settingsTitleRect, "SETTINGS");
			GUI.skin = null;
			
			GUI.DrawTexture(__backButtonRect, CustomGUITextures.BackButtonTexture);
			
			GUI.skin = CustomLabelGUISkin;
			GUI.Label(__settingsMusicLabelRect, "MUSIC");
			GUI.Label(__settingsSoundsLabelRect, "SOUNDS");
			GUI.skin = null;
			
			// Track first, then an invisible button on the same rect, then the knob on top. The
			// button covers the whole track, so a tap anywhere on it flips the setting.
			GUI.DrawTexture(_customGUILayout.settingsMusicSwitcherRect, _settingsMusicTexture);
			GUI.DrawTexture(_customGUILayout.settingsSoundsSwitcherRect, _settingsSoundsTexture);
			
			// The click sound plays before the switch changes.
			if (GUI.Button(_customGUILayout.settingsMusicSwitcherRect, "", _centerAlignedGUIStyle)) {
				PlaySwitcherClickSound();
				OnSettingsMusicSwitcher();
			}
			
			if (GUI.Button(_customGUILayout.settingsSoundsSwitcherRect, "", _centerAlignedGUIStyle)) {
				PlaySwitcherClickSound();
				OnSettingsSoundsSwitcher();
			}

			GUI.DrawTexture(_customGUILayout.settingsMusicSwitcherButtonRect, CustomGUITextures.switcherButtonTexture);
			GUI.DrawTexture(_customGUILayout.settingsSoundsSwitcherButtonRect, CustomGUITextures.switcherButtonTexture);
		}
		
		/// <summary>
		/// Draws the spinner and LOADING... over the current screen while IsLoading is true;
		/// StartGame sets that flag and Start clears it.
		/// </summary>
		private void DrawLoading() {
			if (_settingsControllerComponent.IsLoading) {
				AnimateLoading();
				
				int bladeWidth = _customGUILayout.bladeTextureSize;
				
				// The pivot is the screen center, which is also the center of the square spinner
				// rect, half the screen width on a side.
				GUIUtility.RotateAroundPivot(_loadingAngle, new Vector2(Screen.width/2, Screen.height/2));
				GUI.DrawTexture(new Rect(Screen.width/2 - bladeWidth / 2, Screen.height/2 - bladeWidth / 2, bladeWidth, bladeWidth), CustomGUITextures.SawTexture);
				GUIUtility.RotateAroundPivot(-_loadingAngle, new Vector2(Screen.width/2, Screen.height/2));
				
				GUI.skin = CustomLabelGUISkin;
				GUI.Label(new Rect(Screen.width/2 - bladeWidth / 2, Screen.height/2 - bladeWidth / 2, bladeWidth, bladeWidth), "LOADING...");
				GUI.skin = null;
			}
		}
		
		/// <summary>
		/// Draws the victim list. The scroll offset _yOffsetVictim is the y of cell 0, and cell i
		/// sits i * (cell height + gap) below it. Locked victims show the face under the
		/// not-purchased frame, a lock overlay and a money badge; unlocked ones show the face under
		/// an On frame if selected and an Off frame otherwise.
		/// </summary>
		void DrawSelectVictim() {
			// The current indices are written to the settings controller on every GUI pass.
			_settingsControllerComponent.ActiveVictim = _victimIndex;
			_settingsControllerComponent.ActiveRoom = _roomIndex;
			_settingsControllerComponent.ActiveWeapon = _weaponIndex;
			
			DetectTouch();
			
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), CustomGUITextures.VictimBackgroundTexture);
			
			DrawBackgroundBones();
			
			float currentItemYPosition = _yOffsetVictim;
			
			for (int i = 0; i != VictimsList.Length; i++) {
				// IsPurchasedVictims is indexed by list position, so it needs at least
				// VictimsList.Length entries.
				if (!_settingsControllerComponent.IsPurchasedVictims[i]) {
					GUI.DrawTexture(new Rect(__center - __verticalListElementWidth / 2 + __verticalListImageElementWidthOffset, currentItemYPosition + i * (__verticalListElementHeight + __verticalListOffsetBetweenElements) + __verticalListElementHeightOffset, __verticalListImageElementWidth, __verticalListImageElementHeight), VictimsList[i].FaceTexture);
					GUI.DrawTexture(new Rect(__center - __verticalListElementWidth / 2, currentItemYPosition + i * (__verticalListElementHeight + __verticalListOffsetBetweenElements), __verticalListElementWidth, __verticalListElementHeight), CustomGUITextures.VictimNotPurchasedTexture);
					GUI.DrawTexture(new Rect(__center - __verticalListElementWidth / 2 + __verticalListImageElementMoneyWidthOffset, currentItemYPosition + i * (__verticalListElementHeight + __verticalListOffsetBetweenElements) + __verticalListImageElementMoneyHeightOffset, __verticalListImageElementWidth+__width*0.012f, __verticalListImageElementHeight+__height*0.002f), CustomGUITextures.LockedTexture);
					// The money badge is shifted up and left of the cell's corner and drawn at 65%
					// of the image size.
					GUI.DrawTexture(new Rect(__center - __verticalListElementWidth / 2 - __verticalListImageElementMoneyWidthOffset * 1.0f, currentItemYPosition + i * (__verticalListElementHeight + __verticalListOffsetBetweenElements) - __verticalListImageElementMoneyHeightOffset * 1.0f, __verticalListImageElementWidth*0.65f, __verticalListImageElementHeight*0.65f), CustomGUITextures.MoneyTexture);
				} else {
					if (i == _victimIndex) {
						GUI.DrawTexture(new Rect(__center - __verticalListElementWidth / 2 + __verticalListImageElementWidthOffset, currentItemYPosition + i * (__verticalListElementHeight + __verticalListOffsetBetweenElements) + __verticalListElementHeightOffset, __verticalListImageElementWidth, __verticalListImageElementHeight), VictimsList[i].FaceTexture);
						GUI.DrawTexture(new Rect(__center - __verticalListElementWidth / 2, currentItemYPosition + i * (__verticalListElementHeight + __verticalListOffsetBetweenElements), __verticalListElementWidth, __verticalListElementHeight), CustomGUITextures.VictimOnTexture);
					} else {
						GUI.DrawTexture(new Rect(__center - __verticalListElementWidth / 2 + __verticalListImageElementWidthOffset, currentItemYPosition + i * (__verticalListElementHeight + __verticalListOffsetBetweenElements) + __verticalListElementHeightOffset, __verticalListImageElementWidth, __verticalListImageElementHeight), VictimsList[i].FaceTexture);
						GUI.DrawTexture(new Rect(__center - __verticalListElementWidth / 2, currentItemYPosition + i * (__verticalListElementHeight + __verticalListOffsetBetweenElements), __verticalListElementWidth, __verticalListElementHeight), CustomGUITextures.VictimOffTexture);
					}
				}
				
				GUI.skin = CustomLabelGUISkin;
				// The name fills the cell to the right of the image area.
				GUI.Label(new Rect(__center - __verticalListElementWidth / 2 + __verticalListImageElementWidth, currentItemYPosition + i * (__verticalListElementHeight + __verticalListOffsetBetweenElements), __verticalListElementWidth - __verticalListImageElementWidth, __verticalListElementHeight), VictimsList[i].Name);
				GUI.skin = null;
			}
			
			// Tab bar along the bottom: three cells, each a third of the screen wide, with the
			// current screen's tab drawn On. The room tab's button uses centerTopBarHeight for its
			// height.
			GUI.DrawTexture(new Rect(0, Screen.height - _customGUILayout.topBarHeight, _customGUILayout.topBarCellWidth, _customGUILayout.topBarHeight), CustomGUITextures.VictimOnButton);
			GUI.DrawTexture(new Rect(_customGUILayout.topBarCellWidth, Screen.height - _customGUILayout.topBarHeight, _customGUILayout.topBarCellWidth, _customGUILayout.topBarHeight), CustomGUITextures.RoomOffButton);
			GUI.DrawTexture(new Rect(_customGUILayout.topBarCellWidth * 2, Screen.height - _customGUILayout.topBarHeight, _customGUILayout.topBarCellWidth, _customGUILayout.topBarHeight), CustomGUITextures.WeaponOffButton);
			
			// Each tab logs a named event, plays the click and navigates, even to the screen
			// already shown, which resets the scroll position.
			if (GUI.Button(new Rect(0, Screen.height - _customGUILayout.topBarHeight, _customGUILayout.topBarCellWidth, _customGUILayout.topBarHeight), "", _upAlignedGUIStyle)) {
				RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Menu_BottomBar_Victim_Button.ToString());
				PlayButtonClickSound();
				NavigateTo(ScreenID.SELECT_VICTIM);
			}
			
			if (GUI.Button(new Rect(_customGUILayout.topBarCellWidth, Screen.height - _customGUILayout.topBarHeight, _customGUILayout.topBarCellWidth, _customGUILayout.centerTopBarHeight), "", _upAlignedGUIStyle)) {
				RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Menu_BottomBar_Room_Button.ToString());
				PlayButtonClickSound();
				NavigateTo(ScreenID.SELECT_ROOM);
			}
			
			if (GUI.Button(new Rect(_customGUILayout.topBarCellWidth * 2, Screen.height - _customGUILayout.topBarHeight, _customGUILayout.topBarCellWidth, _customGUILayout.topBarHeight), "", _upAlignedGUIStyle)) {
				RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Menu_BottomBar_Weapon_Button.ToString());
				PlayButtonClickSound();
				NavigateTo(ScreenID.SELECT_WEAPON);
			}
			
			// The strip across the top is drawn after the list, so cells scrolled under it are
			// hidden; the back button sits on the strip.
			GUI.DrawTexture(new Rect(0, 0, Screen.width, _customGUILayout.storeBottomHeight), CustomGUITextures.storeCellarTexture);
			GUI.DrawTexture(__backButtonRect, CustomGUITextures.BackButtonTexture);
		}
		
		/// <summary>
		/// Weapon list, laid out like the victim list but using _yOffsetWeapon. After pushing the
		/// indices, it also calls the model and weapon loaders on every GUI pass.
		/// </summary>
		void DrawSelectWeapon() {
			_settingsControllerComponent.ActiveVictim = _victimIndex;
			_settingsControllerComponent.ActiveRoom = _roomIndex;
			_settingsControllerComponent.ActiveWeapon = _weaponIndex;
			
			ModelLoaderControllerComponent.InitModel();
			WeaponLoaderControllerComponent.InitWeapon();
			
			DetectTouch();
			
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), CustomGUITextures.VictimBackgroundTexture);
			
			DrawBackgroundBones();
			
			float currentItemYPosition = _yOffsetWeapon;
			
			for (int i = 0; i != WeaponList.Length; i++) {
				if (!_settingsControllerComponent.IsPurchasedWeapons[i]) {
					GUI.DrawTexture(new Rect(__center - __verticalListElementWidth / 2 + __verticalListImageElementWidthOffset, currentItemYPosition + i * (__verticalListElementHeight + __verticalListOffsetBetweenElements) + __verticalListElementHeightOffset, __verticalListImageElementWidth, __verticalListImageElementHeight), WeaponList[i].WeaponTexture);
					GUI.DrawTexture(new Rect(__center - __verticalListElementWidth / 2, currentItemYPosition + i * (__verticalListElementHeight + __verticalListOffsetBetweenElements), __verticalListElementWidth, __verticalListElementHeight), CustomGUITextures.VictimNotPurchasedTexture);
					GUI.DrawTexture(new Rect(__center - __verticalListElementWidth / 2 + __verticalListImageElementMoneyWidthOffset, currentItemYPosition + i * (__verticalListElementHeight + __verticalListOffsetBetweenElements) + __verticalListImageElementMoneyHeightOffset, __verticalListImageElementWidth+__width*0.012f, __verticalListImageElementHeight+__height*0.002f), CustomGUITextures.LockedTexture);
					// The badge depends on the weapon's price type: ONE_DOLLAR and
					// ONE_AND_HALF_DOLLAR each have a texture, and any other type shows none.
					if (_settingsControllerComponent.IsPurchasedWeaponsPriceType[i] == PriceType.ONE_DOLLAR) {
						GUI.DrawTexture(new Rect(__center - __verticalListElementWidth / 2 - __verticalListImageElementMoneyWidthOffset * 1.0f, currentItemYPosition + i * (__verticalListElementHeight + __verticalListOffsetBetweenElements) - __verticalListImageElementMoneyHeightOffset * 1.0f, __verticalListImageElementWidth*0.65f, __verticalListImageElementHeight*0.65f), CustomGUITextures.MoneyTexture);
					} else if (_settingsControllerComponent.IsPurchasedWeaponsPriceType[i] == PriceType.ONE_AND_HALF_DOLLAR) {
						GUI.DrawTexture(new Rect(__center - __verticalListElementWidth / 2 - __verticalListImageElementMoneyWidthOffset * 1.0f, currentItemYPosition + i * (__verticalListElementHeight + __verticalListOffsetBetweenElements) - __verticalListImageElementMoneyHeightOffset * 1.0f, __verticalListImageElementWidth*0.65f, __verticalListImageElementHeight*0.65f), CustomGUITextures.Money2Texture);
					}
				} else {
					if (i == _weaponIndex) {
						GUI.DrawTexture(new Rect(__center - __verticalListElementWidth / 2 + __verticalListImageElementWidthOffset, currentItemYPosition + i * (__verticalListElementHeight + __verticalListOffsetBetweenElements) + __verticalListElementHeightOffset, __verticalListImageElementWidth, __verticalListImageElementHeight), WeaponList[i].WeaponTexture);
						GUI.DrawTexture(new Rect(__center - __verticalListElementWidth / 2, currentItemYPosition + i * (__verticalListElementHeight + __verticalListOffsetBetweenElements), __verticalListElementWidth, __verticalListElementHeight), CustomGUITextures.VictimOnTexture);
					} else {
						GUI.DrawTexture(new Rect(__center - __verticalListElementWidth / 2 + __verticalListImageElementWidthOffset, currentItemYPosition + i * (__verticalListElementHeight + __verticalListOffsetBetweenElements) + __verticalListElementHeightOffset, __verticalListImageElementWidth, __verticalListImageElementHeight), WeaponList[i].WeaponTexture);
						GUI.DrawTexture(new Rect(__center - __verticalListElementWidth / 2, currentItemYPosition + i * (__verticalListElementHeight + __verticalListOffsetBetweenElements), __verticalListElementWidth, __verticalListElementHeight), CustomGUITextures.VictimOffTexture);
					}
				}
				
				GUI.skin = CustomLabelGUISkin;
				GUI.Label(new Rect(__center - __verticalListElementWidth / 2 + __verticalListImageElementWidth, currentItemYPosition + i * (__verticalListElementHeight + __verticalListOffsetBetweenElements), __verticalListElementWidth - __verticalListImageElementWidth, __verticalListElementHeight), WeaponList[i].Name);
				GUI.skin = null;
			}
			
			GUI.DrawTexture(new Rect(0, Screen.height - _customGUILayout.topBarHeight, _customGUILayout.topBarCellWidth, _customGUILayout.topBarHeight), CustomGUITextures.VictimOffButton);
			GUI.DrawTexture(new Rect(_customGUILayout.topBarCellWidth, Screen.height - _customGUILayout.topBarHeight, _customGUILayout.topBarCellWidth, _customGUILayout.topBarHeight), CustomGUITextures.RoomOffButton);
			GUI.DrawTexture(new Rect(_customGUILayout.topBarCellWidth * 2, Screen.height - _customGUILayout.topBarHeight, _customGUILayout.topBarCellWidth, _customGUILayout.topBarHeight), CustomGUITextures.WeaponOnButton);
			
			if (GUI.Button(new Rect(0, Screen.height - _customGUILayout.topBarHeight, _customGUILayout.topBarCellWidth, _customGUILayout.topBarHeight), "", _upAlignedGUIStyle)) {
				RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Menu_BottomBar_Victim_Button.ToString());
				PlayButtonClickSound();
				NavigateTo(ScreenID.SELECT_VICTIM);
			}
			
			if (GUI.Button(new Rect(_customGUILayout.topBarCellWidth, Screen.height - _customGUILayout.topBarHeight, _customGUILayout.topBarCellWidth, _customGUILayout.centerTopBarHeight), "", _upAlignedGUIStyle)) {
				RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Menu_BottomBar_Room_Button.ToString());
				PlayButtonClickSound();
				NavigateTo(ScreenID.SELECT_ROOM);
			}
			
			if (GUI.Button(new Rect(_customGUILayout.topBarCellWidth * 2, Screen.height - _customGUILayout.topBarHeight, _customGUILayout.topBarCellWidth, _customGUILayout.topBarHeight), "", _upAlignedGUIStyle)) {
				RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Menu_BottomBar_Weapon_Button.ToString());
				PlayButtonClickSound();
				NavigateTo(ScreenID.SELECT_WEAPON);
			}
			
			GUI.DrawTexture(new Rect(0, 0, Screen.width, _customGUILayout.storeBottomHeight), CustomGUITextures.storeCellarTexture);
			GUI.DrawTexture(__backButtonRect, CustomGUITextures.BackButtonTexture);
		}
		
		/// <summary>
		/// Room carousel. Each room fills a page one screen wide, with page i starting at i *
		/// Screen.width plus the carousel offset, so only the selected room is on screen once a
		/// slide ends.
		/// </summary>
		void DrawSelectRoom() {
			_settingsControllerComponent.ActiveVictim = _victimIndex;
			_settingsControllerComponent.ActiveRoom = _roomIndex;
			_settingsControllerComponent.ActiveWeapon = _weaponIndex;
			
			DetectTouch();
			
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), CustomGUITextures.VictimBackgroundTexture);
			
			DrawBackgroundBones();
			
			// Only x is used; it runs from 0 for room 0 down to -k * Screen.width for room k.
			float currentRoomCellPosition = _currentRoomCellPosition.x;
			
			for (int i = 0; i != RoomsList.Length; i++) {
				if (RoomsList[i].RoomTexture != null) {
					// At 640 px wide the image width is (int)(640 * 0.75 * 0.9) = 432. A 4:3
					// texture gives a height of (int)(432 * 0.75 * 0.9) = 291, because the
					// multiplier also scales the ratio.
					_roomListTextureMultipler = 0.9f;
					int width = (int)(Screen.width * 0.75f * _roomListTextureMultipler);
					int height = (int)(width * ((float)RoomsList[i].RoomTexture.height / (float)RoomsList[i].RoomTexture.width * _roomListTextureMultipler));
					int labelWidth = (int)(Screen.width * 0.50f * _roomListTextureMultipler);
					int labelHeight = (int)(labelWidth * ((float)CustomGUITextures.selectRoomLabelTexture.height / (float)CustomGUITextures.selectRoomLabelTexture.width) * _roomListTextureMultipler);
					
					GUI.DrawTexture(new Rect(currentRoomCellPosition + i*Screen.width + Screen.width / 2 - width / 2, Screen.height / 2 - height / 2, width, height), RoomsList[i].RoomTexture);
					// The name label sits centered on the bottom edge of the room image.
					GUI.DrawTexture(new Rect(currentRoomCellPosition + i*Screen.width + Screen.width / 2 - labelWidth / 2, Screen.height / 2 + height / 2 - labelHeight, labelWidth, labelHeight), CustomGUITextures.selectRoomLabelTexture);
					
					// Locked rooms get the not-purchased overlay on top of the image.
					if (!_settingsControllerComponent.IsPurchasedRooms[i]) {
						GUI.DrawTexture(new Rect(currentRoomCellPosition + i*Screen.width + Screen.width / 2 - width / 2, Screen.height / 2 - height / 2, width, height), CustomGUITextures.RoomNotPurchasedTexture);
					}
					
					GUI.skin = CustomLabelGUISkin;
					GUI.Label(new Rect(currentRoomCellPosition + i*Screen.width + Screen.width / 2 - labelWidth / 2, Screen.height / 2 + height / 2 - labelHeight, labelWidth, labelHeight), RoomsList[i].Name);
					GUI.skin = null;
				} else {
					// A room without a texture shows its name in a plain box sized by the fallback
					// cell from InitLayout.
					GUI.Box(new Rect(currentRoomCellPosition + i*Screen.width + _customGUILayout.roomCellOffset, _customGUILayout.centerTopBarHeight + _customGUILayout.roomCellOffset, _customGUILayout.roomCellWidth, _customGUILayout.roomCellHeight), RoomsList[i].Name);
				}
			}
			
			// The arrow width is 5% of the screen. Each arrow's hit area is three arrows wide and
			// half the screen tall, centered vertically, so it is larger than the drawn arrow.
			float arrowWidthOffset = __width * 0.05f;
			float arrowHeight = arrowWidthOffset / ((float)CustomGUITextures.ArrowRightTexture.width / (float)CustomGUITextures.ArrowRightTexture.height);
			
			// The left arrow shows only past the first room and calls SwipeRight, which moves to
			// the previous room; the right arrow shows only before the last room and calls
			// SwipeLeft.
			if (_roomIndex > 0) {
				if (GUI.Button(new Rect(0, __height / 2f - __height / 4f, arrowWidthOffset * 3, __height / 2f), "", GUIStyle.none)) {
					SwipeRight();
				}
				GUI.DrawTexture(new Rect(arrowWidthOffset, __height / 2f - arrowHeight/2, arrowWidthOffset, arrowHeight), CustomGUITextures.ArrowLeftTexture);
			}
			if (_roomIndex < RoomsList.Length-1) {
				if (GUI.Button(new Rect(__width - arrowWidthOffset*3, __height / 2f - __height / 4f, arrowWidthOffset * 3, __height / 2f), "", GUIStyle.none)) {
					SwipeLeft();
				}
				GUI.DrawTexture(new Rect(__width - arrowWidthOffset*2, __height / 2f - arrowHeight/2, arrowWidthOffset, arrowHeight), CustomGUITextures.ArrowRightTexture);
			}
			
			GUI.DrawTexture(new Rect(0, Screen.height - _customGUILayout.topBarHeight, _customGUILayout.topBarCellWidth, _customGUILayout.topBarHeight), CustomGUITextures.VictimOffButton);
			GUI.DrawTexture(new Rect(_customGUILayout.topBarCellWidth, Screen.height - _customGUILayout.topBarHeight, _customGUILayout.topBarCellWidth, _customGUILayout.topBarHeight), CustomGUITextures.RoomOnButton);
			GUI.DrawTexture(new Rect(_customGUILayout.topBarCellWidth * 2, Screen.height - _customGUILayout.topBarHeight, _customGUILayout.topBarCellWidth, _customGUILayout.topBarHeight), CustomGUITextures.WeaponOffButton);
			
			if (GUI.Button(new Rect(0, Screen.height - _customGUILayout.topBarHeight, _customGUILayout.topBarCellWidth, _customGUILayout.topBarHeight), "", _upAlignedGUIStyle)) {
				RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Menu_BottomBar_Victim_Button.ToString());
				PlayButtonClickSound();
				NavigateTo(ScreenID.SELECT_VICTIM);
			}
			
			if (GUI.Button(new Rect(_customGUILayout.topBarCellWidth, Screen.height - _customGUILayout.topBarHeight, _customGUILayout.topBarCellWidth, _customGUILayout.centerTopBarHeight), "", _upAlignedGUIStyle)) {
				RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Menu_BottomBar_Room_Button.ToString());
				PlayButtonClickSound();
				NavigateTo(ScreenID.SELECT_ROOM);
			}
			
			if (GUI.Button(new Rect(_customGUILayout.topBarCellWidth * 2, Screen.height - _customGUILayout.topBarHeight, _customGUILayout.topBarCellWidth, _customGUILayout.topBarHeight), "", _upAlignedGUIStyle)) {
				RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Menu_BottomBar_Weapon_Button.ToString());
				PlayButtonClickSound();
				NavigateTo(ScreenID.SELECT_WEAPON);
			}
			
			GUI.DrawTexture(new Rect(0, 0, Screen.width, _customGUILayout.storeBottomHeight), CustomGUITextures.storeCellarTexture);
			GUI.DrawTexture(__backButtonRect, CustomGUITextures.BackButtonTexture);
		}
		
		/// <summary>
		/// Ready screen: booster toggles, the record video switch and the Play button. The bonus
		/// buttons are drawn first with an empty skin so they are invisible, and their textures are
		/// drawn over them afterwards.
		/// </summary>
		void DrawReady() {
			_settingsControllerComponent.ActiveVictim = _victimIndex;
			_settingsControllerComponent.ActiveRoom = _roomIndex;
			_settingsControllerComponent.ActiveWeapon = _weaponIndex;
			
			ModelLoaderControllerComponent.InitModel();
			WeaponLoaderControllerComponent.InitWeapon();
			
			DetectTouch();
			
			GUI.skin = YellowTitleGUISkin;
			GUI.Label(new Rect(__center - __popupTitleWidth/2, __popupTitleTopOffset, __popupTitleWidth, __popupTitleHeight), "BUY BOOSTERS");
			GUI.skin = null;
			
			GUI.skin = EmptyGUISkin;
			// Rapid Hits costs 50 coins to turn on and only turns on with at least 50 coins;
			// turning it off refunds 50. For example, 120 coins drop to 70 when it is turned on
			// and go back to 120 when it is turned off. The two buttons below follow the same
			// rule.
			if (GUI.Button(new Rect(__center - __bonusButtonSize/2, __bonusButtonTopOffset, __bonusButtonSize, __bonusButtonSize), "")) {
				if (!_settingsControllerComponent.RapidHitsActivated) {
					if (_settingsControllerComponent.PlayerCoins >= 50) {
						RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Menu_RapidHits_On_Button.ToString());
						_settingsControllerComponent.PlayerCoins -= 50;
						_settingsControllerComponent.RapidHitsActivated = true;
					}
				} else {
					RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Menu_RapidHits_Off_Button.ToString());
					_settingsControllerComponent.PlayerCoins += 50;
					_settingsControllerComponent.RapidHitsActivated = false;
				}
			}
			// Slow Motion sits one row lower and __bonusButtonWidthOffset left of center; Fatality
			// mirrors it on the right.
			if (GUI.Button(new Rect(__center - __bonusButtonSize/2 - __bonusButtonWidthOffset, __bonusButtonTopOffset + __bonusButtonBetweenBonusesOffset, __bonusButtonSize, __bonusButtonSize), "")) {
				if (!_settingsControllerComponent.SlowMotionActivated) {
					if (_settingsControllerComponent.PlayerCoins >= 50) {
						RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Menu_SlowMotion_On_Button.ToString());
						_settingsControllerComponent.PlayerCoins -= 50;
						_settingsControllerComponent.SlowMotionActivated = true;
					}
				} else {
					RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Menu_SlowMotion_Off_Button.ToString());
					_settingsControllerComponent.PlayerCoins += 50;
					_settingsControllerComponent.SlowMotionActivated = false;
				}
			}
			if (GUI.Button(new Rect(__center - __bonusButtonSize/2 + __bonusButtonWidthOffset, __bonusButtonTopOffset + __bonusButtonBetweenBonusesOffset, __bonusButtonSize, __bonusButtonSize), "")) {
				if (!_settingsControllerComponent.FatalityActivated) {
					if (_settingsControllerComponent.PlayerCoins >= 50) {
						RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Menu_Fatality_On_Button.ToString());
						_settingsControllerComponent.PlayerCoins -= 50;
						_settingsControllerComponent.FatalityActivated = true;
					}
				} else {
					RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Menu_Fatality_Off_Button.ToString());
					_settingsControllerComponent.PlayerCoins += 50;
					_settingsControllerComponent.FatalityActivated = false;
				}
			}
			
			// Textures are drawn after the buttons, so a click in this pass already shows the new
			// on/off state.
			if (!_settingsControllerComponent.RapidHitsActivated) {
				GUI.DrawTexture(new Rect(__center - __bonusButtonSize/2, __bonusButtonTopOffset, __bonusButtonSize, __bonusButtonSize), CustomGUITextures.RapidHitsOffTexture);
			} else {
				GUI.DrawTexture(new Rect(__center - __bonusButtonSize/2, __bonusButtonTopOffset, __bonusButtonSize, __bonusButtonSize), CustomGUITextures.RapidHitsOnTexture);
			}
			if (!_settingsControllerComponent.SlowMotionActivated) {
				GUI.DrawTexture(new Rect(__center - __bonusButtonSize/2 - __bonusButtonWidthOffset, __bonusButtonTopOffset + __bonusButtonBetweenBonusesOffset, __bonusButtonSize, __bonusButtonSize), CustomGUITextures.SlowMotionOffTexture);
			} else {
				GUI.DrawTexture(new Rect(__center - __bonusButtonSize/2 - __bonusButtonWidthOffset, __bonusButtonTopOffset + __bonusButtonBetweenBonusesOffset, __bonusButtonSize, __bonusButtonSize), CustomGUITextures.SlowMotionOnTexture);
			}
			if (!_settingsControllerComponent.FatalityActivated) {
				GUI.DrawTexture(new Rect(__center - __bonusButtonSize/2 + __bonusButtonWidthOffset, __bonusButtonTopOffset + __bonusButtonBetweenBonusesOffset, __bonusButtonSize, __bonusButtonSize), CustomGUITextures.FatalityOffTexture);
			} else {
				GUI.DrawTexture(new Rect(__center - __bonusButtonSize/2 + __bonusButtonWidthOffset, __bonusButtonTopOffset + __bonusButtonBetweenBonusesOffset, __bonusButtonSize, __bonusButtonSize), CustomGUITextures.FatalityOnTexture);
			}
			GUI.DrawTexture(new Rect(__center - __priceWidth/2, __bonusButtonTopOffset+__bonusButtonSize + __bonusButtonPriceHeightOffset, __priceWidth, __priceHeight), CustomGUITextures.BonusPriceTexture);
			GUI.DrawTexture(new Rect(__center - __priceWidth/2 - __bonusButtonWidthOffset, __bonusButtonTopOffset+__bonusButtonSize + __bonusButtonBetweenBonusesOffset + __bonusButtonPriceHeightOffset, __priceWidth, __priceHeight), CustomGUITextures.BonusPriceTexture);
			GUI.DrawTexture(new Rect(__center - __priceWidth/2 + __bonusButtonWidthOffset, __bonusButtonTopOffset+__bonusButtonSize + __bonusButtonBetweenBonusesOffset + __bonusButtonPriceHeightOffset, __priceWidth, __priceHeight), CustomGUITextures.BonusPriceTexture);
			GUI.DrawTexture(new Rect(__center - __priceWidth/2 + __coinWidthOffset, __bonusButtonTopOffset+__bonusButtonSize + __bonusButtonPriceHeightOffset - __coinHeightOffset, __coinWidth, __coinHeight), CustomGUITextures.coinTexture);
			GUI.DrawTexture(new Rect(__center - __priceWidth/2 - __bonusButtonWidthOffset + __coinWidthOffset, __bonusButtonTopOffset+__bonusButtonSize + __bonusButtonPriceHeightOffset + __bonusButtonBetweenBonusesOffset - __coinHeightOffset, __coinWidth, __coinHeight), CustomGUITextures.coinTexture);
			GUI.DrawTexture(new Rect(__center - __priceWidth/2 + __bonusButtonWidthOffset + __coinWidthOffset, __bonusButtonTopOffset+__bonusButtonSize + __bonusButtonPriceHeightOffset + __bonusButtonBetweenBonusesOffset - __coinHeightOffset, __coinWidth, __coinHeight), CustomGUITextures.coinTexture);
			GUI.skin = BonusLabelGUISkin;
			GUI.Label(new Rect(__center - __bonusButtonTitleWidth/2, __bonusButtonTopOffset+__bonusButtonSize, __bonusButtonTitleWidth, __bonusButtonTitleHeight), "Rapid Hits");
			GUI.Label(new Rect(__center - __bonusButtonTitleWidth/2 - __bonusButtonWidthOffset, __bonusButtonTopOffset+__bonusButtonSize + __bonusButtonBetweenBonusesOffset, __bonusButtonTitleWidth, __bonusButtonTitleHeight), "Slow Motion");
			GUI.Label(new Rect(__center - __bonusButtonTitleWidth/2 + __bonusButtonWidthOffset, __bonusButtonTopOffset+__bonusButtonSize + __bonusButtonBetweenBonusesOffset, __bonusButtonTitleWidth, __bonusButtonTitleHeight), "Fatality");
			// The 50 shown here is a literal and has to be kept in step with the 50 used in the
			// toggles above.
			GUI.Label(new Rect(__center - __priceWidth/2, __bonusButtonTopOffset+__bonusButtonSize + __bonusButtonPriceHeightOffset + __priceTextOffset, __priceWidth, __priceHeight), "50");
			GUI.Label(new Rect(__center - __priceWidth/2 - __bonusButtonWidthOffset, __bonusButtonTopOffset+__bonusButtonSize + __bonusButtonPriceHeightOffset + __priceTextOffset + __bonusButtonBetweenBonusesOffset, __priceWidth, __priceHeight), "50");
			GUI.Label(new Rect(__center - __priceWidth/2 + __bonusButtonWidthOffset, __bonusButtonTopOffset+__bonusButtonSize + __bonusButtonPriceHeightOffset + __priceTextOffset + __bonusButtonBetweenBonusesOffset, __priceWidth, __priceHeight), "50");
			GUI.skin = null;

			GUI.skin = CustomLabelGUISkin;
			// The record row sits a third of a play-button height, plus one play-button height and
			// one record-button height, above the bottom. The label takes the left half, the track
			// starts at center + recordWidth/2, and the knob sits at the animated x and is as wide
			// as it is tall.
			GUI.Label(new Rect(0, Screen.height - _customGUILayout.playButtonHeight / 3 - _customGUILayout.playButtonHeight - _customGUILayout.recordButtonHeight, __center, _customGUILayout.recordButtonHeight), "RECORD VIDEO");
			GUI.skin = null;
			GUI.DrawTexture(new Rect(__center + _customGUILayout.recordButtonWidth / 2, Screen.height - _customGUILayout.playButtonHeight / 3 - _customGUILayout.playButtonHeight - _customGUILayout.recordButtonHeight, _customGUILayout.recordButtonWidth, _customGUILayout.recordButtonHeight), _recordTexture);
			GUI.DrawTexture(new Rect(_recordButtonAnimPosition.x, Screen.height - _customGUILayout.playButtonHeight / 3 - _customGUILayout.playButtonHeight - _customGUILayout.recordButtonHeight, _customGUILayout.recordButtonHeight, _customGUILayout.recordButtonHeight), CustomGUITextures.switcherButtonTexture);
			// The invisible button covers the track; its click is ignored once StartGame has
			// disabled input.
			if (GUI.Button(new Rect(__center + _customGUILayout.recordButtonWidth / 2, Screen.height - _customGUILayout.playButtonHeight / 3 - _customGUILayout.playButtonHeight - _customGUILayout.recordButtonHeight, _customGUILayout.recordButtonWidth, _customGUILayout.recordButtonHeight), "", _centerAlignedGUIStyle)) {
				if (!_isInputDisabled) {
					PlaySwitcherClickSound();
					OnRecordVideo();
				}
			}
			
			// The Play button is only drawn here; DetectTouch tests the same rect to start the
			// game.
			GUI.skin = EmptyGUISkin;
			GUI.DrawTexture(new Rect(__center - __playButtonWidth/2, Screen.height - __playButtonHeight - __playButtonBottomHeightOffset, __playButtonWidth, __playButtonHeight), CustomGUITextures.PlayButtonTexture);
			GUI.DrawTexture(new Rect(0, 0, Screen.width, _customGUILayout.storeBottomHeight), CustomGUITextures.storeCellarTexture);
			GUI.DrawTexture(__backButtonRect, CustomGUITextures.BackButtonTexture);
		}
		
		/// <summary>
		/// Scales two base font sizes by screen width / 1024 * 1.8. At 640 px the factor is 1.125,
		/// so labels get (int)39.375 = 39 and bonus text gets (int)22.5 = 22.
		/// </summary>
		private void UpdateGUISkins() {
			int regularFontSize = 35;
			int bonusFontSize = 20;
			float customLayoutMultipler = Screen.width / 1024f * 1.8f;
			
			CustomLabelGUISkin.label.fontSize = (int)(regularFontSize * customLayoutMultipler);
			YellowTitleGUISkin.label.fontSize = (int)(regularFontSize * customLayoutMultipler);
			BonusLabelGUISkin.label.fontSize = (int)(bonusFontSize * customLayoutMultipler);
		}
		
		/// <summary>
		/// Draws coins and score over the top strip. Both are hidden on the main menu and settings,
		/// and OnGUI skips this on LOADING. The columns start after a strip-height square on the
		/// left and split the remaining width in half: at 640 px wide with a 150 px strip each
		/// column is 245 px, with coins at x 199 and score at x 444.
		/// </summary>
		private void DrawTopBar() {
			if (_screenId != ScreenID.MAIN_MENU && _screenId != ScreenID.SETTINGS) {
				GUI.skin = CoinLabelGUISkin;
				GUI.Label(new Rect(_customGUILayout.storeBottomHeight + (Screen.width - _customGUILayout.storeBottomHeight)/2 * 0.2f, _customGUILayout.storeBottomHeight * 0.2f, (Screen.width - _customGUILayout.storeBottomHeight)/2, _customGUILayout.storeBottomHeight/4), "coins");
				GUI.DrawTexture(new Rect(_customGUILayout.storeBottomHeight + (Screen.width - _customGUILayout.storeBottomHeight)/2 * 0.2f - _customGUILayout.storeBottomHeight/4, _customGUILayout.storeBottomHeight * 0.3f, __coinWidth, __coinHeight), CustomGUITextures.coinTexture);
				GUI.Label(new Rect(_customGUILayout.storeBottomHeight + (Screen.width - _customGUILayout.storeBottomHeight)/2 + (Screen.width - _customGUILayout.storeBottomHeight)/2 * 0.2f, _customGUILayout.storeBottomHeight * 0.2f, (Screen.width - _customGUILayout.storeBottomHeight)/2, _customGUILayout.storeBottomHeight/4), "score");
				GUI.skin = CoinNumberLabelGUISkin;
				// Zero is written as 0 directly, since GetFormatedValue has no case for it.
				if (_settingsControllerComponent.PlayerCoins != 0) {
					GUI.Label(new Rect(_customGUILayout.storeBottomHeight + (Screen.width - _customGUILayout.storeBottomHeight)/2 * 0.2f, _customGUILayout.storeBottomHeight * 0.4f, (Screen.width - _customGUILayout.storeBottomHeight)/2, _customGUILayout.storeBottomHeight/4), GetFormatedValue(_settingsControllerComponent.PlayerCoins));
				} else {
					GUI.Label(new Rect(_customGUILayout.storeBottomHeight + (Screen.width - _customGUILayout.storeBottomHeight)/2 * 0.2f, _customGUILayout.storeBottomHeight * 0.4f, (Screen.width - _customGUILayout.storeBottomHeight)/2, _customGUILayout.storeBottomHeight/4), "0");
				}
				if (_settingsControllerComponent.PlayerExperience != 0) {
					GUI.Label(new Rect(_customGUILayout.storeBottomHeight + (Screen.width - _customGUILayout.storeBottomHeight)/2 + (Screen.width - _customGUILayout.storeBottomHeight)/2 * 0.2f, _customGUILayout.storeBottomHeight * 0.4f, (Screen.width - _customGUILayout.storeBottomHeight)/2, _customGUILayout.storeBottomHeight/4), GetFormatedValue(_settingsControllerComponent.PlayerExperience));
				} else {
					GUI.Label(new Rect(_customGUILayout.storeBottomHeight + (Screen.width - _customGUILayout.storeBottomHeight)/2 + (Screen.width - _customGUILayout.storeBottomHeight)/2 * 0.2f, _customGUILayout.storeBottomHeight * 0.4f, (Screen.width - _customGUILayout.storeBottomHeight)/2, _customGUILayout.storeBottomHeight/4), "0");
				}
				GUI.skin = null;
			}
		}
		
		/// <summary>
		/// Steps each running knob slide and moves its knob rect to the slide's position. A slide
		/// that has stopped is set to null one call later, which opens its switch to taps again.
		/// </summary>
		private void AnimateSettings() {
			if (!this._deltaTimeUsed) {
				if (_settingsMusicAnimation != null) {
					if (_settingsMusicAnimation.IsRunning ()) {
						_settingsMusicAnimation.Animate (this._deltaTime);
						var currenPosition = _settingsMusicAnimation.GetCurrentPosition ();
						_customGUILayout.settingsMusicSwitcherButtonRect.x = currenPosition.x;
						_customGUILayout.settingsMusicSwitcherButtonRect.y = currenPosition.y;
					} else {
						_settingsMusicAnimation = null;
					}
				}
				if (_settingsSoundsAnimation != null) {
					if (_settingsSoundsAnimation.IsRunning ()) {
						_settingsSoundsAnimation.Animate (this._deltaTime);
						var currenPosition = _settingsSoundsAnimation.GetCurrentPosition ();
						_customGUILayout.settingsSoundsSwitcherButtonRect.x = currenPosition.x;
						_customGUILayout.settingsSoundsSwitcherButtonRect.y = currenPosition.y;
					} else {
						_settingsSoundsAnimation = null;
					}
				}
				this._deltaTimeUsed = true;
			}
		}
		
		/// <summary>
		/// Called from DrawLoading on each GUI pass; only the first pass after an Update advances
		/// the angle.
		/// </summary>
		private void AnimateLoading() {
			if (this._loadingAnimated) {
				return;
			}
			this._loadingAnimated = true;
			this._loadingAnimation.Animate(this._deltaTime);
			this._loadingAngle = this._loadingAnimation.GetCurrentAngle();
		}
		
		/// <summary>
		/// Flips music: logs the event, starts the knob slide toward the new end, stores the new
		/// setting and swaps the track texture at once. While a slide is still set, taps are
		/// ignored, so knob and setting cannot drift apart under rapid taps.
		/// </summary>
		private void OnSettingsMusicSwitcher() {
			if (_settingsMusicAnimation != null) {
				return;
			}
			if (_settingsControllerComponent.MusicEnabled) {
				RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Menu_Settings_Music_Off_Button.ToString());
				_settingsMusicAnimation = _settingsMusicOffAnimation;
				_settingsMusicAnimation.Init ();
				_settingsControllerComponent.MusicEnabled = false;
				_settingsMusicTexture = CustomGUITextures.switcherOffTexture;
			} else {
				RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Menu_Settings_Music_On_Button.ToString());
				_settingsMusicAnimation = _settingsMusicOnAnimation;
				_settingsMusicAnimation.Init ();
				_settingsControllerComponent.MusicEnabled = true;
				_settingsMusicTexture = CustomGUITextures.switcherOnTexture;
			}
		}
		
		/// <summary>
		/// Same flow as the music switch, applied to SoundsEnabled.
		/// </summary>
		private void OnSettingsSoundsSwitcher() {
			if (_settingsSoundsAnimation != null) {
				return;
			}
			if (_settingsControllerComponent.SoundsEnabled) {
				RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Menu_Settings_Sounds_Off_Button.ToString());
				_settingsSoundsAnimation = _settingsSoundsOffAnimation;
				_settingsSoundsAnimation.Init ();
				_settingsControllerComponent.SoundsEnabled = false;
				_settingsSoundsTexture = CustomGUITextures.switcherOffTexture;
			} else {
				RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Menu_Settings_Sounds_On_Button.ToString());
				_settingsSoundsAnimation = _settingsSoundsOnAnimation;
				_settingsSoundsAnimation.Init ();
				_settingsControllerComponent.SoundsEnabled = true;
				_settingsSoundsTexture = CustomGUITextures.switcherOnTexture;
			}
		}
		
		/// <summary>
		/// Pushes the final choices, raises IsLoading so DrawLoading shows the spinner from its
		/// starting angle, turns off ready-screen input (nothing in this class turns it back on)
		/// and starts loading the scene named RoomScene in the background.
		/// </summary>
		private void StartGame() {
			_settingsControllerComponent.ActiveVictim = _victimIndex;
			_settingsControllerComponent.ActiveRoom = _roomIndex;
			_settingsControllerComponent.ActiveWeapon = _weaponIndex;
			_settingsControllerComponent.IsSoundEnable = _isSoundOn;
			_settingsControllerComponent.IsLoading = true;
			_loadingAnimation.Init();
			_isInputDisabled = true;

			// Asynchronous scene load; this menu keeps running and drawing until the new scene
			// replaces it.
			Application.LoadLevelAsync("RoomScene");
		}
		
		/// <summary>
		/// Plays the click once on this object's AudioSource; nothing plays if either the clip or
		/// the AudioSource is missing.
		/// </summary>
		private void PlayButtonClickSound() {
			if (CustomSounds.ClickSound != null && gameObject.audio != null) {
				gameObject.audio.PlayOneShot(CustomSounds.ClickSound);
			}
		}
		
		private void PlaySwitcherClickSound() {
			if (CustomSounds.SwitcherSound != null && gameObject.audio != null) {
				gameObject.audio.PlayOneShot(CustomSounds.SwitcherSound);
			}
		}
		
		/// <summary>
		/// Touch handling for every screen, called at the top of each Draw method on every GUI
		/// pass. A button fires when the pointer is released this frame inside its rect and the
		/// press began inside the same rect; while the pointer is held inside, the button shows its
		/// On texture. List screens add drag scrolling and tap-to-select, and the room screen adds
		/// swipes and taps.
		/// </summary>
		private void DetectTouch() {
			
			// Records where every press begins, before any screen logic reads it.
			if (RagdollGame.InputSystem.CustomInput.IsMouseDownOnThisFrame()) {
				this._lastMouseDownPosition = RagdollGame.InputSystem.CustomInput.GetMouseInvertedPosition();
			}
						
			// Main Menu Screen
			if (_screenId == ScreenID.MAIN_MENU) {
				// The settings hit box is a settingsButtonSize square, 1.5 sizes from the right
				// and half a size from the top: 544, 32, 64 x 64 on a 640 px screen.
				Rect settingsButtonRect = new Rect(Screen.width - (int)(_customGUILayout.settingsButtonSize * 1.5f),
				                                   _customGUILayout.settingsButtonSize / 2,
				                                   _customGUILayout.settingsButtonSize, _customGUILayout.settingsButtonSize);
				
				// Holding inside the start button shows its On texture; any other state shows Off
				// and then checks for a completed tap.
				if (CustomInput.IsMouseDown() && __startGameButtonRect.Contains(CustomInput.GetMouseInvertedPosition())) {
					CustomGUITextures.StartButtonTexture = CustomGUITextures.StartButtonOnTexture;
				} else {
					CustomGUITextures.StartButtonTexture = CustomGUITextures.StartButtonOffTexture;
					// A release inside the rect where the press also began fires the action unless
					// _temporaryDisableInput is set. Each main-menu button's else branch clears
					// that flag, so a later button's check in the same pass can clear what an
					// earlier one set.
					if (CustomInput.IsMouseUpOnThisFrame() && __startGameButtonRect.Contains(CustomInput.GetMouseInvertedPosition()) 
					    && __startGameButtonRect.Contains(this._lastMouseDownPosition) && !_temporaryDisableInput) {
						RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Menu_Start_Game_Button.ToString());
						_temporaryDisableInput = true;
						PlayButtonClickSound();
						NavigateTo(ScreenID.SELECT_VICTIM);
					} else {
						_temporaryDisableInput = false;
					}
				}
				if (CustomInput.IsMouseDown() && __leaderboardsButtonRect.Contains(CustomInput.GetMouseInvertedPosition())) {
					CustomGUITextures.LeaderboardsButtonTexture = CustomGUITextures.LeaderboardsButtonOnTexture;
				} else {
					CustomGUITextures.LeaderboardsButtonTexture = CustomGUITextures.LeaderboardsButtonOffTexture;
					if (CustomInput.IsMouseUpOnThisFrame() && __leaderboardsButtonRect.Contains(CustomInput.GetMouseInvertedPosition()) 
					    && __leaderboardsButtonRect.Contains(this._lastMouseDownPosition) && !_temporaryDisableInput) {
						RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Menu_Leaderboards_Button.ToString());
						PlayButtonClickSound();
						// Shows the leaderboard; the menu stays on MAIN_MENU.
						GameCenterControllerComponent.ShowLeaderboard();
						_temporaryDisableInput = true;
					} else {
						_temporaryDisableInput = false;
					}
				}
				if (CustomInput.IsMouseDown() && __inviteFriendsButtonRect.Contains(CustomInput.GetMouseInvertedPosition())) {
					CustomGUITextures.InviteFriendsButtonTexture = CustomGUITextures.InviteFriendsButtonOnTexture;
				} else {
					CustomGUITextures.InviteFriendsButtonTexture = CustomGUITextures.InviteFriendsButtonOffTexture;
					if (CustomInput.IsMouseUpOnThisFrame() && __inviteFriendsButtonRect.Contains(CustomInput.GetMouseInvertedPosition()) 
					    && __inviteFriendsButtonRect.Contains(this._lastMouseDownPosition) && !_temporaryDisableInput) {
						RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Menu_InviteFriends_Button.ToString());
						PlayButtonClickSound();
						InviteManagerComponent.Invite();
						_temporaryDisableInput = true;
					} else {
						_temporaryDisableInput = false;
					}
				}
				if (CustomInput.IsMouseDown() && settingsButtonRect.Contains(CustomInput.GetMouseInvertedPosition())) {
					CustomGUITextures.SettingsButtonTexture = CustomGUITextures.SettingsButtonOnTexture;
				} else {
					CustomGUITextures.SettingsButtonTexture = CustomGUITextures.SettingsButtonOffTexture;
					if (CustomInput.IsMouseUpOnThisFrame() && settingsButtonRect.Contains(CustomInput.GetMouseInvertedPosition()) 
					    && settingsButtonRect.Contains(this._lastMouseDownPosition) && !_temporaryDisableInput) {
						RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Menu_Settings_Button.ToString());
						PlayButtonClickSound();
						NavigateTo(ScreenID.SETTINGS);
						_temporaryDisableInput = true;
					} else {
						_temporaryDisableInput = false;
					}
				}
			}
			
			// Select Victim Screen
			if (_screenId == ScreenID.SELECT_VICTIM) {
				if (CustomInput.IsMouseDown() && __backButtonRect.Contains(CustomInput.GetMouseInvertedPosition())) {
					CustomGUITextures.BackButtonTexture = CustomGUITextures.BackButtonOnTexture;
				} else {
					CustomGUITextures.BackButtonTexture = CustomGUITextures.BackButtonOffTexture;
					if (CustomInput.IsMouseUpOnThisFrame() && __backButtonRect.Contains(CustomInput.GetMouseInvertedPosition()) 
					    && __backButtonRect.Contains(this._lastMouseDownPosition)) {
						RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Menu_TopBar_Back_Button.ToString());
						PlayButtonClickSound();
						NavigateTo(ScreenID.MAIN_MENU);
					}
				}
			}
			
			// Select Weapon Screen
			if (_screenId == ScreenID.SELECT_WEAPON) {
				if (CustomInput.IsMouseDown() && __backButtonRect.Contains(CustomInput.GetMouseInvertedPosition())) {
					CustomGUITextures.BackButtonTexture = CustomGUITextures.BackButtonOnTexture;
				} else {
					CustomGUITextures.BackButtonTexture = CustomGUITextures.BackButtonOffTexture;
					if (CustomInput.IsMouseUpOnThisFrame() && __backButtonRect.Contains(CustomInput.GetMouseInvertedPosition()) 
					    && __backButtonRect.Contains(this._lastMouseDownPosition)) {
						RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Menu_TopBar_Back_Button.ToString());
						PlayButtonClickSound();
						NavigateTo(ScreenID.SELECT_ROOM);
					}
				}
			}
			
			// Select Room Screen
			if (_screenId == ScreenID.SELECT_ROOM) {
				if (CustomInput.IsMouseDown() && __backButtonRect.Contains(CustomInput.GetMouseInvertedPosition())) {
					CustomGUITextures.BackButtonTexture = CustomGUITextures.BackButtonOnTexture;
				} else {
					CustomGUITextures.BackButtonTexture = CustomGUITextures.BackButtonOffTexture;
					if (CustomInput.IsMouseUpOnThisFrame() && __backButtonRect.Contains(CustomInput.GetMouseInvertedPosition()) 
					    && __backButtonRect.Contains(this._lastMouseDownPosition)) {
						RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Menu_TopBar_Back_Button.ToString());
						PlayButtonClickSound();
						NavigateTo(ScreenID.SELECT_VICTIM);
					}
				}
			}
			
			// Ready Screen. LOADING returns here at once while the scene loads, as the bundles are
			// loaded, so play and back stay off once StartGame has disabled input.
			if (_screenId == ScreenID.READY && !_isInputDisabled) {
				Rect playButtonRect = new Rect(__center - __playButtonWidth/2, Screen.height - __playButtonHeight - __playButtonBottomHeightOffset, __playButtonWidth, __playButtonHeight);
				if (CustomInput.IsMouseDown() && __backButtonRect.Contains(CustomInput.GetMouseInvertedPosition())) {
					CustomGUITextures.BackButtonTexture = CustomGUITextures.BackButtonOnTexture;
				} else {
					CustomGUITextures.BackButtonTexture = CustomGUITextures.BackButtonOffTexture;
					if (CustomInput.IsMouseUpOnThisFrame() && __backButtonRect.Contains(CustomInput.GetMouseInvertedPosition()) 
					    && __backButtonRect.Contains(this._lastMouseDownPosition)) {
						RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Menu_TopBar_Back_Button.ToString());
						PlayButtonClickSound();
						// Going back from the ready screen sets the room and lightmap unload
						// flags, the same flags Start sets.
						_settingsControllerComponent.IsRoomAssetUnload = true;
						_settingsControllerComponent.IsLightmapAssetUnload = true;
						NavigateTo(ScreenID.SELECT_WEAPON);
					}
				}
				if (CustomInput.IsMouseDown() && playButtonRect.Contains(CustomInput.GetMouseInvertedPosition())) {
					CustomGUITextures.PlayButtonTexture = CustomGUITextures.PlayButtonOnTexture;
				} else {
					CustomGUITextures.PlayButtonTexture = CustomGUITextures.PlayButtonOffTexture;
					if (CustomInput.IsMouseUpOnThisFrame() && playButtonRect.Contains(CustomInput.GetMouseInvertedPosition()) 
					    && playButtonRect.Contains(this._lastMouseDownPosition)) {
						RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Menu_Play_Button.ToString());
						PlayButtonClickSound();
						// The screen becomes LOADING before StartGame runs.
						NavigateTo(ScreenID.LOADING);
						StartGame();
					}
				}
			}
			
			//Settings screen
			if (_screenId == ScreenID.SETTINGS) {
				if (CustomInput.IsMouseDown() && __backButtonRect.Contains(CustomInput.GetMouseInvertedPosition())) {
					CustomGUITextures.BackButtonTexture = CustomGUITextures.BackButtonOnTexture;
				} else {
					CustomGUITextures.BackButtonTexture = CustomGUITextures.BackButtonOffTexture;
					if (CustomInput.IsMouseUpOnThisFrame() && __backButtonRect.Contains(CustomInput.GetMouseInvertedPosition()) 
					    && __backButtonRect.Contains(this._lastMouseDownPosition)) {
						RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Menu_Settings_Back_Button.ToString());
						PlayButtonClickSound();
						NavigateTo(ScreenID.MAIN_MENU);
					}
				}
			}
			
			// Victim List
			if (_screenId == ScreenID.SELECT_VICTIM) {				
				// Scrolling and taps count only when the press began with y between
				// centerTopBarHeight and Screen.height - storeBottomHeight.
				if (_lastMouseDownPosition.y > _customGUILayout.centerTopBarHeight && _lastMouseDownPosition.y < Screen.height - _customGUILayout.storeBottomHeight) {				
					if (CustomInput.IsMouseDown()) {
						Vector2 currentMousePosition = CustomInput.GetMouseInvertedPosition();
										
						// Moves the list by the pointer's y change since the last sample, clamped
						// to [_yOffsetMinVictim, _yOffsetMaxVictim]. For example, an offset of 100
						// with a max of 136 and a drag of +50 would reach 150, so it is set to
						// 136.
						if (_prevMousePos != Vector2.zero && currentMousePosition != Vector2.zero) {
							Vector2 mouseDelta = currentMousePosition - _prevMousePos;
							
							if (_yOffsetVictim + mouseDelta.y < _yOffsetMinVictim) {
								_yOffsetVictim = _yOffsetMinVictim;
							} else if (_yOffsetVictim + mouseDelta.y > _yOffsetMaxVictim) {
								_yOffsetVictim = _yOffsetMaxVictim;
							} else {
								_yOffsetVictim += mouseDelta.y;
							}
						}
												
						_prevMousePos = currentMousePosition;
					} else {
						Vector2 currentMousePosition = CustomInput.GetMouseInvertedPosition();
						Vector2 mouseDelta = _lastMouseDownPosition - currentMousePosition;
						if (CustomInput.IsMouseUpOnThisFrame() && mouseDelta.magnitude < 30) {
							if (CustomInput.GetMouseInvertedPosition().y > 100) {
								float mouseYPosition = CustomInput.GetMouseInvertedPosition().y;
								float cellYOffset = mouseYPosition - _yOffsetVictim;
								if (cellYOffset > 0) {
									// Maps a tap to a cell as (tap y - offset) / (cell height +
									// gap), truncated. With an offset of 136 and a 216.7 px step,
									// a tap at y 600 gives 464 / 216.7 = 2.14, which is cell 2. A
									// tap in the gap below a cell counts as that cell.
									int cellIndex = (int)(cellYOffset / (__verticalListElementHeight + __verticalListOffsetBetweenElements));
									
									if (cellIndex >= 0 && cellIndex < VictimsList.Length) {
										PlayButtonClickSound();
										HandleListCellClick(cellIndex, ScreenID.SELECT_VICTIM);
										return;
									}
								}
							}
						} else {
							_temporaryDisableInput = false;
						}

						// Clearing the sample ends the drag, so the next press starts a fresh one.
						_prevMousePos = Vector2.zero;
					}
				}
			} else if (_screenId == ScreenID.SELECT_ROOM) {
				// Room screen: a release is checked both as a swipe and as a tap on the current
				// room.
				if (CustomInput.IsMouseDown()) {
					// The press timestamp is kept only for presses below centerTopBarHeight.
					if (CustomInput.IsMouseDownOnThisFrame()) {
						if (CustomInput.GetMouseInvertedPosition().y > _customGUILayout.centerTopBarHeight) {
							_lastMouseDownPosition = CustomInput.GetMouseInvertedPosition();
							_lastMouseDownTimestamp = GetTimestamp();
						}
					}
				} else {
					Vector2 currentMousePosition = CustomInput.GetMouseInvertedPosition();
					Vector2 mouseDelta = _lastMouseDownPosition - currentMousePosition;
					// Elapsed milliseconds since the press; NavigateTo sets the stored timestamp
					// to 0.
					int deltaTimestamp = (int)(GetTimestamp() - _lastMouseDownTimestamp);
					
					// Speed is in px per ms. A swipe needs more than 50 px of horizontal movement
					// and more than 0.2 px/ms (200 px/s): 120 px in 300 ms is 0.4 and counts,
					// while 120 px in 900 ms is 0.13 and does not.
					float swipeSpeed = mouseDelta.magnitude / deltaTimestamp;
					
					if (CustomInput.IsMouseUpOnThisFrame() && Math.Abs(mouseDelta.x) > 50 
					    && swipeSpeed > 0.2 
					    && currentMousePosition.y > _customGUILayout.centerTopBarHeight 
					    && currentMousePosition.y < Screen.height - _customGUILayout.storeBottomHeight) {
						// The delta is press minus release, so a positive x means the finger moved
						// left, which advances to the next room.
						if (mouseDelta.x > 0) {
							SwipeLeft();
						} else {
							SwipeRight();
						}
					}
					
					// A tap on the room needs under 30 px of movement, a press recorded since the
					// last navigation, a position inside the vertical band, and more than 100 px
					// from either side. The side margin keeps the arrow buttons out, since their
					// hit areas are 15% of the width, 96 px at 640.
					if (CustomInput.IsMouseUpOnThisFrame() && mouseDelta.magnitude < 30 && _lastMouseDownPosition != Vector2.zero 
					    && currentMousePosition.y > _customGUILayout.centerTopBarHeight 
					    && currentMousePosition.y < Screen.height - _customGUILayout.storeBottomHeight
					    && currentMousePosition.x > 100 && currentMousePosition.x < Screen.width - 100) {
					    // Unlocked rooms go to the weapon list; a locked room requests a purchase
					    // once, and again only after the guard flag is cleared.
					    if (_settingsControllerComponent.IsPurchasedRooms[_roomIndex]) {
							RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Menu_Room_ID_Selected.ToString(), _roomIndex.ToString());
							PlayButtonClickSound();
							NavigateTo(ScreenID.SELECT_WEAPON);
							return;
						} else if (!_temporaryDisableInput) {
							RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Menu_Room_ID_Buying.ToString(), _roomIndex.ToString());
							_temporaryDisableInput = true;
							PlayButtonClickSound();
							Debug.Log("BUY!!!");
							
							// Only rooms 2 and 3 have product identifiers; other locked rooms only
							// log.
							if (_roomIndex == 2) {
								RagdollGame.GameCenterSystem.BillingManagerController.purchase("room_spaceship");
							} else if (_roomIndex == 3) {
								RagdollGame.GameCenterSystem.BillingManagerController.purchase("room_ruined_city");
							}
						}
					} else {
						// Any pass that is not a tap clears the purchase guard, so the next tap
						// can request a purchase again.
						_temporaryDisableInput = false;
					}
				}
			} else if (_screenId == ScreenID.SELECT_WEAPON) {
				// Weapon list: the same scrolling and tap rules as the victim list, using the
				// weapon offset and bounds.
				if (_lastMouseDownPosition.y > _customGUILayout.centerTopBarHeight && _lastMouseDownPosition.y < Screen.height - _customGUILayout.storeBottomHeight) {
					if (CustomInput.IsMouseDown()) {
						Vector2 currentMousePosition = CustomInput.GetMouseInvertedPosition();
						
						if (_prevMousePos != Vector2.zero && currentMousePosition != Vector2.zero) {
							Vector2 mouseDelta = currentMousePosition - _prevMousePos;
							
							if (_yOffsetWeapon + mouseDelta.y < _yOffsetMinWeapon) {
								_yOffsetWeapon = _yOffsetMinWeapon;
							} else if (_yOffsetWeapon + mouseDelta.y > _yOffsetMaxWeapon) {
								_yOffsetWeapon = _yOffsetMaxWeapon;
							} else {
								_yOffsetWeapon += mouseDelta.y;
							}
						}
						
						_prevMousePos = currentMousePosition;
					} else {
						Vector2 currentMousePosition = CustomInput.GetMouseInvertedPosition();
						Vector2 mouseDelta = _lastMouseDownPosition - currentMousePosition;
						if (CustomInput.IsMouseUpOnThisFrame() && mouseDelta.magnitude < 30) {
							if (CustomInput.GetMouseInvertedPosition().y > 100) {
								float mouseYPosition = CustomInput.GetMouseInvertedPosition().y;
								float cellYOffset = mouseYPosition - _yOffsetWeapon;
								if (cellYOffset > 0) {
									int cellIndex = (int)(cellYOffset / (__verticalListElementHeight + __verticalListOffsetBetweenElements));
									
									if (cellIndex >= 0 && cellIndex < WeaponList.Length) {
										PlayButtonClickSound();
										HandleListCellClick(cellIndex, ScreenID.SELECT_WEAPON);
										return;
									}
								}
							}
						} else {
							_temporaryDisableInput = false;
						}
						
						_prevMousePos = Vector2.zero;
					}
				}
			}
		}
		
		/// <summary>
		/// Acts on a tapped cell. An unlocked victim becomes the selection and opens the room
		/// carousel; an unlocked weapon becomes the selection and opens the loading screen. A
		/// locked cell requests a purchase only while _temporaryDisableInput is clear, and then
		/// sets it.
		/// </summary>
		private void HandleListCellClick(int index, ScreenID screenId) {
			if (screenId == ScreenID.SELECT_VICTIM) {
				if (_settingsControllerComponent.IsPurchasedVictims[index]) {
					RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Menu_Victim_ID_Selected.ToString(), index.ToString());
					_victimIndex = index;
					_lastMouseDownPosition = Vector2.zero;
					PlayButtonClickSound();
					NavigateTo(ScreenID.SELECT_ROOM);
				} else if (!_temporaryDisableInput) {
					RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Menu_Victim_ID_Buying.ToString(), index.ToString());
					_temporaryDisableInput = true;
					PlayButtonClickSound();
					Debug.Log("BUY!!!");
					
					// Victim purchases are requested only on Android and only for indices 2 to 5;
					// on other platforms a locked victim only logs.
					if (Application.platform == RuntimePlatform.Android) {
						if (index == 2) {
							RagdollGame.GameCenterSystem.BillingManagerController.purchase("victim_rony_tomo");
						} else if (index == 3) {
							RagdollGame.GameCenterSystem.BillingManagerController.purchase("victim_jus_n_beaver");
						} else if (index == 4) {
							RagdollGame.GameCenterSystem.BillingManagerController.purchase("victim_kam_kar_selfie");
						} else if (index == 5) {
							RagdollGame.GameCenterSystem.BillingManagerController.purchase("victim_loyd_featherweather");
						}
					}
				}
			} else if (screenId == ScreenID.SELECT_WEAPON){
				if (_settingsControllerComponent.IsPurchasedWeapons[index]) {
					RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Menu_Weapon_ID_Selected.ToString(), index.ToString());
					_weaponIndex = index;
					_lastMouseDownPosition = Vector2.zero;
					PlayButtonClickSound();
					// Selecting a weapon starts the asset-loading wait; DrawLoadingScreen moves on
					// to READY when loading finishes.
					NavigateTo(ScreenID.LOADING);
				} else if (!_temporaryDisableInput) {
					RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Menu_Weapon_ID_Buying.ToString(), index.ToString());
					_temporaryDisableInput = true;
					PlayButtonClickSound();
					Debug.Log("BUY!!!");
					
					// Weapons 2 to 4 have product identifiers; other locked weapons only log.
					if (index == 2) {
						RagdollGame.GameCenterSystem.BillingManagerController.purchase("weapon_crowbar");
					} else if (index == 3) {
						RagdollGame.GameCenterSystem.BillingManagerController.purchase("weapon_hatchet");				
					} else if (index == 4) {
						RagdollGame.GameCenterSystem.BillingManagerController.purchase("weapon_blowtorch");								
					}
				}
			}
		}
		
		/// <summary>
		/// Starts a 0.5 s slide to the next room and updates _roomIndex at once, so the index leads
		/// the picture. It is ignored while a slide is running or at the last room. At 640 px wide,
		/// going from room 1 to room 2 moves x from -640 to -1280.
		/// </summary>
		private void SwipeLeft() {
			Debug.Log("INFO: Swipe Left");
			if (_roomIGUIAnimation != null) {
				return;
			}
			if (_roomIndex < RoomsList.Length - 1) {
				_roomIGUIAnimation = new TranslateAnimation(new Vector2(-_roomIndex * Screen.width, 100), new Vector2(-(_roomIndex+1) * Screen.width, 100), 0.5f, false);
				_roomIGUIAnimation.Init();
				_roomIndex++;
			}
		}
		
		/// <summary>
		/// Mirror of SwipeLeft toward the previous room; ignored at room 0.
		/// </summary>
		private void SwipeRight() {
			Debug.Log("INFO: Swipe Right");
			if (_roomIGUIAnimation != null) {
				return;
			}
			if (_roomIndex > 0) {
				_roomIGUIAnimation = new TranslateAnimation(new Vector2(-_roomIndex * Screen.width, 100), new Vector2(-(_roomIndex-1) * Screen.width, 100), 0.5f, false);
				_roomIGUIAnimation.Init();
				_roomIndex--;
			}
		}
		
		/// <summary>
		/// The bones move every frame. The carousel offset follows the slide, and the slide is
		/// dropped once it stops so new swipes are accepted.
		/// </summary>
		private void AnimateSelectRoomScreen() {
			AnimateBackgroundBones();
			if (_roomIGUIAnimation == null) {
				return;
			}
			if (!_roomIGUIAnimation.IsRunning()) {
				return;
			}
			
			if (!this._deltaTimeUsed) {
				_roomIGUIAnimation.Animate(_deltaTime);
                _currentRoomCellPosition = ((TranslateAnimation)_roomIGUIAnimation).GetCurrentPosition();
				this._deltaTimeUsed = true;
				
				if (!_roomIGUIAnimation.IsRunning()) {
					_roomIGUIAnimation = null;
				}
			}
		}
		
		/// <summary>
		/// Spins the saw and moves the blade, switching between the up and down slides whenever the
		/// current one stops; the switch restarts the other slide from its beginning.
		/// </summary>
		private void AnimateMainMenu() {
			if (!this._deltaTimeUsed) {
				this._mainMenuSawIGUIAnimation.Animate(_deltaTime);
				this._currentMainMenuSawAngle = ((RotateAnimation)this._mainMenuSawIGUIAnimation).GetCurrentAngle();
				if (_mainMenuBladeComingUp) {
					this._mainMenuBladeUpIGUIAnimation.Animate(_deltaTime);
					this._mainMenuBladePosition = ((TranslateAnimation)this._mainMenuBladeUpIGUIAnimation).GetCurrentPosition();
					if (!_mainMenuBladeUpIGUIAnimation.IsRunning()) {
						_mainMenuBladeComingUp = false;
						_mainMenuBladeDownIGUIAnimation.Init();
					}
				} else {
					this._mainMenuBladeDownIGUIAnimation.Animate(_deltaTime);
					this._mainMenuBladePosition = ((TranslateAnimation)this._mainMenuBladeDownIGUIAnimation).GetCurrentPosition();
					if (!_mainMenuBladeDownIGUIAnimation.IsRunning()) {
						_mainMenuBladeComingUp = true;
						_mainMenuBladeUpIGUIAnimation.Init();
					}
				}
				this._deltaTimeUsed = true;
			}
		}
		
		/// <summary>
		/// Moves the record knob while its slide runs. It is called only from Update on the ready
		/// screen, so it needs no frame flag.
		/// </summary>
		private void AnimateReadyScreen() {
			if (_recordButtonIGUIAnimation != null && _recordButtonIGUIAnimation.IsRunning()) {
				_recordButtonIGUIAnimation.Animate(_deltaTime);
				_recordButtonAnimPosition = ((TranslateAnimation)_recordButtonIGUIAnimation).GetCurrentPosition();
			}
		}
		
		/// <summary>
		/// Milliseconds since the Unix epoch in UTC, as a double; only differences between two
		/// calls are used.
		/// </summary>
		double GetTimestamp()
		{
			return (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
		}
		
		/// <summary>
		/// Toggles recording when no knob slide is running: stores the new setting, swaps the track
		/// texture at once and starts the slide toward the matching end. In the 640 px example that
		/// end is x 400 when turning on and x 459 when turning off.
		/// </summary>
		void OnRecordVideo() {
			if (_recordButtonIGUIAnimation.IsRunning()) {
				return;
			}
			if (_recordButtonIGUIAnimation != null && !_recordButtonIGUIAnimation.IsRunning()) {
				if (_settingsControllerComponent.IsRecordingVideo) {
					RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Menu_RecordingVideo_Off_Button.ToString());
					_recordTexture = CustomGUITextures.switcherOffTexture;
					_recordButtonIGUIAnimation = _recordButtonOnIGUIAnimation;
					_recordButtonIGUIAnimation.Init();
					_settingsControllerComponent.IsRecordingVideo = false;
				} else {
					RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Menu_RecordingVideo_On_Button.ToString());
					_recordTexture = CustomGUITextures.switcherOnTexture;
					_recordButtonIGUIAnimation = _recordButtonOffIGUIAnimation;
					_recordButtonIGUIAnimation.Init();
					_settingsControllerComponent.IsRecordingVideo = true;
				}
			}
		}
		
		/// <summary>
		/// Steps every bone once. This method is called only from Update, so the bones advance once
		/// per frame.
		/// </summary>
		private void AnimateBackgroundBones() {
			for (int i = 0; i != _firstLayerBonesNumber; i++) {
				_firstLayerBones[i].Animate(_deltaTime);
			}
			for (int i = 0; i != _secondLayerBonesNumber; i++) {
				_secondLayerBones[i].Animate(_deltaTime);
			}
			for (int i = 0; i != _thirdLayerBonesNumber; i++) {
				_thirdLayerBones[i].Animate(_deltaTime);
			}
		}
		
		/// <summary>
		/// Draws back to front, smallest and slowest layer first and largest last, so nearer bones
		/// cover farther ones. Each bone rotates about its own center, and the rotation is undone
		/// after the draw.
		/// </summary>
		private void DrawBackgroundBones() {
			for (int i = 0; i != _thirdLayerBonesNumber; i++) {
				BackgroundBoneInfo bone = _thirdLayerBones[i];
				
				GUIUtility.RotateAroundPivot(bone.RotationAngle, bone.Position + new Vector2(bone.width / 2, bone.height / 2));
				GUI.DrawTexture(new Rect(bone.Position.x, bone.Position.y, bone.width, bone.height), bone.texture);
				GUIUtility.RotateAroundPivot(-bone.RotationAngle, bone.Position + new Vector2(bone.width / 2, bone.height / 2));
			}
			for (int i = 0; i != _secondLayerBonesNumber; i++) {
				BackgroundBoneInfo bone = _secondLayerBones[i];
				
				GUIUtility.RotateAroundPivot(bone.RotationAngle, bone.Position + new Vector2(bone.width / 2, bone.height / 2));
				GUI.DrawTexture(new Rect(bone.Position.x, bone.Position.y, bone.width, bone.height), bone.texture);
				GUIUtility.RotateAroundPivot(-bone.RotationAngle, bone.Position + new Vector2(bone.width / 2, bone.height / 2));
			}
			for (int i = 0; i != _firstLayerBonesNumber; i++) {
				BackgroundBoneInfo bone = _firstLayerBones[i];
				
				GUIUtility.RotateAroundPivot(bone.RotationAngle, bone.Position + new Vector2(bone.width / 2, bone.height / 2));
				GUI.DrawTexture(new Rect(bone.Position.x, bone.Position.y, bone.width, bone.height), bone.texture);
				GUIUtility.RotateAroundPivot(-bone.RotationAngle, bone.Position + new Vector2(bone.width / 2, bone.height / 2));
			}
		}
		
		/// <summary>
		/// The only way screens change. It resets both list scroll offsets and clears the recorded
		/// press and timestamp, so no gesture carries over to the new screen.
		/// </summary>
		private void NavigateTo(ScreenID screenId) {
			ResetScrollbars();
			this._screenId = screenId;
			this._lastMouseDownPosition = Vector2.zero;
			this._lastMouseDownTimestamp = 0;
		}
		
		/// <summary>
		/// Returns both lists to their top position, which is also their max bound.
		/// </summary>
		private void ResetScrollbars() {
			_prevMousePos = Vector2.zero;
			_yOffsetVictim = _customGUILayout.centerTopBarHeight + 25;
			_yOffsetWeapon = _customGUILayout.centerTopBarHeight + 25;
		}
		
		/// <summary>
		/// Formats positive values up to 999,999,999 with space-separated groups: 50 gives 50, 1234
		/// gives 1 234, and 1000000 gives 1 000 000. Zero, negative values and larger values fall
		/// through to the literal text null.
		/// </summary>
		private string GetFormatedValue(int value) {
			if (value > 0 && value <= 999) {
				return String.Format("{0:###}", value);
			} else if (value >= 1000 && value <= 999999) {
				return String.Format("{0:### ###}", value);
			} else if (value >= 1000000 && value <= 999999999) {
				return String.Format("{0:### ### ###}", value);
			}
			return "null";
		}
		
		private void InitInAppPurchases() {
		}
		
		private void InitGameCenter() {
		}
		
		private void RestorePurchases() {
			RagdollGame.GameCenterSystem.BillingManagerController.ResetPurchases();
		}
		
		void OnProductBought (CEvent e) {
		
		}
		
		void OnTransactionFailed () {
		}
	}
}
