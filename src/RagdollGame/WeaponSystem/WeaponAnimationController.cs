/*
 * Turns taps and clicks into weapon swings along one of five bezier paths. During a fatality it
 * turns a three-swipe gesture into automatic alternating swings. TouchUpdate drops taps on GUI
 * rectangles, moves the path root under the tap and picks a direction from the tap's screen zone.
 * Kick then loads that direction's WeaponAnimationData into the bezierMove and starts it.
 * RotateWeapon sets the angle from the path position each frame and ends the swing after two
 * reversals. Swipe progress lives in SettingsController flags, which this class reads and writes.
 */
using System.Collections.Generic;
using RagdollGame.FatalitySystem;
using RagdollGame.InputSystem;
using RagdollGame.SettingsSystem;
using RagdollGame.UISystem;
using UnityEngine;

namespace RagdollGame.WeaponSystem
{
	public class WeaponAnimationController : MonoBehaviour
	{
		/// <summary>
		/// Each value selects the WeaponAnimationData entry at its position, from VERTICAL at 0 to
		/// ANGULAR_RIGHT at 4 (see UpdateDirection).
		/// </summary>
		public enum DirectionMode
		{
			VERTICAL,
			HORIZONTAL_LEFT,
			HORIZONTAL_RIGHT,
			ANGULAR_LEFT,
			ANGULAR_RIGHT
		}
		
		[System.Serializable]
		public class WeaponAnimationData
		{
			/// <summary>
			/// The path the weapon follows; Kick recalculates it before each swing.
			/// </summary>
			public SWS.BezierPathManager Path;

			/// <summary>
			/// The swing angle moves between AngleStart and AngleEnd on the z axis for vertical
			/// swings and on the y axis for the others. InitRotation supplies the other axes and
			/// the starting pose.
			/// </summary>
			public float AngleStart;
			public float AngleEnd;

			public Vector3 InitRotation = Vector3.zero;
		}

		/// <summary>
		/// Must hold five entries in DirectionMode order. The constructor argument only sets
		/// capacity, so the entries come from serialized data.
		/// </summary>
		public List<WeaponAnimationData> WeaponAnimationDataList = new List<WeaponAnimationData>(5);

		public FatalityController FatalityControllerComponent;
		public GameGUIController GameGUIControllerComponent;

		public GameObject WeaponRootPathGameObject;
		public GameObject CharacterRagdollGameObject;

		private SettingsController _settingsControllerComponent;
		
		private GameObject _currentWeaponGameObject;
		private MeshRenderer _weaponMeshRenderer;
		private SWS.bezierMove _bezierMoveComponent;

		private DirectionMode _weaponDirection = DirectionMode.VERTICAL;
		
		private List<Rect> _progressBarButtonRects = new List<Rect>();
		private List<Rect> _uiButtonRects = new List<Rect>();

		/// <summary>
		/// Stays −1 until the first Kick. RotateWeapon only runs while _isKicking, which only Kick
		/// sets, so the index is valid by then.
		/// </summary>
		private int _currentWeaponAnimationData = -1;

		/// <summary>
		/// Signed AngleEnd − AngleStart: a start of 30 and an end of −60 give −90, so the swing
		/// turns the other way.
		/// </summary>
		private float _angleDelta = 0;

		/// <summary>
		/// positionOnPath from the previous frame. A drop below it marks the path turning around,
		/// and the value −1 triggers the pose reset in Update.
		/// </summary>
		private float _lastDelta;
		   
		private bool _forwardWeaponDirection = true;
		private bool _isKicking;
		/// <summary>
		/// Latches the first frame of a single touch, so holding a finger produces one swing.
		/// </summary>
		private bool _oneTouchDetected;

		/// <summary>
		/// Counts path reversals in the current swing; the second one ends it.
		/// </summary>
		private int _animationCounter;

		/// <summary>
		/// Time since the last automatic fatality swing; the flag below alternates right and left
		/// swings.
		/// </summary>
		private float _fatalityFastKicksTimer;
		private bool _isFatalityFirstFastKick;

