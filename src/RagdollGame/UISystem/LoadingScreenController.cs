/*
 * Builds a loading-screen progress value from three sources: 10 added in Start, 10 more once the
 * internet connection test finishes, and each change in the download component's LoadingProgress.
 * Start creates one UIItem per step and pairs it with the step texture of the same index. It then
 * routes logging through the assigned interface, checks that the step count matches the texture
 * count, and starts the connection test. Update polls that test and the download progress. Other
 * code can read or replace the total through GetProgressValue and SetProgressValue.
 */
namespace RagdollGame.UISystem
{
    using DebugSystem;
    using NetSystem;
    using UnityEngine;

    public class LoadingScreenController : MonoBehaviour
    {
        [System.Serializable]
        public class UIItem
        {
            public Texture2D texture;
            public float width;
            public float height;
            public float widthOffset;
            public float heightOffset;
            public float positionX;
            public float positionY;
            public Rect rect;
            public float widthCoeff = 1;

            public void InitRect()
            {
                rect = new Rect(positionX, positionY, width, height);
            }
        }

        public LogControllerInterface LogControllerInterfaceComponent;

        public InternetController InternetControllerComponent;

        public DownloadAssets DownloadAssetsComponent;

        public Texture2D LoadingBackgroundTexture;

        public Texture2D DownloadingBackgroundTexture;

        public enum State
        {
            LOADING,
            DOWNLOADING
        }

        public State ControllerState;

        public int StepAmount = 10;

        public System.Collections.Generic.List<Texture2D> StepTextures = new System.Collections.Generic.List<Texture2D>();
        
        Transform _transform;

        public float _progressValue;

        /// <summary>
        /// Last LoadingProgress seen, so that each frame Update adds only the change since the
        /// previous frame rather than the whole value.
        /// </summary>
        float _lastPogressDownloading;
        
        UIItem _backgroundItem = new UIItem();

        string _levelName = "MainMenuScene";
        
        float __width;

        float __height;

        float __center;

        System.Collections.Generic.List<UIItem> __stepItems;

        bool _UIInited;

        /// <summary>
        /// Makes sure the 10-point connection bonus is added once, even though IsDone stays true on
        /// later frames.
        /// </summary>
        bool _connectionTested;

        float _debugTimer;
        
        void Start()
        {
            __stepItems = new System.Collections.Generic.List<UIItem>(StepAmount);
            for (int i = 0; i < StepAmount; i++)
            {
                UIItem item = new UIItem();
                __stepItems.Add(item);
                
                // A step with no texture in a shorter StepTextures list is left without one, so
                // CheckResources below can log the mismatch.
                __stepItems[i].texture = i < StepTextures.Count ? StepTextures[i] : null;
            }
            _transform = gameObject.transform;
            // Runs before CheckResources so that its error goes through this component's log
            // interface.
            AttachLogController();
            CheckResources();
            _progressValue += 10;
            InternetControllerComponent.TestConnection();
        }

        void Update()
        {
            // The connection test is polled each frame until it reaches a final result.
            if (!InternetControllerComponent.IsDone)
            {
                InternetControllerComponent.TestConnection();
            }
            if (!_connectionTested && InternetControllerComponent.IsDone)
            {
                _progressValue += 10;
                _connectionTested = true;
            }
            if(_lastPogressDownloading != DownloadAssetsComponent.LoadingProgress)
            {
                // For example, if LoadingProgress goes from 0 to 0.4 and then to 0.9, Update adds
                // 0.4 and then 0.5, giving 20.9 after both bonuses. A fall in LoadingProgress
                // gives a negative diff and lowers the total.
                float diff = DownloadAssetsComponent.LoadingProgress - _lastPogressDownloading;
                _lastPogressDownloading = DownloadAssetsComponent.LoadingProgress;
                _progressValue += diff;
            }
        }

        public float GetProgressValue()
        {
            return _progressValue;
        }

        public void SetProgressValue(float value)
        {
            // Replaces the accumulated total. Later download deltas, and the connection bonus if
            // it has not yet been added, still add on top of the new value.
            _progressValue = value;
        }

        void AttachLogController()
        {
            LogController.LogControllerInterfaceComponent = LogControllerInterfaceComponent;
        }

        void CheckResources()
        {
            if (StepTextures.Count != StepAmount)
            {
                // Start still continues after this error. Steps beyond the end of StepTextures
                // keep a null texture, and any extra textures are ignored.
                LogController.LogError("Incorrect StepAmount value or StepTextures count. Values must be equal.", _transform);
            }
        }

        void DrawSteps(int count)
        {
            // The count is one-based, so DrawSteps(3) draws the item at index 2 at its rect.
            GUI.Label(__stepItems[count - 1].rect, __stepItems[count - 1].texture);
        }

        void LoadMenu()
        {
            LogController.LogInfo("Done", _transform);
        }

    }
}
