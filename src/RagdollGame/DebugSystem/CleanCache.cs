/*
 * Clears Unity's cache of downloaded asset bundles once, when this object starts.
 */
using UnityEngine;
using RagdollGame.SettingsSystem;

namespace RagdollGame.DebugSystem
{
    public class CleanCache : MonoBehaviour
    {
        private void Start()
        {
            Caching.CleanCache();
        }
    }
}
