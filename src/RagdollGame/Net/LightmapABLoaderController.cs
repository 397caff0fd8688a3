/*
 * Builds the scene's dual lightmaps from textures carried on two child meshes. The main texture of
 * each material on the far child becomes a far lightmap, and the same-index material on the near
 * child supplies its near counterpart. Start hands the inspector-assigned log interface to the
 * static LogController and then runs LoadLightmaps as a coroutine. That coroutine returns without
 * touching LightmapSettings when either renderer is missing or the two material counts differ.
 */
using UnityEngine;
using System.Collections;

namespace RagdollGame.Net
{   
    public class LightmapABLoaderController: MonoBehaviour 
    {
        public RagdollGame.DebugSystem.LogControllerInterface LogControllerInterfaceComponent;
        
        private void Start()
        {
            RagdollGame.DebugSystem.LogController.LogControllerInterfaceComponent = LogControllerInterfaceComponent;

            StartCoroutine(LoadLightmaps());
        }

        public IEnumerator LoadLightmaps()
        {
            GameObject lightmapFarGameObject = RagdollGame.DebugSystem.ObjectChecker.CheckExistGameObject("[Lightmap][Far][dynamic]", transform);
            GameObject lightmapNearGameObject = RagdollGame.DebugSystem.ObjectChecker.CheckExistGameObject("[Lightmap][Near][dynamic]", transform);
            
            int lightmapFarMaterialsLength = 0;
            int lightmapNearMaterialsLength = 0;
            int lightmapDataLength = 0;
            
            MeshRenderer lightmapFarMeshRenderer = RagdollGame.DebugSystem.ObjectChecker.CheckExistComponent<MeshRenderer>(lightmapFarGameObject.transform);
            MeshRenderer lightmapNearMeshRenderer = RagdollGame.DebugSystem.ObjectChecker.CheckExistComponent<MeshRenderer>(lightmapNearGameObject.transform);
            
            if (lightmapFarMeshRenderer == null)
            {
                yield break;
            }
            
            Material[] farMaterials = lightmapFarGameObject.GetComponent<MeshRenderer>().materials;
            lightmapFarMaterialsLength = farMaterials.Length;
            
            if (lightmapNearMeshRenderer == null)
            {
                yield break;
            }
            
            Material[] nearMaterials = lightmapNearGameObject.GetComponent<MeshRenderer>().materials;
            lightmapNearMaterialsLength = nearMaterials.Length;
            
            // Far and near textures are paired by position, so both renderers need the same
            // material count; with 3 far and 2 near materials, nothing is applied.
            if (lightmapFarMaterialsLength != lightmapNearMaterialsLength)
            {
                RagdollGame.DebugSystem.LogController.LogError("Not equal Far & Near textures amount.", gameObject);
                yield break;
            }
            lightmapDataLength = lightmapFarMaterialsLength;
            
            // Material order sets the lightmap index: far material 0 and near material 0 together
            // fill entry 0 of LightmapSettings.lightmaps.
            LightmapData[] lightmapData = new LightmapData[lightmapDataLength];
            int id = 0;
            foreach(Material map in farMaterials) {
                lightmapData[id] = new LightmapData();
                // The explicit cast throws if a main texture is not a Texture2D; a null main
                // texture leaves that slot's far lightmap null.
                lightmapData[id].lightmapFar = (Texture2D) map.mainTexture;
                id ++;
            }
            
            id = 0;
            foreach(Material map in nearMaterials) {
                lightmapData[id].lightmapNear = (Texture2D) map.mainTexture;
                id ++;
            }

            // Mode and array are assigned only here at the end, so any early exit above leaves the
            // scene's current lightmaps as they were.
            LightmapSettings.lightmapsMode = LightmapsMode.Dual;
            LightmapSettings.lightmaps = lightmapData;
        }
    }
}
