/*
 * Drives a blowtorch weapon that aims at the pointer, sprays particles while the mouse button or a
 * single touch is held, and deals timed damage to whatever a forward raycast hits. Each Update
 * runs a fixed chain. It reads the shared SettingsController to hide or deactivate the weapon,
 * toggles particle emission and rescales particle speed for rapid hits. It then recomputes the
 * per-pixel angle step for the current resolution, turns the input position into yaw and pitch,
 * rotates the model and raycasts. While the ray keeps hitting, damage goes to the ScoreController
 * once the timer exceeds _timeLimit / DamageFrequency seconds.
 */
using RagdollGame;
using RagdollGame.DebugSystem;
using RagdollGame.ScoreSystem;
using RagdollGame.SettingsSystem;
using UnityEngine;

namespace RagdollGame.Weapon
{
    public class BlowTorchController : MonoBehaviour
    {
        // Important variables.
        public LogControllerInterface LogControllerInterfaceComponent;
        public ScoreController ScoreControllerComponent;

        // Scene objects.
        public GameObject BlowTorchGameObject;
        public GameObject FireThrowerGameObject;

        // Particles.
        public ParticleSystem FireThrowerParticleSystem;
        public ParticleSystem CenterFireParticleSystem;
        public ParticleSystem GasParticleSystem;
        public ParticleSystem SparksParticleSystem;

        // Cached components.
        private SettingsController _settingsControllerComponent;
        private Transform _transform;
        private MeshRenderer _meshRenderer;

        // Weapon settings.
        public int WeaponID = 4;
        /// <summary>
        /// Half-widths of the aim cone in degrees: with the default X range, sweeping the pointer
        /// across the full screen width turns the yaw from −60 to +60.
        /// </summary>
        [Range(0, 90)]
        public float WeaponAngleRangeXAxis = 60f;
        [Range(0, 90)]
        public float WeaponAngleRangeYAxis = 45f;

        // Common damage settings.
        [Range(0, 250)]
        public float OneTimeDamageMin = 80f;
        /// <summary>
        /// Each hit's damage is drawn uniformly between Min and Max (80 to 120 by default) and then
        /// scaled by DamageMultipler. Critical is passed to the ScoreController alongside it.
        /// </summary>
        [Range(0, 250)]
        public float OneTimeDamageMax = 120f;
        [Range(0, 250)]
        public float OneTimeDamageCritical = 110f;
        /// <summary>
        /// Hits per second while the ray stays on a target: 1 waits more than a second between
        /// hits, 2 more than half a second, and 0 makes the threshold infinite, so no damage is
        /// dealt.
        /// </summary>
        [Range(0, 2)]
        public float DamageFrequency = 1f;
        [Range(0, 25)]
        public float DamageMultipler = 1f;
        /// <summary>
        /// Fraction of the hit point's own x and y used as random jitter for the damage label, so a
        /// point at x = 2 moves by up to ±0.3.
        /// </summary>
        [Range(0, 0.5f)]
        public float FloatingLabelPositionCorrection = 0.15f;

        // Particles speed.
        public float FireThrowerParticleSpeed = 4.9f;
        public float CenterFireParticleSpeed = 4.9f;
        public float GasParticleSpeed = 3f;
        public float SparksParticleSpeed = 4f;
        /// <summary>
        /// Multiplies all four particle start speeds while rapid hits are on, so 4.9 becomes 9.8.
        /// </summary>
        public float RapidHitsFireSpeedMultipler = 2f;

        // Touch coordinates.
        private Vector3 _inputPosition = Vector3.zero;
        private Vector2 _centerScreen = Vector2.zero;
        /// <summary>
        /// Degrees per pixel, rebuilt every frame by InitWeaponRange.
        /// </summary>
        private Vector2 _screenStep = Vector2.zero;

        // Weapon control variables.
        private Ray _ray;
        private RaycastHit _raycastHit;
        /// <summary>
        /// Hit test range in world units; a target farther away than this takes no damage.
        /// </summary>
        private float _rayDistance = 100f;
        private float _rayDuration = 0.75f;
        private Vector3 _rayDirection = Vector3.zero;
        private Vector2 _currentWeaponAngle = Vector2.zero;
        private bool _weaponEnabled;
        private bool _weaponCollision;

        // Damage variables.
        private float _damage;

        // Time variables.
        private float _timer;
        /// <summary>
        /// The timer above grows every frame, hit or not, and only Damage resets it, so the first
        /// contact after a long gap damages at once.
        /// </summary>
        private float _timeLimit = 1f;

        // Flags.
        private bool _isSettingsInited;
        private bool _isHidden;

        private void Start()
        {
            AttachLogController();
            InitSettings();
            CheckResources();

            // Get and store renderer component.
            _meshRenderer = ObjectChecker.CheckExistComponent<MeshRenderer>(BlowTorchGameObject.transform);
        }

