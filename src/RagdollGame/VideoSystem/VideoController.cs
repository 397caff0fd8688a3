/*
 * Wraps the Kamcord recording library for the game. Public methods start, pause, resume and stop
 * gameplay recording and open the watch and share views. Each one logs first and calls Kamcord
 * only on iPhone or Android players, so on any other platform it only logs. Handlers for the
 * library's static events are attached in Awake and removed in OnDestroy. The settings component
 * found in Start supplies IsRecordingVideo, which ShareVideo checks before opening the share view.
 */
namespace RagdollGame.VideoSystem
{
    using System.Collections.Generic;
    using RagdollGame.SettingsSystem;
    using UnityEngine;

    public class VideoController : MonoBehaviour
    {
        /// <summary>
        /// Null until Start runs; only ShareVideo reads it.
        /// </summary>
        private SettingsController _settingsControllerComponent;
		
		//------------
		
        private void Awake()
        {
            // Subscribing in Awake attaches the handlers before any Start method in the same scene
            // load can begin a recording.
            this.RegisterCallbacks();
        }
        
        //------------
		//------------
		
        private void Start()
        {
			this._settingsControllerComponent = GameObject.Find("SettingsController").GetComponent<SettingsController>();
        }

        //------------

        private void Update()
        {
			if (!Kamcord.IsEnabled())
            {
                string disabledReason = Kamcord.GetDisabledReason();
            }
        }

        //---------------

        private void OnDestroy()
        {
            // The events are static, so without this removal they would keep a reference to the
            // destroyed component and keep calling its handlers.
            this.UnregisterCallbacks();
        }

        //---------------
        
        public void PlayVideo()
        {
			Debug.Log("INFO: Play video");

			// Editor and desktop players skip the call; the methods below use the same platform
			// test.
			if (Application.platform == RuntimePlatform.IPhonePlayer
				|| Application.platform == RuntimePlatform.Android)
            {
                // Unlike ShareVideo, this opens its view without checking IsRecordingVideo.
                Kamcord.ShowWatchView();
            }
        }

        //---------------
        
        public void StartRecordingVideo()
        {
			Debug.Log("INFO: Start recording video");

			if (Application.platform == RuntimePlatform.IPhonePlayer
				|| Application.platform == RuntimePlatform.Android)
			{
				Kamcord.StartRecording();
			}
		}

		//---------------

        public void PauseRecordingVideo()
        {
			Debug.Log("INFO: Pause recording video");

			if (Application.platform == RuntimePlatform.IPhonePlayer
				|| Application.platform == RuntimePlatform.Android)
			{
				Kamcord.Pause();
			}
		}

		//---------------

        public void ResumeRecordingVideo()
        {
			Debug.Log("INFO: Resume recording video.");

			if (Application.platform == RuntimePlatform.IPhonePlayer
				|| Application.platform == RuntimePlatform.Android)
			{
				Kamcord.Resume();
			}
		}

		//---------------

        public void StopRecordingVideo()
        {
			Debug.Log("INFO: Stop recording video");

			if (Application.platform == RuntimePlatform.IPhonePlayer
				|| Application.platform == RuntimePlatform.Android)
			{
                Dictionary<string, object> metaDictionary = new Dictionary<string, object>();

				Kamcord.StopRecording();
				Kamcord.SetVideoTitle("Smack a Celebrity - gameplay video");
				
				// Add some test-ish metadata
				metaDictionary.Add("key1", 1);
				metaDictionary.Add("key2", 2);
				metaDictionary.Add("level", "Super Saiyan");
				metaDictionary.Add("score", 9000);

				Kamcord.SetVideoMetadata(metaDictionary);
			}
		}

		//---------------

        public void ShareVideo()
		{
			Debug.Log("INFO: Share video");

			// The platform test comes first and && short-circuits, so IsRecordingVideo is never
			// read on other platforms; on a phone, a call made before Start has set the settings
			// reference throws.
			if ((Application.platform == RuntimePlatform.IPhonePlayer
				|| Application.platform == RuntimePlatform.Android)
                && this._settingsControllerComponent.IsRecordingVideo)
			{
				Kamcord.ShowView();
			}
		}
		
