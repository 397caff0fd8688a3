/*
 * Wraps the Flurry Android plugin for analytics. One instance survives scene loads: it starts a
 * session in Start, ends it on pause or quit, and starts it again on resume. The static LogEvent
 * and LogError methods forward events from anywhere, and the LogEvent overloads fold any id and
 * value into the event text. Awake keeps a single instance by renaming the first one with a marker
 * suffix; a later copy finds that name and destroys itself.
 */
using UnityEngine;

namespace RagdollGame.SDKIntegrationSystem
{
    public class FlurryManager : MonoBehaviour 
    {
        public enum EventList
        {
            Room_ID_Started,
            Room_ID_Finished,
            Room_ID_FinalFatality,
            Menu_Settings_Button,
            Menu_Settings_Music_Off_Button,
            Menu_Settings_Music_On_Button,
            Menu_Settings_Sounds_Off_Button,
            Menu_Settings_Sounds_On_Button,
            Menu_Settings_Back_Button,
            Menu_Start_Game_Button,
            Menu_TopBar_Back_Button,
            Menu_BottomBar_Victim_Button,
            Menu_BottomBar_Room_Button,
            Menu_BottomBar_Weapon_Button,
            Menu_Victim_ID_Selected,
            Menu_Room_ID_Selected,
            Menu_Weapon_ID_Selected,
            Menu_RecordingVideo_Off_Button,
            Menu_RecordingVideo_On_Button,
            Menu_SlowMotion_On_Button,
            Menu_SlowMotion_Off_Button,
            Menu_RapidHits_On_Button,
            Menu_RapidHits_Off_Button,
            Menu_Fatality_On_Button,
            Menu_Fatality_Off_Button,
            Menu_Play_Button,
            Room_ID_InGame_Pause_Button,
            Room_ID_InGame_Resume_Button,
            Room_ID_InGame_Restart_Button,
            Room_ID_InGame_Home_Button,
            Room_ID_Music_Off_Button,
            Room_ID_Music_On_Button,
            Room_ID_Sounds_Off_Button,
            Room_ID_Sounds_On_Button,
            Room_ID_Bonus_SlowMotion_Enabled,
            Room_ID_Bonus_RapidHits_Enabled,
            Room_ID_Bonus_Fatality_Enabled,
            Room_ID_Restart_Button,
            Room_ID_Home_Button,
            Item_ITEM_Purchased,
            Item_ITEM_NotPurchased,
            Item_ITEM_Restored,
            Menu_Victim_ID_Buying,
            Menu_Room_ID_Buying,
            Menu_Weapon_ID_Buying,
            Menu_Leaderboards_Button,
            Menu_InviteFriends_Button,
            Room_ID_Leaderboards_Button,
            Room_ID_FacebookShare,
            Room_ID_YouTubeShare,
            Room_ID_ScoreSubmitted,
            Room_ID_WatchVideos_Button,
        }

        public RagdollGame.DebugSystem.LogControllerInterface LogControllerInterfaceComponent;

        /// <summary>
        /// Passed to onStartSession every time a session starts, including after each resume.
        /// </summary>
        public string APIKey = "YOUR_FLURRY_API_KEY";

        /// <summary>
        /// Guards the plugin calls so each session is started or ended once per transition; for
        /// example, a resume without an earlier pause starts no second session.
        /// </summary>
        private bool _isSessonStarted = false;
        private string _nameMarker = " [Inited]";

        private void Awake()
        {
            // DontDestroyOnLoad runs before the duplicate check, so a copy is marked persistent
            // too but is destroyed just after.
            DontDestroyOnLoad(gameObject);
            
            // The first instance has no suffix yet when it runs this check. If it is called
            // Analytics, it becomes Analytics [Inited], and later copies named Analytics find that
            // name.
            if (GameObject.Find(gameObject.name + _nameMarker))
            {
                Destroy(gameObject);
            }
            else
            {
                gameObject.name += _nameMarker;
            }
        }

    	private void Start()
        {
            AttachLogController();
            StartFlurrySession();
        }

        void OnApplicationQuit()
        {
            // Quitting ends the session through the same guard as a pause.
            StopFlurrySession();
        }

        void OnApplicationPause(bool isPaused)
        {
            if (isPaused)
            {
                StopFlurrySession();
            }
            else
            {
                StartFlurrySession();
            }
        }

        public static void LogEvent(string message)
        {
            RagdollGame.DebugSystem.LogController.LogInfo("FLURRY: " + message);
            
            // The text goes to LogController first, then unchanged to Flurry.
            FlurryAndroid.logEvent(message);
        }

        public static void LogEvent(string message, string id)
        {
            RagdollGame.DebugSystem.LogController.LogInfo("FLURRY: " + message + "\nID = " + id);
            
            // The id is appended to the event name itself, so each id produces its own event
            // string, such as Menu_Play_Button followed by a line ID = 3.
            FlurryAndroid.logEvent(message + "\nID = " + id);
        }

        public static void LogEvent(string message, string id, string value)
        {
            RagdollGame.DebugSystem.LogController.LogInfo("FLURRY: " + message + "\nID = " + id + "\nVALUE = " + value);
            
            FlurryAndroid.logEvent(message + "\nID = " + id + "\nVALUE = " + value);
        }

        public static void LogError(string errorID, string message, string errorClass)
        {
            // Unlike LogEvent, errors go only to Flurry and are not written to LogController.
            FlurryAndroid.onError(errorID, message, errorClass);
        }

        private void AttachLogController()
        {
            RagdollGame.DebugSystem.LogController.LogControllerInterfaceComponent = LogControllerInterfaceComponent;
        }

        private void StartFlurrySession()
        {
            if(!_isSessonStarted)
            {
                FlurryAndroid.onStartSession(APIKey, true, true);
            }
            _isSessonStarted = true;
        }

        private void StopFlurrySession()
        {
            if(_isSessonStarted)
            {
                FlurryAndroid.onEndSession();
            }
            _isSessonStarted = false;
        }
    }
}