		private Vector2 _lastMouseDownPosition = Vector2.zero;
		/// <summary>
		/// Milliseconds since the Unix epoch at the last press, used for swipe speed.
		/// </summary>
		private double _lastMouseDownTimestamp;
		private bool _isLeftSwiped;
		private bool _isRightSwiped;
		
		bool _isWeaponTransformReset = false;
		
		private void Start ()
		{
			_settingsControllerComponent = GameObject.Find ("SettingsController").GetComponent<SettingsController> ();
			_weaponMeshRenderer = gameObject.GetComponent<MeshRenderer> ();
			_currentWeaponGameObject = gameObject;

			_bezierMoveComponent = _currentWeaponGameObject.GetComponent<SWS.bezierMove> ();
			_lastDelta = _bezierMoveComponent.positionOnPath;

			// Read once here; TouchUpdate re-reads both lists on every tap.
			_progressBarButtonRects = FatalityControllerComponent.GetGUIRects ();
			_uiButtonRects = GameGUIControllerComponent.GetGUIRects ();
		}
		
		private void Update ()
		{
			// Swipe and automatic-swing handling run whenever a fatality is on, even when the
			// game-state check below fails.
			if (_settingsControllerComponent.FatalityStarted)
			{
				DetectSwipes();
				FatalityFastKicks ();
			}
			
			if (_settingsControllerComponent.IsStarted && !_settingsControllerComponent.IsFinished && !_settingsControllerComponent.IsPaused)
			{
				if (_isKicking)
					RotateWeapon ();
				
				// A click acts only on its press frame. On touch devices the _oneTouchDetected
				// latch gives one swing per touch, and lifting the finger or adding a second
				// re-arms it.
				if (!(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer))
				{
					// Get input by mouse click.
					if (Input.GetMouseButtonDown (0))
						TouchUpdate (Input.mousePosition);
				}
				else
				{
					// Get input by touch.
					if (IsOneTouch ())
					{
						if (!_oneTouchDetected)
						{
							TouchUpdate (new Vector3 (Input.GetTouch (0).position.x, Input.GetTouch (0).position.y, 0));
							_oneTouchDetected = true;
						}
					}
					else
					{
						_oneTouchDetected = false;
					}
				}
                            
				// Fix for weapon rotation missing.
				if (_forwardWeaponDirection && _lastDelta == -1)
				{
					// Resets the pose once when the direction is forward and the last recorded
					// path position is −1; the latch re-arms only after that condition stops
					// holding.
					if (!_isWeaponTransformReset)
					{
						_isWeaponTransformReset = true;
						ResetWeaponTransform();
					}
				}
				else
				{
					_isWeaponTransformReset = false;
				}
			}
			else
			{
				// Outside active play, the swing is cancelled, the path position is set to −1 and
				// the pose is reset on every such frame, with a log message each time.
				_isKicking = false;

				_currentWeaponGameObject.GetComponent<SWS.bezierMove> ().Stop ();
				_currentWeaponGameObject.GetComponent<SWS.bezierMove> ().positionOnPath = -1f;
				
				ResetWeaponTransform();
			}
		}