		//----------------
		
        #region Registering callbacks

		private void RegisterCallbacks()
		{
            // Every += here has a matching -= in UnregisterCallbacks, in the same order; a handler
            // added here without its removal would stay attached to the static event after this
            // object is destroyed.
            Kamcord.kamcordDidStartRecording += this.MyKamcordDidStartRecording;
            Kamcord.kamcordDidStopRecording += this.MyKamcordDidStopRecording;
            Kamcord.kamcordViewDidAppear += this.MyKamcordViewDidAppear;
            Kamcord.kamcordViewWillDisappear += this.MyKamcordViewWillDisappear;
            Kamcord.kamcordViewDidDisappear += this.MyKamcordViewDidDisappear;
            Kamcord.kamcordViewDidNotAppear += this.MyKamcordViewDidNotAppear;
            Kamcord.kamcordWatchViewDidAppear += this.MyKamcordWatchViewDidAppear;
            Kamcord.kamcordWatchViewWillDisappear += this.MyKamcordWatchViewWillDisappear;
            Kamcord.kamcordWatchViewDidDisappear += this.MyKamcordWatchViewDidDisappear;
            Kamcord.videoThumbnailReadyAtFilePath += this.MyVideoThumbnailReadyAtFilePath;
            Kamcord.shareButtonPressed += this.MyShareButtonPressed;
            Kamcord.videoWillBeginUploading += this.MyVideoWillBeginUploading;
            Kamcord.videoUploadProgressed += this.MyVideoUploadProgressed;
            Kamcord.videoFinishedUploading += this.MyVideoFinishedUploading;
            Kamcord.videoSharedToFacebook += this.MyVideoSharedToFacebook;
            Kamcord.videoSharedToTwitter += this.MyVideoSharedToTwitter;
            Kamcord.videoSharedToYoutube += this.MyVideoSharedToYoutube;
            Kamcord.snapshotReadyAtFilePath += this.MySnapshotReadyAtFilePath;
            Kamcord.pushNotifCallToActionButtonPressed += this.MyPushNotifCallToActionButtonPressed;
            Kamcord.adjustAndroidWhitelist += this.MyAdjustAndroidWhitelist;
            Kamcord.isEnabledChanged += this.MyIsEnabledChanged;

        }

		//---------------

        private void UnregisterCallbacks()
        {
            Kamcord.kamcordDidStartRecording -= this.MyKamcordDidStartRecording;
            Kamcord.kamcordDidStopRecording -= this.MyKamcordDidStopRecording;
            Kamcord.kamcordViewDidAppear -= this.MyKamcordViewDidAppear;
            Kamcord.kamcordViewWillDisappear -= this.MyKamcordViewWillDisappear;
            Kamcord.kamcordViewDidDisappear -= this.MyKamcordViewDidDisappear;
            Kamcord.kamcordViewDidNotAppear -= this.MyKamcordViewDidNotAppear;
            Kamcord.kamcordWatchViewDidAppear -= this.MyKamcordWatchViewDidAppear;
            Kamcord.kamcordWatchViewWillDisappear -= this.MyKamcordWatchViewWillDisappear;
            Kamcord.kamcordWatchViewDidDisappear -= this.MyKamcordWatchViewDidDisappear;
            Kamcord.videoThumbnailReadyAtFilePath -= this.MyVideoThumbnailReadyAtFilePath;
            Kamcord.shareButtonPressed -= this.MyShareButtonPressed;
            Kamcord.videoWillBeginUploading -= this.MyVideoWillBeginUploading;
            Kamcord.videoUploadProgressed -= this.MyVideoUploadProgressed;
            Kamcord.videoFinishedUploading -= this.MyVideoFinishedUploading;
            Kamcord.videoSharedToFacebook -= this.MyVideoSharedToFacebook;
            Kamcord.videoSharedToTwitter -= this.MyVideoSharedToTwitter;
            Kamcord.videoSharedToYoutube -= this.MyVideoSharedToYoutube;
            Kamcord.snapshotReadyAtFilePath -= this.MySnapshotReadyAtFilePath;
            Kamcord.pushNotifCallToActionButtonPressed -= this.MyPushNotifCallToActionButtonPressed;
            Kamcord.adjustAndroidWhitelist -= this.MyAdjustAndroidWhitelist;
            Kamcord.isEnabledChanged -= this.MyIsEnabledChanged;
        }

