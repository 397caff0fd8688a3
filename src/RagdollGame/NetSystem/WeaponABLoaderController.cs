/*
 * Start points the static LogController at this component's log interface and writes one debug
 * message.
 */
using UnityEngine;

namespace RagdollGame.NetSystem
{   
    public class WeaponABLoaderController: MonoBehaviour 
    {
        public RagdollGame.DebugSystem.LogControllerInterface LogControllerInterfaceComponent;

        private void Start()
        {
            RagdollGame.DebugSystem.LogController.LogControllerInterfaceComponent = LogControllerInterfaceComponent;
            
            RagdollGame.DebugSystem.LogController.LogDebug("bar");
        }

        public void LoadWeapon()
        {
        }
    }
}