		/// <summary>
		/// Position and time are taken on the press frame. On the release frame, a horizontal move
		/// of more than 50 pixels at over 0.2 pixels per millisecond counts as a swipe: 120 pixels
		/// in 300 ms (0.4) passes, while 120 pixels in 800 ms (0.15) fails.
		/// </summary>
		private void DetectSwipes()
		{
			// detecting start of swipe via mouse down
			if (CustomInput.IsMouseDown())
			{
				if (CustomInput.IsMouseDownOnThisFrame())
				{
					_lastMouseDownPosition = CustomInput.GetMouseInvertedPosition();
					_lastMouseDownTimestamp = GetTimestamp();
				}
			}
			else {
				// detecting end of swipe via mouse up
				var currentMousePosition = CustomInput.GetMouseInvertedPosition();

				// diff is press minus release, so a positive x means the pointer moved toward
				// smaller x and counts as a left swipe.
				var diff = _lastMouseDownPosition - currentMousePosition;
				// Elapsed milliseconds truncated to an int. At 0 the division gives infinity, or
				// NaN with no movement, and NaN fails the speed test.
				var time = (int) (GetTimestamp() - _lastMouseDownTimestamp);
				var velocity = diff.magnitude/time;

				if (CustomInput.IsMouseUpOnThisFrame()
					&& Mathf.Abs(diff.x) > 50
					&& velocity > 0.2)
				{
					// The fatality needs right, left, right in that order. The first right swipe
					// sets FatalityFirstSwipe, a left swipe then sets the second flag, and a later
					// right swipe sets the third, which starts FatalityFastKicks.
					if (diff.x > 0)
					{
						if (_settingsControllerComponent.FatalityFirstSwipe && !_settingsControllerComponent.FatalitySecondSwipe)
						{
							SwipeLeft();
							_settingsControllerComponent.FatalitySecondSwipe = true;
						}
					}
					else
					{
						if (!_settingsControllerComponent.FatalityFirstSwipe)
						{
							SwipeRight();
							_settingsControllerComponent.FatalityFirstSwipe = true;
						}
						// Cannot fire on the same release as the first swipe, because
						// FatalitySecondSwipe is still false then.
						if (_settingsControllerComponent.FatalitySecondSwipe && !_settingsControllerComponent.FatalityThirdSwipe)
						{
							SwipeRight();
							_settingsControllerComponent.FatalityThirdSwipe = true;
						}
					}
				}
				else
				{
					// Cleared on every frame without a press that is not a qualifying release.
					_isLeftSwiped = false;
					_isRightSwiped = false;
				}
			}
		}

		private void SwipeLeft()
		{
			if (!_isLeftSwiped)
			{
				_isLeftSwiped = true;

				// A left swipe plays the HORIZONTAL_RIGHT swing.
				Kick(DirectionMode.HORIZONTAL_RIGHT);
				
				Debug.Log("INFO: Swipe Left");
			}
		}

		private void SwipeRight()
		{
			if (!_isRightSwiped)
			{
				_isRightSwiped = true;

				// A right swipe plays the HORIZONTAL_LEFT swing.
				Kick(DirectionMode.HORIZONTAL_LEFT);
				
				Debug.Log("INFO: Swipe Right");
			}
		}

		/// <summary>
		/// Wall-clock milliseconds since the Unix epoch in UTC, as a double.
		/// </summary>
		private double GetTimestamp()
		{
			return (System.DateTime.UtcNow -
					new System.DateTime(1970, 1, 1)).TotalMilliseconds;
		}
		