        //---------------

        private void MyKamcordDidStartRecording()
		{
	        Debug.Log("Hello MyKamcordDidStartRecording");
		}

        private void MyKamcordDidStopRecording()
        {
			Debug.Log("Hello MyKamcordDidStopRecording");
        }

        private void MyKamcordViewDidAppear()
        {
			Debug.Log("Hello MyKamcordViewDidAppear");
        }

        private void MyKamcordViewWillDisappear()
        {
			Debug.Log("Hello MyKamcordViewWillDisappear");
        }

        private void MyKamcordViewDidDisappear()
        {
			Debug.Log("Hello MyKamcordViewDidDisappear");
        }

        private void MyKamcordViewDidNotAppear()
        {
			Debug.Log("Hello MyKamcordViewDidNotAppear");
		}
		
		private void MyKamcordWatchViewDidAppear()
        {
			Debug.Log("Hello MyKamcordWatchViewDidAppear");
        }

        private void MyKamcordWatchViewWillDisappear()
        {
			Debug.Log("Hello MyKamcordWatchViewWillDisappear");
        }

        private void MyKamcordWatchViewDidDisappear()
        {
			Debug.Log("Hello MyKamcordWatchViewDidDisappear");
        }

        /// <summary>
        /// The file path handlers only log the path they receive.
        /// </summary>
        private void MyVideoThumbnailReadyAtFilePath(string filepath)
        {
			Debug.Log("Thumbnail ready at: " + filepath);
        }

        private void MyShareButtonPressed()
        {
	        Debug.Log("ShareButtonPressed.");
		}

        private void MyVideoWillBeginUploading(string videoID, string url)
        {
		    Debug.Log("Video " + videoID + " will begin uploading: " + url);
        }

        /// <summary>
        /// The progress value is logged exactly as received, with no scaling or rounding.
        /// </summary>
        private void MyVideoUploadProgressed(string videoID, float progress)
        {
			Debug.Log("Video " + videoID + " upload progressed: " + progress);
        }

        private void MyVideoFinishedUploading(string videoID, bool success)
        {
		    Debug.Log("Video " + videoID + " finished uploading: " + success);
        }

        /// <summary>
        /// The three share handlers log only the video id; the success flag they receive is not
        /// used.
        /// </summary>
        private void MyVideoSharedToFacebook(string videoID, bool success)
        {
		    Debug.Log("VideoSharedToFacebook: " + videoID);
        }

        private void MyVideoSharedToTwitter(string videoID, bool success)
        {
			Debug.Log("VideoSharedToTwitter: " + videoID);
        }

        private void MyVideoSharedToYoutube(string videoID, bool success)
        {
			Debug.Log("VideoSharedToYoutube: " + videoID);
        }

        private void MySnapshotReadyAtFilePath(string filepath)
		{
	        Debug.Log("Snapshot ready at filepath: " + filepath);
		}

        private void MyPushNotifCallToActionButtonPressed()
        {
			Debug.Log("PushNotifCallToActionButtonPressed");
        }

        private void MyAdjustAndroidWhitelist()
        {
        }

        /// <summary>
        /// Receives the new enabled state after a change and only logs it.
        /// </summary>
        private void MyIsEnabledChanged(bool enabled)
        {
		    Debug.Log("IsEnabledChanged: " + enabled);
        }
		
		
		#endregion
	}
}