        private void Update()
        {
            // Update weapon acitve status.
            _timer += Time.deltaTime;

            // AnimateWeapon runs before this frame's input is read, so emission follows the
            // _weaponEnabled value left by the previous frame.
            ActivateWeapon();
            AnimateWeapon();

            // While hidden, the renderer is off and aiming, raycasting and damage are skipped for
            // the frame.
            if (HidenUpdate())
                return;

            RapidHitsUpdate();
            // Recomputed every frame because the screen size can change; InputUpdate depends on
            // these values.
            InitWeaponRange();
            InputUpdate();
            RotateWeapon();
            DetectObject();

            // DetectObject sets this only when the ray hits a non-Room collider while the weapon
            // is firing.
            if (_weaponCollision)
            {
                if (_timer > _timeLimit / DamageFrequency)
                    Damage();
            }
        }

        // Checkers.
        private void AttachLogController()
        {
            // This is a static field, so whichever controller starts last decides the log
            // interface; SimpleWeaponController assigns it too.
            _transform = gameObject.transform;
            LogController.LogControllerInterfaceComponent = LogControllerInterfaceComponent;
        }

        private void CheckResources()
        {
        }

        private void InitSettings()
        {
            // Throws if no GameObject named SettingsController exists, since Find then returns
            // null.
            _settingsControllerComponent = GameObject.Find("SettingsController").GetComponent<SettingsController>();
            _isSettingsInited = true;
        }

        private void ActivateWeapon()
        {
            // Skipped until InitSettings has run; after that the hidden flag is recomputed every
            // frame from the four state flags.
            if (_isSettingsInited)
            {
                // Any WeaponID other than the selected one deactivates the whole GameObject, which
                // stops its Update calls, so this check cannot turn it back on.
                if (_settingsControllerComponent.ActiveWeapon != WeaponID)
                    gameObject.SetActive(false);

                // Hide weapon if game was not started, paused or finished.
                if (!_settingsControllerComponent.IsStarted ||
                    _settingsControllerComponent.IsPaused ||
                    _settingsControllerComponent.IsFinished ||
                    _settingsControllerComponent.FatalityStarted)
                {
                    _isHidden = true;
                }
                else
                {
                    _isHidden = false;
                }
            }
        }

        private bool HidenUpdate()
        {
            // Hide weapon if weapon hidden flag is true.
            if (_isHidden)
            {
                // Returning true makes Update skip aiming and damage. _weaponEnabled is cleared in
                // both branches, and InputUpdate sets it again when the weapon is visible.
                _meshRenderer.enabled = false;
                _weaponEnabled = false;

                return true;
            }
            else
            {
                _meshRenderer.enabled = true;
                _weaponEnabled = false;
                return false;
            }
        }

        private void InitWeaponRange()
        {
            // Init weapon range, because resolution is dynamic.
            _centerScreen.x = Screen.width / 2f;
            _centerScreen.y = Screen.height / 2f;
            
            // A 60° range on a 1920-pixel-wide screen gives 120 / 1920 = 0.0625 degrees per pixel.
            _screenStep.x = (WeaponAngleRangeXAxis * 2f / Screen.width);
            _screenStep.y = (WeaponAngleRangeYAxis * 2f / Screen.height);
        }

        /// <summary>
        /// Both unequal branches of each axis reduce to one linear map. Yaw = x·step − rangeX, so
        /// on a 1920-wide screen with 60°, x 0 gives −60, x 960 gives 0 and x 1920 gives +60. Pitch
        /// = rangeY/2 − y·step, so on a 1080-high screen with 45°, y 270 gives 0 and y 810 gives
        /// −45.
        /// </summary>
        private void InputUpdate()
        {
            // Get input position.
            if (Application.platform == RuntimePlatform.Android ||
                Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // Get first touch screen position.
                if (Input.touchCount > 0)
                {
                    // Only the first touch is read; with no finger down, the previous position is
                    // kept, so aiming stays where the finger lifted.
                    _inputPosition.x = Input.GetTouch(0).position.x;
                    _inputPosition.y = Input.GetTouch(0).position.y;
                }
                // Firing needs exactly one touch; two or more fingers turn the weapon off.
                _inputPosition.z = 0f;

                // Activate weapon on touch.
                if (Input.touchCount == 1)
                    _weaponEnabled = true;
                else
                    _weaponEnabled = false;
            }
            else
            {
                // On other platforms the mouse position aims every frame, and holding the left
                // button fires.
                _inputPosition.x = Input.mousePosition.x;
                _inputPosition.y = Input.mousePosition.y;
                _inputPosition.z = Input.mousePosition.z;

                if (Input.GetMouseButton(0))
                    _weaponEnabled = true;
                else
                    _weaponEnabled = false;
            }

            // X Axis rotation angle.
            if (_inputPosition.x == _centerScreen.x)
                _currentWeaponAngle.x = 0f;
            else if (_inputPosition.x < _centerScreen.x)
                _currentWeaponAngle.x = -(WeaponAngleRangeXAxis + _inputPosition.x * (-_screenStep.x));
            else if (_inputPosition.x > _centerScreen.x)
                _currentWeaponAngle.x = -(WeaponAngleRangeXAxis - _inputPosition.x * _screenStep.x);

            // Y Axis rotation angle.
            if (_inputPosition.y == _centerScreen.y)
                _currentWeaponAngle.y = 0f;
            else if (_inputPosition.y < _centerScreen.y)
                _currentWeaponAngle.y = WeaponAngleRangeYAxis - _inputPosition.y * _screenStep.y - WeaponAngleRangeYAxis / 2;
            else if (_inputPosition.y > _centerScreen.y)
                _currentWeaponAngle.y = WeaponAngleRangeYAxis + _inputPosition.y * (-_screenStep.y) - WeaponAngleRangeYAxis / 2;
        }