		/// <summary>
		/// Taps on any fatality or game GUI rectangle are ignored before anything moves.
		/// </summary>
		private void TouchUpdate (Vector3 position)
		{
			// Update GUI rects.
			_progressBarButtonRects = FatalityControllerComponent.GetGUIRects();
			_uiButtonRects = GameGUIControllerComponent.GetGUIRects();
			
			// Check if GUI button was pressed.
			foreach (var rect in _progressBarButtonRects)
			{
				// GUI rectangles measure y from the top, so screen y is flipped: on a 1080-high
				// screen a tap at y 100 is tested at 980.
				if (rect.Contains(new Vector2(position.x, Screen.height - position.y)))
					return;
			}
			foreach (var rect in _uiButtonRects)
			{
				if (rect.Contains(new Vector2(position.x, Screen.height - position.y)))
					return;
			}

			// Camera to world position conversion if screen take to weapon path position.
			var cameraToWorldPosition = Camera.main.ScreenToWorldPoint (new Vector3 (position.x, position.y, Camera.main.nearClipPlane));

			// Оne-to-one long correction for weapon path.
			WeaponRootPathGameObject.transform.position = new Vector3 (cameraToWorldPosition.x * 12, (cameraToWorldPosition.y - 2.5f) * 7, CharacterRagdollGameObject.transform.position.z);
            
			// The path root is placed at world x × 12 and (world y − 2.5) × 7, so world y 3 gives
			// 3.5. During a fatality a tap still moves the root but starts no swing.
			if (!_settingsControllerComponent.FatalityStarted)
			{
				// Kick in right direction.
				if (position.y >= Screen.height * _settingsControllerComponent.VerticalKickScreenLimit)
				{
					// Zones are fractions of screen height from the bottom. With limits of 0.6 and
					// 0.3 on a 1000-high screen, y ≥ 600 swings vertically, 300 to 599 angularly
					// and below 300 horizontally. The side is chosen by x, and the exact middle
					// counts as right.
					Kick (DirectionMode.VERTICAL);
				}
				else if (position.y < Screen.height * _settingsControllerComponent.VerticalKickScreenLimit &&
				         position.y >= Screen.height * _settingsControllerComponent.AngularKickScreenLimit)
				{
					// Angular swings re-place the root with a 2.35 offset, so world y 3 gives 4.55
					// instead of 3.5.
					if (position.x >= Screen.width * 0.5f)
					{
						// Корекция по высоте для углового замаха.
						WeaponRootPathGameObject.transform.position = new Vector3 (cameraToWorldPosition.x * 12, (cameraToWorldPosition.y - 2.35f) * 7, CharacterRagdollGameObject.transform.position.z);
						Kick (DirectionMode.ANGULAR_RIGHT);
					}
					else
					{
						// Корекция по высоте для углового замаха.
						WeaponRootPathGameObject.transform.position = new Vector3 (cameraToWorldPosition.x * 12, (cameraToWorldPosition.y - 2.35f) * 7, CharacterRagdollGameObject.transform.position.z);
						Kick (DirectionMode.ANGULAR_LEFT);
					}
				}
				else
				{
					if (position.x >= Screen.width * 0.5f)
					{
						Kick (DirectionMode.HORIZONTAL_RIGHT);
					}
					else
					{
						Kick (DirectionMode.HORIZONTAL_LEFT);
					}
				}
			}
		}

		/// <summary>
		/// After the third swipe, a swing starts each time the timer reaches 0.5 s, alternating
		/// right then left. Resetting to zero drops any overshoot.
		/// </summary>
		private void FatalityFastKicks ()
		{
			if (_settingsControllerComponent.FatalityThirdSwipe)
			{
				_fatalityFastKicksTimer += Time.deltaTime;
				if (_fatalityFastKicksTimer >= 0.5f)
				{
					if (!_isFatalityFirstFastKick)
					{
						Kick (DirectionMode.HORIZONTAL_RIGHT);
						_isFatalityFirstFastKick = true;
					}
					else
					{
						Kick (DirectionMode.HORIZONTAL_LEFT);
						_isFatalityFirstFastKick = false;
					}
					
					_fatalityFastKicksTimer = 0;
				}
			}
		}

		private bool IsOneTouch ()
		{
			if (Input.touchCount == 1)
				return true;
			else
				return false;
		}
		
