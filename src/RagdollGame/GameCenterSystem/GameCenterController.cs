/*
 * Connects the game to Google Play Games and starts billing once per run. Start finds the
 * SettingsController, registers connection and manager listeners, and connects if no player is
 * connected yet. Update polls the connection state each frame. The first time a player is
 * connected, it calls BillingManagerController.Init, unless the shared IsBillingManagerInited flag
 * shows an earlier instance already did so. Leaderboard IDs, names and the current score are read
 * from the same SettingsController. OnDestroy removes every listener that InitGooglePlay added.
 */
using UnityEngine;

using System.Collections.Generic;
using System;

namespace RagdollGame.GameCenterSystem
{
		public class GameCenterController: MonoBehaviour
		{

				/// <summary>
				/// Assigned in Start. Every method that reads leaderboard or achievement settings
				/// runs after that, or throws on null.
				/// </summary>
				private RagdollGame.SettingsSystem.SettingsController _settingsControllerComponent;
		
				/// <summary>
				/// Per-instance latch for Update; it is separate from the SettingsController flag
				/// that guards billing across instances.
				/// </summary>
				private bool _isInited = false;
		/// <summary>
		/// Opens the overall leaderboards screen, not the single board named by
		/// AndroidLeaderboardID.
		/// </summary>
		public void ShowLeaderboard ()
		{
			showLeaderBoardsUI ();
		}

		/// <summary>
		/// Sends whatever CurrentScore holds at the moment of the call.
		/// </summary>
		public void SubmitScore ()
		{
			submitScore ();
		}

				/// <summary>
				/// The settings lookup comes first because Update dereferences it on the first
				/// connected frame. Listeners are registered before connect so the connection
				/// result always has a handler.
				/// </summary>
				void Start ()
				{
			_settingsControllerComponent = GameObject.Find("SettingsController").GetComponent<RagdollGame.SettingsSystem.SettingsController>();
						InitGooglePlay ();
						ConnectGooglePlay ();
				}
		
				/// <summary>
				/// Each removal builds a new delegate over the same method and this instance; in
				/// C#, delegates with the same target and method compare equal.
				/// </summary>
				void OnDestroy ()
				{
						//remove all the listeners, to prevent branch notifications after the actual mono has been destroyed.
			if (!SA_Singleton<GooglePlayConnection>.IsDestroyed) {
								SA_Singleton<GooglePlayConnection>.instance.removeEventListener ("player_connected", new EventHandlerFunction (OnPlayerConnected));
								SA_Singleton<GooglePlayConnection>.instance.removeEventListener ("player_disconnected", new EventHandlerFunction (OnPlayerDisconnected));
								SA_Singleton<GooglePlayConnection>.instance.removeEventListener ("connection_result_received", new DataEventHandlerFunction (OnConnectionResult));
						}

			
			if (!SA_Singleton<GooglePlayManager>.IsDestroyed) {
								SA_Singleton<GooglePlayManager>.instance.removeEventListener ("achievement_updated", new DataEventHandlerFunction (OnAchivmentUpdated));
								SA_Singleton<GooglePlayManager>.instance.removeEventListener ("score_submited", new DataEventHandlerFunction (OnScoreSubmited));
								SA_Singleton<GooglePlayManager>.instance.removeEventListener ("send_gift_result_received", new DataEventHandlerFunction (OnGiftResult));
								SA_Singleton<GooglePlayManager>.instance.removeEventListener ("pending_game_requests_detected", new DataEventHandlerFunction (OnPendingGiftsDetected));
								SA_Singleton<GooglePlayManager>.instance.removeEventListener ("game_requests_accepted", new DataEventHandlerFunction (OnGameRequestAccepted));
								SA_Singleton<GooglePlayManager>.instance.removeEventListener ("avaliable_device_account_loaded", new EventHandlerFunction (OnAccsLoaded));
								SA_Singleton<GooglePlayManager>.instance.removeEventListener ("oauth_tocken_loaded", new EventHandlerFunction (OnToeknLoaded));
						}
				}