        private void AnimateWeapon()
        {
            // Enable particles on touch.
            if (_weaponEnabled)
            {
                FireThrowerParticleSystem.enableEmission = true;
                CenterFireParticleSystem.enableEmission = true;
                GasParticleSystem.enableEmission = true;
                SparksParticleSystem.enableEmission = true;
            }
            else
            {
                FireThrowerParticleSystem.enableEmission = false;
                CenterFireParticleSystem.enableEmission = false;
                GasParticleSystem.enableEmission = false;
                SparksParticleSystem.enableEmission = false;
            }
        }

        /// <summary>
        /// Pitch comes from the y angle and yaw from the x angle, roll stays zero, and the rotation
        /// is set in world space.
        /// </summary>
        private void RotateWeapon()
        {
            // Rotate weapon on touch.
            BlowTorchGameObject.transform.rotation = Quaternion.Euler(_currentWeaponAngle.y, _currentWeaponAngle.x, 0);
        }

        private void DetectObject()
        {
            // The camera ray only feeds the debug line below; the hit test starts at the blowtorch
            // position and uses this object's forward axis.
            _ray = Camera.main.ScreenPointToRay(_inputPosition);
            _rayDirection = transform.TransformDirection(Vector3.forward);

            // Detect objects by raycast.
            if (Physics.Raycast(BlowTorchGameObject.transform.position, _rayDirection, out _raycastHit, _rayDistance) &&
                _raycastHit.collider.tag != "Room"
                && _weaponEnabled)
            {
                // Raycast reports the nearest collider within range, so a Room surface in front of
                // a target blocks the hit.
                _weaponCollision = true;

                // Show debug line.
                Debug.DrawLine(_ray.origin, _raycastHit.point, Color.magenta, _rayDuration);
            }
            else
            {
                // A miss, a Room hit or a released trigger stops damage for this frame.
                _weaponCollision = false;
            }
        }

        /// <summary>
        /// Changes the stored hit point itself, so the jittered point is what Damage sends to the
        /// ScoreController.
        /// </summary>
        private void DamageLabelCorrection()
        {
            // Damage label position correction.
            _raycastHit.point = new Vector3(_raycastHit.point.x +
                                            UnityEngine.Random.Range(-_raycastHit.point.x * FloatingLabelPositionCorrection, _raycastHit.point.x * FloatingLabelPositionCorrection),
                                            _raycastHit.point.y +
                                            UnityEngine.Random.Range(-_raycastHit.point.y * FloatingLabelPositionCorrection, _raycastHit.point.y * FloatingLabelPositionCorrection),
                                            _raycastHit.point.z);
        }

        private void Damage()
        {
            // Jitter must run before scoring because the ScoreController receives
            // _raycastHit.point.
            DamageLabelCorrection();

            // One time damage.
            _damage = UnityEngine.Random.Range(OneTimeDamageMin, OneTimeDamageMax) * DamageMultipler;

            ScoreControllerComponent.BlowTorchDamage(_damage,
                                                     OneTimeDamageCritical,
                                                     _raycastHit.point);

            // Resetting here starts the next damage interval.
            _timer = 0f;
        }

        private void RapidHitsUpdate()
        {
            // The base speeds are restored every frame rapid hits are off, so the multiplier never
            // compounds.
            if (_isSettingsInited)
            {
                if (_settingsControllerComponent.RapidHitsStarted)
                {
                    FireThrowerParticleSystem.startSpeed = FireThrowerParticleSpeed * RapidHitsFireSpeedMultipler;
                    CenterFireParticleSystem.startSpeed = CenterFireParticleSpeed * RapidHitsFireSpeedMultipler;
                    GasParticleSystem.startSpeed = GasParticleSpeed * RapidHitsFireSpeedMultipler;
                    SparksParticleSystem.startSpeed = SparksParticleSpeed * RapidHitsFireSpeedMultipler;
                }
                else
                {
                    FireThrowerParticleSystem.startSpeed = FireThrowerParticleSpeed;
                    CenterFireParticleSystem.startSpeed = CenterFireParticleSpeed;
                    GasParticleSystem.startSpeed = GasParticleSpeed;
                    SparksParticleSystem.startSpeed = SparksParticleSpeed;
                }
            }
        }
    }
}