		/// <summary>
		/// With t as the path position, forward swings use AngleStart + delta × t and backward ones
		/// AngleStart + delta × (1 − t). With a start of 0, an end of 90 and t of 0.25, that gives
		/// 22.5 forward and 67.5 backward.
		/// </summary>
		private void RotateWeapon ()
		{
			if (_forwardWeaponDirection)
			{
				switch (_weaponDirection)
				{
					case DirectionMode.VERTICAL:
						_currentWeaponGameObject.transform.rotation = Quaternion.Euler (new Vector3 (WeaponAnimationDataList [_currentWeaponAnimationData].InitRotation.x,
							WeaponAnimationDataList [_currentWeaponAnimationData].InitRotation.y,
							WeaponAnimationDataList [_currentWeaponAnimationData].AngleStart + _angleDelta * _bezierMoveComponent.positionOnPath));
						break;
					case DirectionMode.HORIZONTAL_LEFT:
						_currentWeaponGameObject.transform.rotation = Quaternion.Euler (new Vector3 (WeaponAnimationDataList [_currentWeaponAnimationData].InitRotation.x,
							WeaponAnimationDataList [_currentWeaponAnimationData].AngleStart + _angleDelta * _bezierMoveComponent.positionOnPath,
							WeaponAnimationDataList [_currentWeaponAnimationData].InitRotation.z));
						break;
					case DirectionMode.HORIZONTAL_RIGHT:
						_currentWeaponGameObject.transform.rotation = Quaternion.Euler (new Vector3 (WeaponAnimationDataList [_currentWeaponAnimationData].InitRotation.x,
							WeaponAnimationDataList [_currentWeaponAnimationData].AngleStart + _angleDelta * _bezierMoveComponent.positionOnPath,
							WeaponAnimationDataList [_currentWeaponAnimationData].InitRotation.z));
						break;
					case DirectionMode.ANGULAR_LEFT:
						_currentWeaponGameObject.transform.rotation = Quaternion.Euler (new Vector3 (WeaponAnimationDataList [_currentWeaponAnimationData].InitRotation.x,
							WeaponAnimationDataList [_currentWeaponAnimationData].AngleStart + _angleDelta * _bezierMoveComponent.positionOnPath,
							WeaponAnimationDataList [_currentWeaponAnimationData].InitRotation.z));
						break;
					case DirectionMode.ANGULAR_RIGHT:
						_currentWeaponGameObject.transform.rotation = Quaternion.Euler (new Vector3 (WeaponAnimationDataList [_currentWeaponAnimationData].InitRotation.x,
							WeaponAnimationDataList [_currentWeaponAnimationData].AngleStart + _angleDelta * _bezierMoveComponent.positionOnPath,
							WeaponAnimationDataList [_currentWeaponAnimationData].InitRotation.z));
						break;
				}
			}
			else
			{
				switch (_weaponDirection)
				{
					case DirectionMode.VERTICAL:
						_currentWeaponGameObject.transform.rotation = Quaternion.Euler (new Vector3 (WeaponAnimationDataList [_currentWeaponAnimationData].InitRotation.x,
							WeaponAnimationDataList [_currentWeaponAnimationData].InitRotation.y,
							WeaponAnimationDataList [_currentWeaponAnimationData].AngleStart + _angleDelta * (1 - _bezierMoveComponent.positionOnPath)));
						break;
					case DirectionMode.HORIZONTAL_LEFT:
						_currentWeaponGameObject.transform.rotation = Quaternion.Euler (new Vector3 (WeaponAnimationDataList [_currentWeaponAnimationData].InitRotation.x,
							WeaponAnimationDataList [_currentWeaponAnimationData].AngleStart + _angleDelta * (1 - _bezierMoveComponent.positionOnPath),
							WeaponAnimationDataList [_currentWeaponAnimationData].InitRotation.z));
						break;
					case DirectionMode.HORIZONTAL_RIGHT:
						_currentWeaponGameObject.transform.rotation = Quaternion.Euler (new Vector3 (WeaponAnimationDataList [_currentWeaponAnimationData].InitRotation.x,
							WeaponAnimationDataList [_currentWeaponAnimationData].AngleStart + _angleDelta * (1 - _bezierMoveComponent.positionOnPath),
							WeaponAnimationDataList [_currentWeaponAnimationData].InitRotation.z));
						break;
					case DirectionMode.ANGULAR_LEFT:
						_currentWeaponGameObject.transform.rotation = Quaternion.Euler (new Vector3 (WeaponAnimationDataList [_currentWeaponAnimationData].InitRotation.x,
							WeaponAnimationDataList [_currentWeaponAnimationData].AngleStart + _angleDelta * (1 - _bezierMoveComponent.positionOnPath),
							WeaponAnimationDataList [_currentWeaponAnimationData].InitRotation.z));
						break;
					case DirectionMode.ANGULAR_RIGHT:
						_currentWeaponGameObject.transform.rotation = Quaternion.Euler (new Vector3 (WeaponAnimationDataList [_currentWeaponAnimationData].InitRotation.x,
							WeaponAnimationDataList [_currentWeaponAnimationData].AngleStart + _angleDelta * (1 - _bezierMoveComponent.positionOnPath),
							WeaponAnimationDataList [_currentWeaponAnimationData].InitRotation.z));
						break;
				}
			}

			// Checking for kick direction change and stopping if weapon kick is done.
			if (_lastDelta > _bezierMoveComponent.positionOnPath)
			{
				// A drop in path position flips the swing direction; the second flip stops the
				// mover, hides the weapon and clears the counter.
				if (_forwardWeaponDirection)
				{
					_forwardWeaponDirection = false;
				}
				else
				{
					_forwardWeaponDirection = true;
				}

				// Each kick is a two times (forward and backward direction).
				_animationCounter++;

				if (_animationCounter == 2)
				{
					_isKicking = false;

					_currentWeaponGameObject.GetComponent<SWS.bezierMove> ().Stop ();
					
					_weaponMeshRenderer.enabled = false;

					_animationCounter = 0;
				}
			}

			// Stored after the check, so the next frame compares against this one.
			_lastDelta = _bezierMoveComponent.positionOnPath;
		}
        