				/// <summary>
				/// Example: after a scene reload, a new controller starts with _isInited false.
				/// Once connected, it sees IsBillingManagerInited already true, skips Init and only
				/// sets its own latch. If the connection never happens, this check runs every
				/// frame.
				/// </summary>
				void Update ()
				{
						if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED && !_isInited) {

				if(!_settingsControllerComponent.IsBillingManagerInited) {
					BillingManagerController.Init();
					_settingsControllerComponent.IsBillingManagerInited = true;
				}

								_isInited = true;
						}
				}

				//--------------------------------------
				// INITIALIZE
				//--------------------------------------

				private void InitGooglePlay ()
				{

						//listen for GooglePlayConnection events
						SA_Singleton<GooglePlayConnection>.instance.addEventListener ("player_connected", new EventHandlerFunction (OnPlayerConnected));
						SA_Singleton<GooglePlayConnection>.instance.addEventListener ("player_disconnected", new EventHandlerFunction (OnPlayerDisconnected));
						SA_Singleton<GooglePlayConnection>.instance.addEventListener ("connection_result_received", new DataEventHandlerFunction (OnConnectionResult));
			
						//listen for GooglePlayManager events
						SA_Singleton<GooglePlayManager>.instance.addEventListener ("achievement_updated", new DataEventHandlerFunction (OnAchivmentUpdated));
						SA_Singleton<GooglePlayManager>.instance.addEventListener ("score_submited", new DataEventHandlerFunction (OnScoreSubmited));
						SA_Singleton<GooglePlayManager>.instance.addEventListener ("send_gift_result_received", new DataEventHandlerFunction (OnGiftResult));
						SA_Singleton<GooglePlayManager>.instance.addEventListener ("pending_game_requests_detected", new DataEventHandlerFunction (OnPendingGiftsDetected));
						SA_Singleton<GooglePlayManager>.instance.addEventListener ("game_requests_accepted", new DataEventHandlerFunction (OnGameRequestAccepted));
						SA_Singleton<GooglePlayManager>.instance.addEventListener ("avaliable_device_account_loaded", new EventHandlerFunction (OnAccsLoaded));
						SA_Singleton<GooglePlayManager>.instance.addEventListener ("oauth_tocken_loaded", new EventHandlerFunction (OnToeknLoaded));

						//Checking is player already connected
			if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
								OnPlayerConnected ();
						}
				}

				private void ConnectGooglePlay ()
				{
			// Connects only when no player is connected, so repeated Start calls do not restart an
			// active session.
			if (GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED) {
								Debug.Log ("Connecting to Play Service...");
								SA_Singleton<GooglePlayConnection>.instance.connect ();
						}
				}

				//--------------------------------------
				// BUTTON ACTIONS
				//--------------------------------------

				private void GetAccs ()
				{
						SA_Singleton<GooglePlayManager>.instance.RetriveDeviceGoogleAccounts ();
				}

				private void RetriveToken ()
				{

						SA_Singleton<GooglePlayManager>.instance.LoadTocken ();
				}

				/// <summary>
				/// Shows every leaderboard, with no ID needed.
				/// </summary>
				private void showLeaderBoardsUI ()
				{
						SA_Singleton<GooglePlayManager>.instance.showLeaderBoardsUI ();
						Debug.Log ("Showing Leader Boards UI");
				}
		
				/// <summary>
				/// The listener is added before the load request and removes itself in
				/// OnLeaderBoardsLoaded, so each load is handled once.
				/// </summary>
				private void loadLeaderBoards ()
				{
						SA_Singleton<GooglePlayManager>.instance.addEventListener ("leaderboards_loeaded", new DataEventHandlerFunction (OnLeaderBoardsLoaded));
						SA_Singleton<GooglePlayManager>.instance.loadLeaderBoards ();
						Debug.Log ("Loading Leader Boards Data...");
				}
		
				private void showLeaderBoard ()
				{
			// Uses the ID field, while submitScore passes the name field as the board key; both
			// values come from SettingsController.
			SA_Singleton<GooglePlayManager>.instance.showLeaderBoardById (_settingsControllerComponent.AndroidLeaderboardID);
			Debug.Log ("Shwoing Leader Board UI for " + _settingsControllerComponent.AndroidLeaderboardID);
				}
		
				private void submitScore ()
				{
			// Submission is asynchronous; the score_submited event later reaches OnScoreSubmited.
			SA_Singleton<GooglePlayManager>.instance.submitScore (_settingsControllerComponent.AndroidLeaderboardName, _settingsControllerComponent.CurrentScore);
						Debug.Log ("Score " + _settingsControllerComponent.CurrentScore + " Submited for " + _settingsControllerComponent.AndroidLeaderboardName);
				}
		
				private void ResetBoard ()
				{
			SA_Singleton<GooglePlayManager>.instance.resetLeaderBoard (_settingsControllerComponent.AndroidLeaderboardID);
				}
		
				private void showAchivmentsUI ()
				{
						SA_Singleton<GooglePlayManager>.instance.showAchievementsUI ();
						Debug.Log ("Showing Achivments UI");
				}
		
				/// <summary>
				/// Uses the same one-shot pattern as loadLeaderBoards; OnAchivmentsLoaded removes
				/// the listener.
				/// </summary>
				private void loadAchievements ()
				{
						SA_Singleton<GooglePlayManager>.instance.addEventListener ("achievements_loaded", new DataEventHandlerFunction (OnAchivmentsLoaded));
						SA_Singleton<GooglePlayManager>.instance.loadAchievements ();
						Debug.Log ("Loading Achivments Data...");		
				}
		
				private void reportAchievement ()
				{
						SA_Singleton<GooglePlayManager>.instance.reportAchievement ("achievement_prime");
						Debug.Log ("Reporting achievement_prime...");
				}
		
				private void incrementAchievement ()
				{
			// Adds one step per call to the incremental achievement named in settings.
			SA_Singleton<GooglePlayManager>.instance.incrementAchievementById (_settingsControllerComponent.AndroidIncrementalAchievementID, 1);
						Debug.Log ("Incrementing achievement_bored...");
				}
		
				private void revealAchievement ()
				{
						SA_Singleton<GooglePlayManager>.instance.revealAchievement ("achievement_humble");
						Debug.Log ("Revealing achievement_humble...");
				}
				
				private void ResetAchievement ()
				{
			SA_Singleton<GooglePlayManager>.instance.resetAchievement (_settingsControllerComponent.AndroidIncrementalAchievementID);
				}
		
				private void SendGiftRequest ()
				{
			

				}

				
				private void OpenInbox ()
				{
						SA_Singleton<GooglePlayManager>.instance.ShowRequestsAccepDialog ();
				}
		
		
				//--------------------------------------
				//  EVENTS
				//--------------------------------------
		
				private void OnAchivmentsLoaded (CEvent e)
				{
						// Removed before the result is read, so a throw below still leaves no
						// stale listener.
						SA_Singleton<GooglePlayManager>.instance.removeEventListener ("achievements_loaded", new DataEventHandlerFunction (OnAchivmentsLoaded));
			
						GooglePlayResult result = e.data as GooglePlayResult;
						if (result.isSuccess) {
								// Walks every cached achievement ID and logs each field, then logs
								// the total count.
								foreach (string id in SA_Singleton<GooglePlayManager>.instance.achievements.Keys) {

										GPAchievement pa = SA_Singleton<GooglePlayManager>.instance.GetAchievement (id);
										Debug.Log (pa.id);
										Debug.Log (pa.name);
										Debug.Log (pa.description);
										Debug.Log (pa.type);
										Debug.Log (pa.state);
										Debug.Log (pa.currentSteps);
										Debug.Log (pa.totalSteps);
								}
				               
								Debug.Log ("Total Achivments: " + SA_Singleton<GooglePlayManager>.instance.achievements.Count);
						} else {
								Debug.Log (result.message);
						}
				}

				private void OnAchivmentUpdated (CEvent e)
				{
						GP_GamesResult result = e.data as GP_GamesResult;
						Debug.Log ("Achievment Updated: Id: " + result.achievementId + "\n status: " + result.message);
				}
		
				private void OnLeaderBoardsLoaded (CEvent e)
				{
						SA_Singleton<GooglePlayManager>.instance.removeEventListener ("leaderboards_loeaded", new DataEventHandlerFunction (OnLeaderBoardsLoaded));
						GooglePlayResult result = e.data as GooglePlayResult;

						if (result.isSuccess) {
								// A board missing from the loaded data returns early, which avoids
								// dereferencing null below.
								if (SA_Singleton<GooglePlayManager>.instance.GetLeaderBoard (_settingsControllerComponent.AndroidLeaderboardID) == null) {
					return;
				}

								// Logs the current player's score for the all-time global board.
								Debug.Log (_settingsControllerComponent.AndroidLeaderboardName + "  score  " + SA_Singleton<GooglePlayManager>.instance.GetLeaderBoard (_settingsControllerComponent.AndroidLeaderboardID).GetCurrentPlayerScore (GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).score);
						} else {
								Debug.Log (result.message);
						}
			
				}
		
				private void OnScoreSubmited (CEvent e)
				{
						GooglePlayResult result = e.data as GooglePlayResult;
				}
		
				private void OnPlayerDisconnected ()
				{
						Debug.Log ("Player Diconnected");
				}
		
				private void OnPlayerConnected ()
				{
						Debug.Log ("Player Connected");
				}
		
				private void OnConnectionResult (CEvent e)
				{


						GooglePlayConnectionResult result = e.data as GooglePlayConnectionResult;
						Debug.Log ("ConnectionResul:  " + result.code);
						Debug.Log (result.code.ToString ());
				}

				private void OnGiftResult (CEvent e)
				{
						GooglePlayGiftRequestResult result = e.data as GooglePlayGiftRequestResult;
								Debug.Log ("Gift Send Result:  " + result.code);
				}


				private void OnPendingGiftsDetected (CEvent e)
				{
						// The dialog reports the user's choice through its "complete" event,
						// handled by OnPromtGiftDialogClose.
						AndroidDialog dlg = AndroidDialog.Create ("Pending Gifts Detected", "You got few gifts from your friends, do you whant to take a look?");
						dlg.addEventListener ("complete", new DataEventHandlerFunction (OnPromtGiftDialogClose));
				}
		
				private void OnPromtGiftDialogClose (CEvent e)
				{
						(e.dispatcher as AndroidDialog).removeEventListener ("complete", new DataEventHandlerFunction (OnPromtGiftDialogClose));
			
						// e.data carries a boxed int, unboxed and cast to the dialog result enum;
						// only YES opens the requests dialog.
						AndroidDialogResult result = (AndroidDialogResult)((int)e.data);		
						if (result == AndroidDialogResult.YES) {
								SA_Singleton<GooglePlayManager>.instance.ShowRequestsAccepDialog ();
						}
				}
		
		
				private void OnGameRequestAccepted (CEvent e)
				{
						List<GPGameRequest> requests = e.data as List<GPGameRequest>;
				}
		
				private void OnAccsLoaded ()
				{
						string list = "Device contains following google accounts:\n";
						foreach (string acc in SA_Singleton<GooglePlayManager>.instance.deviceGoogleAccountList) {
								list += acc + "\n";
						}
				}
		
				private void OnToeknLoaded ()
				{
				}
		}
}
