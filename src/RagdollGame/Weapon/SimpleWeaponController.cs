/*
 * Sets the speed of a bezierMove component on the same object every frame from the shared
 * SettingsController, and deactivates the object once another weapon is selected. Start caches the
 * object, finds the settings by name and fetches bezierMove; Update relies on all of them.
 */
using RagdollGame;
using RagdollGame.DebugSystem;
using RagdollGame.SettingsSystem;
using UnityEngine;

namespace RagdollGame.Weapon
{
    public class SimpleWeaponController : MonoBehaviour
    {
        // Important variables.
        public LogControllerInterface LogControllerIntrefaceComponent;

        // Cached components.
        private SettingsController _settingsControllerComponent;
        private GameObject _weaponGameObject;
        private Transform _transform;
        private SWS.bezierMove _weaponBezierMove;

        // Weapon settings.
        public int WeaponID = -1;
        /// <summary>
        /// Each active effect halves the speed: 0.15 normally, 0.075 with slow motion or rapid
        /// hits, and 0.0375 with both.
        /// </summary>
        public float NormalWeaponSpeed = 0.15f;
        public float SlowMotionOrRapidHitsWeaponSpeed = 0.075f;
        public float SlowMotionAndRapidHitsWeaponSpeed = 0.0375f;

        // Vector3.
        private Vector3 _weaponInitPosition = Vector3.zero;

        // Flags.
        private bool _isSettingsInited;
        public bool DisabledRenderer;

        private void Start()
        {
            // Cached components.
            _transform = gameObject.transform;
            _weaponGameObject = gameObject;

            AttachLogController();
            InitSettings();
            CheckResources();
        }

        private void Update()
        {
            // Speed is set even on the frame the object gets deactivated; SetWeaponSpeed depends
            // on Start having found the settings and bezierMove.
            SetWeaponSpeed();
            ActivateWeapon();
        }

        // Checkers.
        private void AttachLogController()
        {
            // Overwrites the static log interface shared with other controllers.
            LogController.LogControllerInterfaceComponent = LogControllerIntrefaceComponent;
        }

        private void InitSettings()
        {
            _settingsControllerComponent = GameObject.Find("SettingsController").GetComponent<SettingsController>();
            _isSettingsInited = true;
        }

        private void CheckResources()
        {
            _weaponBezierMove = _weaponGameObject.GetComponent<SWS.bezierMove>();
        }

        private void SetWeaponSpeed()
        {
            // The both-flags case must be tested first, because the either-flag test would also
            // match it.
            if (_settingsControllerComponent.SlowMotionStarted && _settingsControllerComponent.RapidHitsStarted)
                _weaponBezierMove.speed = SlowMotionAndRapidHitsWeaponSpeed;
            else if (_settingsControllerComponent.SlowMotionStarted || _settingsControllerComponent.RapidHitsStarted)
                _weaponBezierMove.speed = SlowMotionOrRapidHitsWeaponSpeed;
            else
                _weaponBezierMove.speed = NormalWeaponSpeed;
        }

        private void ActivateWeapon()
        {
            if (_isSettingsInited)
            {
                // Once the object is inactive its Update stops running, so this check cannot bring
                // the weapon back.
                if (_settingsControllerComponent.ActiveWeapon != WeaponID)
                    gameObject.SetActive(false);
            }
        }
    }
}
