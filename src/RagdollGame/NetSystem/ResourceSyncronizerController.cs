/*
 * Start hands the inspector-assigned log interface to the static LogController and then yields on
 * Synchronize, which yields a single time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace RagdollGame.NetSystem
{   
    public class ResourceSyncronizerController : MonoBehaviour 
    {
        public RagdollGame.DebugSystem.LogControllerInterface LogControllerInterfaceController;

        private IEnumerator Start() 
        {
            RagdollGame.DebugSystem.LogController.LogControllerInterfaceComponent = LogControllerInterfaceController;

            yield return Synchronize();
        }

        private IEnumerator Synchronize()
        {
            yield return null;
        }

    }
}