		/// <summary>
		/// Maps the direction to its list index; Kick calls this before reading
		/// WeaponAnimationDataList.
		/// </summary>
		private void UpdateDirection ()
		{
			switch (_weaponDirection)
			{
				case DirectionMode.VERTICAL:
					_currentWeaponAnimationData = 0;
					break;
				case DirectionMode.HORIZONTAL_LEFT:
					_currentWeaponAnimationData = 1;
					break;
				case DirectionMode.HORIZONTAL_RIGHT:
					_currentWeaponAnimationData = 2;
					break;
				case DirectionMode.ANGULAR_LEFT:
					_currentWeaponAnimationData = 3;
					break;
				case DirectionMode.ANGULAR_RIGHT:
					_currentWeaponAnimationData = 4;
					break;
			}
		}
		
		/// <summary>
		/// Kicking while a swing is running replaces the path and restarts it going forward, with
		/// the direction flag, counter and last position of a new swing.
		/// </summary>
		private void Kick (DirectionMode directionMode)
		{
			_weaponDirection = directionMode;
			UpdateDirection ();

			// Recalculated on each swing, after TouchUpdate has moved the path root.
			WeaponAnimationDataList [_currentWeaponAnimationData].Path.CalculatePath ();
			_currentWeaponGameObject.GetComponent<SWS.bezierMove> ().pathContainer = WeaponAnimationDataList [_currentWeaponAnimationData].Path;
			_currentWeaponGameObject.transform.rotation = Quaternion.Euler (WeaponAnimationDataList [_currentWeaponAnimationData].InitRotation);
			_angleDelta = WeaponAnimationDataList [_currentWeaponAnimationData].AngleEnd - WeaponAnimationDataList [_currentWeaponAnimationData].AngleStart;
            
			_weaponMeshRenderer.enabled = true;
			_currentWeaponGameObject.GetComponent<SWS.bezierMove> ().StartMove ();
			_forwardWeaponDirection = true;
			_animationCounter = 0;
			// Read after StartMove, so the first reversal check compares with the position the
			// swing starts from.
			_lastDelta = _bezierMoveComponent.positionOnPath;
       
			_isKicking = true;
		}
		
		/// <summary>
		/// Puts the weapon back into a fixed idle pose and logs every call.
		/// </summary>
		private void ResetWeaponTransform()
		{
			Debug.Log("Reset weapon transform.");
			
			_currentWeaponGameObject.transform.position = new Vector3(0, 2, -6.5f);
			_currentWeaponGameObject.transform.rotation = Quaternion.Euler(0, 270, 270);
		}
	}
}
