/*
 * Drives RoomScene the way a player would. Play scripts clicks, drags, holds and frame counts from
 * the main menu, and Host steps frames and keeps what was drawn. Each check then reads
 * SettingsController state, drawn labels and textures, played clips and logged lines. Room and Go
 * are the shared ways in, and every test must pass through one of them before it looks anything up
 * with Find in the room. Later tests also set public fields, or call private members through
 * reflection, to pin down exact rules for scoring, bonuses, loaders and input.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using AnimFollow;
using RagdollGame.AnimationSystem;
using RagdollGame.DamageSystem;
using RagdollGame.FatalitySystem;
using RagdollGame.InputSystem;
using RagdollGame.LoaderSystem;
using RagdollGame.ScoreSystem;
using RagdollGame.SettingsSystem;
using RagdollGame.UISystem;
using RagdollGame.Weapon;
using RagdollGame.WeaponSystem;
using SWS;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
	// The round and its parts through RoomScene, reached as a player does; then their rules.
	public class RoomTests
	{
		/// <summary>
		/// Passed as the ready commands by the tests that count the video recording log lines: one
		/// click on the ready screen, then 20 frames for it to settle.
		/// </summary>
		private const string Record = "click 810 1483\nframes 20\n";

		// Victim 0, room 0, the weapon (the torch after a scroll), the READY commands, set, then play.
		private static SettingsController Room(RuntimePlatform platform = RuntimePlatform.LinuxPlayer, int weapon = 0, string ready = "", Action<SettingsController> set = null)
		{
			// The platform is fixed before the menu loads, so per-platform behaviour such as touch
			// input and the video service calls holds for the whole run.
			Play.ToMenu(platform);
			// Weapon 4 needs a drag that scrolls the list before its click; weapons 0 to 3 are one
			// click each at y 450, 800, 1200 or 1500, and any other index below 4 would throw on
			// the array.
			string weapons = weapon == 4 ? "drag 540 1200 540 500 10\nframes 30\nclick 540 1190" : "click 540 " + new[] { 450, 800, 1200, 1500 }[weapon];
			// Each menu click gets 2 frames to take effect, and the weapon screen gets 30 before
			// the ready commands run.
			Play.Run("click 540 1335\nframes 2\nclick 540 450\nframes 2\nclick 540 960\nframes 2\n" + weapons + "\nframes 30\n" + ready);
			SettingsController settings = Play.Settings;
			// Fails here, before the room loads, if the clicks missed the intended weapon.
			Assert.Equal(weapon, settings.ActiveWeapon);
			// Runs after the weapon is chosen but before play, so values such as GameplayDuration
			// are in place when the room reads them.
			set?.Invoke(settings);
			Play.Run("click 540 1720\nframes 2");
			// Count covers the whole run, so exactly one load shows the play click worked and
			// nothing had loaded the room earlier.
			Assert.Equal(1, Play.Count("[scene] RoomScene loaded"));
			return settings;
		}

		// The room after its 3-2-1-GO.
		private static SettingsController Go(RuntimePlatform platform = RuntimePlatform.LinuxPlayer, int weapon = 0, string ready = "", Action<SettingsController> set = null)
		{
			SettingsController settings = Room(platform, weapon, ready, set);
			// The countdown is four stages of 60 frames, 240 in all, so 250 frames leave about 10
			// frames of the round already gone.
			Play.Run("frames 250");
			Assert.True(settings.IsStarted);
			return settings;
		}

		/// <summary>
		/// Drawn reflects the latest frames rather than everything ever drawn; this is why
		/// GoTexture counts as absent once the countdown is over.
		/// </summary>
		private static bool Drew(string what) => Host.Drawn.Any(drawn => drawn.What == what);
		private static GameObject Weapon(int id) => Play.Find<WeaponLoaderController>().WeaponList[id];
		/// <summary>
		/// Scripts measure y from the top, while the input reports it flipped against 1920:
		/// Pointer(300, 400) reads back as (300, 1520).
		/// </summary>
		private static void Pointer(float x, float y, bool down) => Host.SetPointer(x, 1920 - y, down);

		// 3-2-1-GO with its sounds, GameplayDuration seconds on the timer, the results.
		[Fact]
		public void RoundCountsDownThenRunsItsDurationThenShowsTheResults()
		{
			// Room, not Go, so the countdown is seen from its first frame.
			SettingsController settings = Room();
			GameGUIController gui = Play.Find<GameGUIController>();
			// Each stage must be on screen while IsStarted is still false; after each check the
			// loop steps 60 frames to the next stage.
			foreach (string texture in new[] { "ThreeTexture", "TwoTexture", "OneTexture", "GoTexture" })
			{
				Assert.True(Drew(texture) && !settings.IsStarted, texture);
				Play.Run("frames 60");
			}
			Play.Run("frames 2");
			// Frames are 1/60 s, as the DestroyTimer check shows. Two frames after GO the timer
			// reads just under 30 s, and the label drops the fraction, so it shows 00:29.
			Assert.True(settings.IsStarted && !Drew("GoTexture") && Drew("00:29"));
			// The four words must each be logged exactly once and in this order.
			Assert.Equal(new[] { "THREE!", "TWO!", "ONE!", "GO!" }, Play.Lines().Where(l => l is "THREE!" or "TWO!" or "ONE!" or "GO!"));
			// LastPlayed holds only the latest clip, so this proves GO's clip was the last the GUI
			// source played.
			Assert.Equal("GoAudioClip", gui.GetComponent<AudioSource>().LastPlayed.name);
			// 1500 frames are 25 s, leaving just under 5 s; for example 4.97 remains and is shown
			// as 00:04.
			Play.Run("frames 1500");
			Assert.InRange(gui.GetRoundTimeRemaining(), 4, 5);
			Assert.True(Drew("00:0" + Math.Floor(gui.GetRoundTimeRemaining())));
			// 280 frames are about 4.7 s, not enough to use up the remainder; the next 280 are.
			Play.Run("frames 280");
			Assert.False(settings.IsFinished);
			Play.Run("frames 280");
			Assert.True(settings.IsFinished && Drew("ResultsBladeTexture"));
		}

		// The tap's place picks the swing (not on a button); each hit shows its label, adds it.
		[Fact]
		public void ATapSwingsAlongItsPathAndItsHitsScore()
		{
			SettingsController settings = Go();
			GameObject weapon = Weapon(0);
			bezierMove swing = weapon.GetComponent<bezierMove>();
			int experience = settings.PlayerExperience, hits = 0;
			// The tap's x splits the swing into left (450) or right (620), and its y picks
			// vertical (1100), angular (1300) or horizontal (1650).
			foreach ((int x, int y, string path) in new[] { (540, 1100, "Vertical"), (450, 1300, "AngularLeft"), (620, 1300, "AngularRight"), (450, 1650, "HorizontalLeft"), (620, 1650, "HorizontalRight") })
			{
				Play.Run("click " + x + " " + y);
				Assert.True(swing.pathContainer.name == path && weapon.GetComponent<MeshRenderer>().enabled, path);
				// The loop's step resets experience after every frame, so gained is one frame's
				// gain, and a label with exactly that number must be drawn low on screen.
				for (int frame = 0; frame < 20; frame++, experience = settings.PlayerExperience)
				{
					Host.Frame();
					int gained = settings.PlayerExperience - experience;
					if (gained > 0)
						Assert.Contains(Host.Drawn, drawn => drawn.What == gained.ToString() && drawn.Rect.y > 1000);
					// Sign counts frames that scored, not the amount scored.
					hits += Math.Sign(gained);
				}
				// Twenty frames are enough for a whole swing, after which the weapon is hidden and
				// its path position is reset to -1.
				Assert.True(!weapon.GetComponent<MeshRenderer>().enabled && swing.positionOnPath == -1, path);
			}
			// At least one scoring frame per path, and at least one of the hits was critical.
			Assert.True(hits >= 5 && settings.CriticalDamageAmount > 0);
			// GetScore is a float, and CurrentScore holds it truncated.
			Assert.Equal((int)Play.Find<ScoreController>().GetScore(), settings.CurrentScore);
			// Neither of these taps may start a swing or add experience.
			Play.Run("click 540 300\nframes 20\nclick 956 1803\nframes 2");
			Assert.Equal(experience, settings.PlayerExperience);
			Assert.False(weapon.GetComponent<MeshRenderer>().enabled);
			// A tap during a swing starts a whole new one, forward and back.
			Play.Run("click 540 1100\nframes 5\nclick 450 1650\nframes 14");
			// The second tap came 5 frames into the first swing and restarted on HorizontalLeft;
			// 14 frames into that new swing it is still showing.
			Assert.True(swing.pathContainer.name == "HorizontalLeft" && weapon.GetComponent<MeshRenderer>().enabled);
			Play.Run("frames 6");
			// Twenty frames after the second tap the new swing has ended, so the first one's
			// remaining frames did not carry over.
			Assert.False(weapon.GetComponent<MeshRenderer>().enabled);
		}

		// The texture stage follows critical damage, halved in room 3; screams while it changes.
		[Fact]
		public void TheVictimsTextureFollowsCriticalDamageAndScreamsWhileItChanges()
		{
			SettingsController settings = Go();
			AudioSource screams = Play.Find<VisualDamageController>().GetComponent<AudioSource>();
			// A scream plays within 215 frames of the start, then none in the next 250, so screams
			// are not played on a loop.
			Play.Run("frames 215");
			Assert.EndsWith("Scream", screams.LastPlayed.name);
			// Clearing LastPlayed lets the Null check catch any clip played afterwards.
			screams.LastPlayed = null;
			Play.Run("frames 250");
			Assert.Null(screams.LastPlayed);
			// The pairs trace the stage as damage over 3, capped at 4: 2 gives 0, 3 and 5 give 1,
			// 9 gives 3, 12 and 20 give 4. Dropping damage back to 0 returns the stage to 0.
			Stages(settings, (2, 0), (3, 1), (5, 1), (6, 2), (9, 3), (12, 4), (20, 4), (0, 0));
			settings.CriticalDamageAmount = 1;
			Play.Run("frames 215");
			Assert.NotNull(screams.LastPlayed);
			// The room is read when the round starts, so the pause-then-restart clicks below
			// reload the round with room 3.
			settings.ActiveRoom = 3;
			Play.Run("click 108 108\nframes 2\nclick 396 1230\nframes 2");
			// In room 3 a damage of 1 already gives stage 1, and 6 reaches the last stage.
			Stages(settings, (0, 0), (1, 1), (2, 1), (3, 2), (4, 3), (6, 4));
		}

		/// <summary>
		/// Sets each damage, steps a single frame, and expects the first victim's texture name to
		/// end in the stage number; one frame is enough for the texture to follow.
		/// </summary>
		private static void Stages(SettingsController settings, params (int Damage, int Stage)[] stages)
		{
			foreach ((int damage, int stage) in stages)
			{
				settings.CriticalDamageAmount = damage;
				Host.Frame();
				Assert.Equal("Angelina" + stage, Play.Find<VisualDamageController>().Victims[0].mainTexture.name);
			}
		}

		// The torch aims at the pointer, flames while pressed, burns, lights the body in turn.
		[Fact]
		public void TheBlowTorchAimsFlamesWhilePressedAndBurnsTheBodyInTurn()
		{
			SettingsController settings = Room(weapon: 4);
			BlowTorchController torch = Play.Find<BlowTorchController>();
			// At 200 frames the countdown is still on, and the torch stays hidden.
			Play.Run("frames 200");
			Assert.False(torch.GetComponent<MeshRenderer>().enabled);
			// Pressing away from the body shows the torch and flames, but the unchanged score and
			// fire damage show that flaming empty space scores nothing.
			Pointer(100, 300, true);
			Play.Run("frames 170");
			// Kept to prove below that the torch turns when the pointer moves onto the body.
			Quaternion away = torch.transform.rotation;
			Assert.True(torch.GetComponent<MeshRenderer>().enabled && torch.FireThrowerParticleSystem.enableEmission);
			Assert.Equal((0, 0), (settings.CurrentScore, settings.FireDamage));
			FireAnimation fire = Play.Find<FireAnimation>();
			Pointer(540, 1229, true);
			int[] lit = new int[4];
			// Records the first frame at which head, spine, hand and foot each catch fire. The
			// loop stops when the foot lights or after 1200 frames, so a part that never lights
			// stays 0 and fails the order check.
			for (int frame = 1; frame < 1200 && !fire.FootState; frame++)
			{
				Host.Frame();
				bool[] states = { fire.HeadState, fire.SpineState, fire.HandState, fire.FootState };
				for (int part = 0; part < 4; part++)
					lit[part] = states[part] && lit[part] == 0 ? frame : lit[part];
			}
			Assert.True(lit[0] > 0 && lit[0] < lit[1] && lit[1] < lit[2] && lit[2] < lit[3], string.Join(",", lit));
			Assert.True(fire.HeadFireParticleSystem.BaseFire.isPlaying && fire.FootFireParticleSystem.Sparks.isPlaying);
			// Fire damage is part of the score, so the score is at least the fire damage.
			Assert.True(settings.CurrentScore >= settings.FireDamage && !torch.transform.rotation.Equals(away));
			// Releasing the pointer must stop the flame within 2 frames.
			Pointer(540, 1229, false);
			Play.Run("frames 2");
			Assert.False(torch.FireThrowerParticleSystem.enableEmission);
		}

		// Torch included: the bar, slow motion, rapid hits; the fatality swaps in weapon 0,
		// swings it on the swipes, kicks fast, and after 10 s the torch is back and burns.
		[Fact]
		public void BonusesFillFromTheScoreAndTheFatalitySwapsTheTorchForWeaponZeroAndBack()
		{
			SettingsController settings = Go(weapon: 4);
			BlowTorchController torch = Play.Find<BlowTorchController>();
			FatalityController fatality = Play.Find<FatalityController>();
			bezierMove run = fatality.CharacterMasterGameObject.GetComponent<bezierMove>();
			// Holding the torch on the body for 40 frames builds up a score.
			Play.Run("hold 540 1229 40");
			// The bar is a fifth of the score, truncated: a score of 149 gives 29.
			Assert.Equal((int)(settings.CurrentScore * 0.2f), settings.FatalityValue);
			Play.Run("click 367 1803\nframes 2");
			Assert.True(settings.SlowMotionStarted && Time.timeScale == 0.5f);
			Play.Run("click 659 1803\nframes 2");
			// Rapid hits speed up the torch's flame particles to 9.8.
			Assert.True(settings.RapidHitsStarted && torch.FireThrowerParticleSystem.startSpeed == 9.8f);

			Play.Run("click 956 1803\nframes 2");
			GameObject weapon = Weapon(0);
			bezierMove swing = weapon.GetComponent<bezierMove>();
			// Starting the fatality ends slow motion and puts the time scale back to 1.
			Assert.True(settings.FatalityStarted && !settings.SlowMotionStarted && Time.timeScale == 1);
			Assert.True(weapon.activeSelf && !torch.gameObject.activeSelf && run.pathContainer.name == "FatalityPath");
			Assert.True(fatality.FatalityGameObject.activeSelf && !fatality.CharacterGameObject.activeSelf && Camera.main.fieldOfView == 40);
			// Left-to-right drags pick HorizontalLeft and right-to-left drags pick
			// HorizontalRight, each drag starting its own swing.
			foreach ((string drag, string path) in new[] { ("200 1600 900", "HorizontalLeft"), ("900 1600 200", "HorizontalRight"), ("200 1600 900", "HorizontalLeft") })
			{
				Play.Run("drag " + drag + " 1600 5\nframes 2");
				Assert.True(swing.pathContainer.name == path && weapon.GetComponent<MeshRenderer>().enabled, path);
				Play.Run("frames 10");
			}
			// After the last drag the weapon keeps swinging on its own, alternating direction.
			Play.Run("frames 20");
			Assert.Equal("HorizontalRight", swing.pathContainer.name);
			Play.Run("frames 31");
			Assert.Equal("HorizontalLeft", swing.pathContainer.name);
			// About 550 frames after the fatality click it is still running; the next 60 frames
			// end it, bracketing 600 frames, which is 10 s.
			Play.Run("frames 440");
			Assert.True(settings.FatalityStarted);
			Play.Run("frames 60");
			Assert.True(!settings.FatalityStarted && torch.gameObject.activeSelf && !weapon.activeSelf);
			Assert.True(fatality.CharacterGameObject.activeSelf && Camera.main.fieldOfView == 90 && run.pathContainer.name == "RunningPath");
			int score = settings.CurrentScore, fire = settings.FireDamage;
			Play.Run("hold 540 1229 40");
			// After the swap back the torch scores and burns again.
			Assert.True(settings.CurrentScore > score && settings.FireDamage > fire);
		}

		// Pause freezes the play and the recording; music and sound switches; restart, home.
		[Fact]
		public void PauseFreezesThePlaySwitchesSoundsAndRestartsOrGoesHome()
		{
			SettingsController settings = Go(ready: Record);
			GameGUIController gui = Play.Find<GameGUIController>();
			Transform master = gui.BezierMoveComponent.transform;
			// The input flag is private, so it is read through reflection here and below.
			FieldInfo input = typeof(GesturesController).GetField("_isInputEnabled", BindingFlags.Instance | BindingFlags.NonPublic);
			Play.Run("click 108 108\nframes 2");
			Assert.True(settings.IsPaused && Drew("PAUSE") && Drew("PlayButtonTexture") && gui.CustomAnimator.speed == 0);
			Assert.False((bool)input.GetValue(gui.GesturesControllerCompenent));
			(Vector3, float) still = (master.position, gui.GetRoundTimeRemaining());
			// While paused, a tap must start no swing, and the two clicks that follow turn off
			// music and sounds.
			Play.Run("click 540 1100\nframes 10\nclick 696 796\nframes 20\nclick 696 970\nframes 20");
			Assert.Equal(still, (master.position, gui.GetRoundTimeRemaining()));
			Assert.Null(Weapon(0).GetComponent<bezierMove>().pathContainer);
			Assert.False(settings.MusicEnabled || settings.SoundsEnabled);

			Play.Run("click 108 108\nframes 10");
			Assert.True(!settings.IsPaused && gui.CustomAnimator.speed == 1 && (bool)input.GetValue(gui.GesturesControllerCompenent));
			// After unpausing, both the path and the timer move again.
			Assert.True(master.position != still.Item1 && gui.GetRoundTimeRemaining() < still.Item2);
			// Pausing and resuming each log exactly one recording line.
			Assert.Equal((1, 1), (Play.Count("INFO: Pause recording video"), Play.Count("INFO: Resume recording video.")));
			// A score of 1000 puts 200 in the bar, enough to afford slow motion.
			settings.CurrentScore = 1000;
			Play.Run("click 367 1803\nframes 2\nclick 540 1100\nframes 20\nclick 108 108\nframes 2\nclick 396 1230\nframes 2");
			// Restarting cancels slow motion and its time scale.
			Assert.True(!settings.SlowMotionStarted && Time.timeScale == 1);
			int score = (int)Math.Round(gui.ScoreControllerComponent.GetScore());
			// Restarting stores the round's rounded score as the last record.
			Assert.True(score > 0 && score == settings.PlayerExperienceLastRecord);
			// The restart is a second room load and stops the recording exactly once.
			Assert.Equal((2, 1), (Play.Count("[scene] RoomScene loaded"), Play.Count("INFO: Stop recording video")));
			Assert.True(!settings.IsPaused && !settings.IsStarted && settings.CurrentScore == 0 && Drew("ThreeTexture"));
			Play.Run("frames 250\nclick 108 108\nframes 2\nclick 684 1230\nframes 2");
			// This is the second menu load; the first is the one made on the way to the round.
			Assert.Equal(2, Play.Count("[scene] MainMenuScene loaded"));
		}

		// With the torch, a restart during the fatality ends it; the next round burns, with no swipe hint.
		[Fact]
		public void RestartDuringTheTorchFatalityEndsIt()
		{
			SettingsController settings = Go(weapon: 4);
			// Builds the bar with the torch, starts the fatality, then restarts from the pause and
			// waits out the new countdown.
			Play.Run("hold 540 1229 40\nclick 956 1803\nframes 2\nclick 108 108\nframes 2\nclick 396 1230\nframes 250");
			Assert.True(settings.IsStarted && !settings.FatalityStarted && settings.ActiveWeapon == 4 && !Drew("SwipeRightTexture"));
			Play.Run("hold 540 1229 40");
			Assert.True(settings.FireDamage > 0 && Play.Find<BlowTorchController>().gameObject.activeSelf);
		}

		// Final fatality, coins, submitted score, blade, score count-up, then each button.
		[Fact]
		public void ResultsRunTheFinalFatalityCountTheScoreAwardCoinsAndOfferTheButtons()
		{
			SettingsController settings = Go(ready: Record);
			int coins = settings.PlayerCoins;
			// Go leaves about 10 frames of the round gone; 1780 more bring it to about 1790 of the
			// 1800 frames (30 s), so the round is still on, and 25 more pass its end.
			Play.Run("click 540 1100\nframes 20\nclick 450 1300\nframes 20\nclick 620 1650\nframes 1740");
			Assert.False(settings.IsFinished);
			Play.Run("frames 25");
			FatalityController fatality = Play.Find<FatalityController>();
			float score = Play.Find<ScoreController>().GetScore();
			Assert.True(settings.IsHideHead && fatality.RagdollControl_AFComponent.falling && fatality.HeadBloodGameObject.activeSelf);
			// Coins rise by the whole multiples of 150 in the score; for example a score of 450
			// adds 3.
			Assert.Equal(coins + (int)(score / 150), settings.PlayerCoins);
			// The exact CurrentScore is submitted once.
			Assert.Equal(1, Play.Count("Score " + settings.CurrentScore + " Submited for leaderboard_high_scores"));
			Play.Run("frames 190");
			Assert.True(Drew("ResultsBladeTexture") && settings.IsHeadExploded);
			// The number drawn near the top is still counting up: it must be at least 1 and at
			// most half the final score.
			Assert.InRange(int.Parse(Host.Drawn.First(drawn => drawn.Rect.y > 100 && drawn.Rect.y < 200).What), 1, score / 2);
			Play.Run("frames 250");
			// After 250 more frames the count-up shows the full rounded score.
			Assert.True(Drew(Math.Round(score).ToString()) && Drew("FacebookOffTexture") && Drew("HomeOffTexture"));

			Play.Run("click 194 741\nframes 2\nclick 540 470\nframes 2\nclick 540 583\nframes 5\nclick 421 1770\nframes 2\nclick 659 1770\nframes 2");
			// The clicks above produce one video play, one leaderboard view and two shares, one of
			// which logs the share text checked next.
			Assert.Equal((1, 1, 2), (Play.Count("INFO: Play video"), Play.Count("Showing Leader Boards UI"), Play.Count("INFO: Share video")));
			Assert.Contains("Come and Play This Game!", Play.Output);
			// A 1-second next round keeps the replay short.
			settings.GameplayDuration = 1;
			Play.Run("click 540 799\nframes 2");
			// Replaying clears the finished and hidden-head flags and keeps the last record.
			Assert.True(!settings.IsFinished && !settings.IsHideHead && settings.PlayerExperienceLastRecord == (int)Math.Round(score));
			// 550 frames cover the 240-frame countdown, the 60-frame round and the results, before
			// the last click loads the menu.
			Play.Run("frames 550\nclick 885 741\nframes 2");
			Assert.Equal((2, 2), (Play.Count("[scene] RoomScene loaded"), Play.Count("[scene] MainMenuScene loaded")));
		}

		// The video calls reach the video service on Android and the iPhone, elsewhere only log.
		[Theory]
		[InlineData(RuntimePlatform.Android, 1)]
		[InlineData(RuntimePlatform.IPhonePlayer, 1)]
		[InlineData(RuntimePlatform.LinuxPlayer, 0)]
		public void VideoCallsReachTheServiceOnlyOnAndroidAndIPhone(RuntimePlatform platform, int reached)
		{
			Go(platform, ready: Record, set: s => s.GameplayDuration = 1);
			// Pause and resume, then 300 frames finish the 1-second round after its countdown,
			// then the video is played and shared.
			Play.Run("click 108 108\nframes 2\nclick 108 108\nframes 300\nclick 194 741\nframes 2\nclick 421 1770\nframes 2");
			foreach (string log in new[] { "Start recording video", "Pause recording video", "Resume recording video.", "Stop recording video", "Play video", "Share video" })
				Assert.Equal(1, Play.Count("INFO: " + log));
			// The service's own log lines appear once each on Android and the iPhone and never on
			// other platforms.
			foreach (string call in new[] { "StartRecording()", "Pause()", "Resume()", "StopRecording()", "ShowWatchView()", "ShowView()" })
				Assert.Equal(reached, Play.Count("Kamcord: " + call));
		}

		// The path waits while the ragdoll falls and gets up; the getup sound plays once.
		[Fact]
		public void TheRunningPathWaitsForTheRagdollAndTheGetupSoundPlaysOnce()
		{
			Go();
			GameGUIController gui = Play.Find<GameGUIController>();
			bezierMove run = gui.BezierMoveComponent;
			RagdollControl_AF ragdoll = gui.RagdollControl_AFComponent;
			// While the ragdoll falls, the path stops and its position is set to -1.
			ragdoll.falling = true;
			Play.Run("frames 2");
			Vector3 position = run.transform.position;
			Assert.Equal(-1, run.positionOnPath);
			ragdoll.falling = false;
			// While getting up, the character must not move, even over 10 frames.
			ragdoll.gettingUp = true;
			Play.Run("frames 10");
			Assert.Equal(position, run.transform.position);
			// Movement resumes only once both flags are clear.
			ragdoll.gettingUp = false;
			Play.Run("frames 2");
			Assert.True(run.moveToPath && run.transform.position != position);

			AudioSource audio = ragdoll.GetComponent<AudioSource>();
			// Going by the pairs, the sound plays at 0.9, but not again at 0.95 straight after;
			// 0.5, 0.7, 0.85 and 1.5 play nothing, and a later 0.9 plays it again.
			foreach ((float force, bool plays) in new[] { (0.5f, false), (0.9f, true), (0.95f, false), (0.7f, false), (0.85f, false), (1.5f, false), (0.9f, true) })
			{
				audio.LastPlayed = null;
				ragdoll.GetComponent<AnimFollow_AF>().maxForce = force;
				Play.Run("frames 2");
				Assert.Equal(plays ? "GetupSound" : null, audio.LastPlayed?.name);
			}
		}

		// InputController's positions and touch count; GesturesController tracks a drag while its input is on.
		[Theory]
		[InlineData(RuntimePlatform.LinuxPlayer)]
		[InlineData(RuntimePlatform.Android)]
		public void InputKeepsThePointerAndGesturesTrackTheDragWhileInputIsOn(RuntimePlatform platform)
		{
			// Room, not Go, so the countdown is still on when the first drag is sent.
			Room(platform);
			InputController input = Play.Find<InputController>();
			Pointer(300, 400, true);
			Host.Frame();
			Assert.Equal((new Vector3(300, 1520, 0), 1), (input.GetPrimaryPosition(), input.GetTouchAmount()));
			Pointer(300, 400, false);
			Host.Frame();
			Pointer(700, 900, false);
			Play.Run("frames 2");
			// On Android a lifted touch keeps its last position; elsewhere the position follows
			// the mouse even with no button down.
			Assert.Equal(platform == RuntimePlatform.Android ? new Vector3(300, 1520, 0) : new Vector3(700, 1020, 0), input.GetPrimaryPosition());
			Assert.Equal(Vector3.zero, input.GetSecondaryPosition());
			// During the countdown, input is off and a drag start is not tracked.
			Assert.Equal(-1, Drag(ContinuousGesturePhase.Started, 1));
			Play.Run("frames 250");
			// After the countdown, a drag's start and update keep its finger.
			Assert.Equal(1, Drag(ContinuousGesturePhase.Started, 1));
			Assert.Equal(1, Drag(ContinuousGesturePhase.Updated, 1));
			// An end from a different finger leaves finger 1 tracked.
			Assert.Equal(1, Drag(ContinuousGesturePhase.Ended, 2));
			Play.Run("click 108 108\nframes 2");
			// While paused, input is off, so even the tracked finger's end is ignored.
			Assert.Equal(1, Drag(ContinuousGesturePhase.Ended, 1));
			Play.Run("click 108 108\nframes 2");
			// Once unpaused, the tracked finger's end clears the index to -1.
			Assert.Equal(-1, Drag(ContinuousGesturePhase.Ended, 1));
		}

		// Sends the drag the gestures plug-in would send; returns the finger tracked.
		private static int Drag(ContinuousGesturePhase phase, int finger)
		{
			GesturesController gestures = Play.Find<GesturesController>();
			DragGesture gesture = new DragGesture { Phase = phase };
			gesture.Fingers.Add(new Finger { Index = finger });
			// OnDrag is private, so it is called through reflection, just as the gestures plug-in
			// would call it.
			typeof(GesturesController).GetMethod("OnDrag", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(gestures, new object[] { gesture });
			return (int)typeof(GesturesController).GetField("_dragFingerIndex", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(gestures);
		}

		// The room loader and lightmap loaders in the menu; in the room only the chosen victim
		// and weapon show, the bundle's lightmaps apply, the final fatality hides the heads.
		[Fact]
		public void LoadersShowOnlyTheChosenVictimAndWeaponAndLoadTheRoomsParts()
		{
			Play.ToMenu();
			Play.Run("frames 2");
			SettingsController settings = Play.Settings;
			RoomLoaderController rooms = Play.Find<RoomLoaderController>();
			// ActiveRoom counts from 0, so room 2 loads the Room03 prefabs.
			settings.ActiveRoom = 2;
			rooms.InitRoom();
			Transform level = GameObject.Find("LevelSystem [Room03](Clone)").transform;
			Assert.True(!rooms.MainMenuCamera.activeSelf && !settings.IsLoading && GameObject.Find("LightSystem [Room03](Clone)"));
			// The level is placed at (9, 0, -2.56) and turned 270 degrees about y.
			Assert.Equal((new Vector3(9, 0, -2.56f), Quaternion.Euler(0, 270, 0)), (level.position, level.rotation));
			rooms.UnloadRoom();
			// Unity destroys objects at the end of the frame, so one frame must pass before the
			// destroyed level compares equal to null.
			Host.Frame();
			Assert.True(level == null && !GameObject.Find("CameraSystem [Room03](Clone)"));
			Play.Find<LightmapLoaderController>().LoadLightmaps();
			// With room 2 still set, the loader applies that room's far and near lightmaps in dual
			// mode.
			Assert.Equal((LightmapsMode.Dual, "lightmap2Far", "lightmap2Near"), Lightmap());
			// A new prefab's own lightmaps replace the loaded ones within 2 frames.
			LightmapPrefabController prefab = new GameObject("Prefab").AddComponent<LightmapPrefabController>();
			prefab.LightmapFar.Add(new Texture2D(4, 4) { name = "far" });
			prefab.LightmapNear.Add(new Texture2D(4, 4) { name = "near" });
			Play.Run("frames 2");
			Assert.Equal((LightmapsMode.Dual, "far", "near"), Lightmap());

			Play.Run("click 540 1335\nframes 2\nclick 540 1177\nframes 2\nclick 540 960\nframes 2\nclick 540 1200\nframes 30");
			// The menu showed victim 0 before victim 2 was chosen: its fatality models are hidden again.
			ModelLoaderController models = Play.Find<ModelLoaderController>();
			foreach (var list in new[] { models.FatalityMasterModelList, models.FatalityRagdollModelList })
				Assert.Equal(new[] { 2 }, Enumerable.Range(0, 6).Where(victim => list[victim].Body.activeSelf || list[victim].Head.activeSelf));
			settings.GameplayDuration = 1;
			// Resetting the mode lets the next Dual check prove that the room's loading sets it.
			LightmapSettings.lightmapsMode = LightmapsMode.NonDirectional;
			Play.Run("click 540 1720\nframes 2");
			models = Play.Find<ModelLoaderController>();
			foreach (var list in new[] { models.MasterModelList, models.RagdollModelList })
				Assert.Equal(new[] { 2 }, Enumerable.Range(0, 6).Where(victim => list[victim].Body.activeSelf || list[victim].Head.activeSelf));
			// Only the chosen weapon 0, named Crowbar, is active.
			Assert.Equal(new[] { "Crowbar" }, Play.Find<WeaponLoaderController>().WeaponList.Where(weapon => weapon.activeSelf).Select(weapon => weapon.name));
			Assert.Equal((LightmapsMode.Dual, "lightmap0Far", "lightmap0Near"), Lightmap());
			// 320 frames cover the 240-frame countdown, the 60-frame round and a margin.
			Play.Run("frames 320");
			Assert.True(settings.IsFinished && models.MasterModelList[2].Body.activeSelf && models.RagdollModelList[2].Body.activeSelf);
			Assert.False(models.MasterModelList[2].Head.activeSelf || models.RagdollModelList[2].Head.activeSelf);
		}

		/// <summary>
		/// Single throws unless exactly one lightmap is set, so the check also proves none are left
		/// over.
		/// </summary>
		private static (LightmapsMode, string, string) Lightmap() => (LightmapSettings.lightmapsMode, LightmapSettings.lightmaps.Single().lightmapFar.name, LightmapSettings.lightmaps.Single().lightmapNear.name);

		// The kicked list, the parts forwarding their hits, DestroyTimer.
		[Fact]
		public void TheWeaponListsWhatItKickedThePartsForwardTheirHitsAndATimerDestroys()
		{
			SettingsController settings = Go();
			WeaponCollisionController kicked = Weapon(0).GetComponent<WeaponCollisionController>();
			Play.Run("click 540 1100\nframes 20");
			Assert.True(kicked.KickedGameObjects.Any(part => part.name == "Head") && settings.CurrentScore > 0);
			// Cleaning empties the list the weapon keeps of the parts it kicked.
			kicked.CleanKickedGameObjects();
			Assert.Empty(kicked.KickedGameObjects);
			// Unlinking every part from scoring keeps hits recorded but stops them from scoring.
			foreach (ScorePartController part in Object.FindObjectsOfType(typeof(ScorePartController)))
				part.ScoreConrtollerComponent = null;
			int score = settings.CurrentScore;
			Play.Run("click 540 1100\nframes 20");
			Assert.True(kicked.KickedGameObjects.Any(part => part.name == "Head") && settings.CurrentScore == score);
			// A lifetime of 1 s is 60 frames: the object is still there after 59 frames and gone
			// after 62.
			new GameObject("Spilled").AddComponent<DestroyTimer>().Lifetime = 1;
			Play.Run("frames 59");
			Assert.NotNull(GameObject.Find("Spilled"));
			Play.Run("frames 3");
			Assert.Null(GameObject.Find("Spilled"));
		}

		// A hit scores speed / 5 x part multipliers x room, weapon and bonus coefficients
		// (fatality twice), kept from 5; critical above 7.5 by speed and parts (x 10 in a fatality)
		// alone, it counts, sounds and bleeds once; the torch's from its level on; slow ones are none.
		[Fact]
		public void HitsScoreByTheCoefficientsAndCriticalHitsCountSoundAndBleed()
		{
			// Room is enough: contacts are sent directly, so the countdown does not matter.
			SettingsController settings = Room();
			ScoreController score = Play.Find<ScoreController>();
			float total = 0;
			// Worked numbers: a head hit at 25 is 25 / 5 = 5 times the head's factors, giving
			// 15.6; weapon 4 makes it four times that, 62.4. A spine hit at 10 gives 3.12, half
			// what a head hit at 10 would give.
			foreach ((string part, float speed, int room, int weapon, string bonuses, int contacts, float hit, int critical) in new[]
			{
				("Head", 25f, 0, 0, "", 1, 15.6f, 1), ("Head", 25f, 1, 0, "", 1, 10.3f, 1), ("Head", 25f, 2, 0, "", 1, 30f, 1), ("Head", 25f, 0, 3, "", 1, 39f, 1),
				("Head", 25f, 0, 4, "", 1, 62.4f, 1), ("Head", 25f, 0, 0, "slow", 1, 23.4f, 1), ("Head", 25f, 0, 0, "rapid", 1, 39f, 1), ("Head", 25f, 0, 0, "recording", 1, 23.4f, 1),
				("Spine", 5f, 0, 0, "fatality", 1, 156f, 1), ("Head", 18.75f, 0, 0, "", 1, 11.7f, 0), ("Head", 15f, 2, 4, "slow rapid", 1, 270f, 0), ("Head", 30f, 0, 0, "", 2, 37.44f, 1),
				("Spine", 10f, 0, 0, "", 1, 3.12f, 0)
			})
			{
				Set(settings, room, weapon, bonuses);
				// Snapshot of critical damage, blood systems and experience before each hit, to
				// measure what the hit adds.
				int criticals = settings.CriticalDamageAmount, blood = Bloods(), experience = settings.PlayerExperience;
				for (int i = 0; i < contacts; i++)
					Contact(Part(part), Weapon(0), speed);
				// With two contacts, the last hit is 37.44, twice the 18.72 that one contact at 30
				// would give.
				Assert.Equal(hit, score.GetLastHit(), 3);
				Host.Frame();
				// Only hits of 5 or more count toward the score; the spine's 3.12 adds nothing.
				total += hit >= 5 ? hit : 0;
				// The critical and ordinary hit sounds are told apart by clip name.
				Assert.Equal(critical == 1 ? "_criticalHitSound" : "_hitSount", score.GetComponent<AudioSource>().LastPlayed.name);
				// Each critical hit adds one damage and one blood system, even when it took two
				// contacts.
				Assert.Equal((criticals + critical, blood + critical), (settings.CriticalDamageAmount, Bloods()));
				// Experience gains the rounded hit only when the hit is above 5.
				Assert.Equal(experience + (hit > 5 ? (int)Math.Round(hit) : 0), settings.PlayerExperience);
				Assert.Equal(total, score.GetScore(), 2);
			}
			Set(settings, 0, 0, "");
			// Two torch calls with the same values: the first is not critical and the second is,
			// so the torch's criticals build up over calls.
			score.BlowTorchDamage(60, 110, Vector3.zero);
			Assert.False(score.IsLastHitCritical());
			score.BlowTorchDamage(60, 110, Vector3.zero);
			Assert.True(score.IsLastHitCritical());
			Host.Frame();
			// A slow hit, and a hit from another body part, both leave IsGetHit false.
			Contact(Part("Head"), Weapon(0), 2.5f);
			Contact(Part("Head"), Part("Spine").gameObject, 50);
			Assert.False(score.IsGetHit());
		}

		private static void Set(SettingsController s, int room, int weapon, string bonuses)
		{
			(s.ActiveRoom, s.ActiveWeapon, s.SlowMotionStarted, s.RapidHitsStarted) = (room, weapon, bonuses.Contains("slow"), bonuses.Contains("rapid"));
			(s.FatalityStarted, s.IsRecordingVideo) = (bonuses.Contains("fatality"), bonuses.Contains("recording"));
		}

		/// <summary>
		/// Blood systems are counted by their instance name, so any other particle system is
		/// ignored.
		/// </summary>
		private static int Bloods() => Object.FindObjectsOfType(typeof(ParticleSystem)).Count(blood => blood.name == "Blood(Clone)");
		/// <summary>
		/// Returns the first scoring part with that name; a missing name makes First throw.
		/// </summary>
		private static ScorePartController Part(string name) => Object.FindObjectsOfType(typeof(ScorePartController)).Cast<ScorePartController>().First(part => part.name == name);

		// The contact the physics would report to the part when the other object hits it.
		private static void Contact(ScorePartController part, GameObject other, float speed)
		{
			Collider collider = other.GetComponent<Collider>();
			ContactPoint contact = new ContactPoint { point = part.transform.position, normal = Vector3.up, thisCollider = part.GetComponent<Collider>(), otherCollider = collider };
			// The relative velocity points straight down, with speed as its magnitude.
			part.OnCollisionEnter(new Collision { collider = collider, gameObject = other, relativeVelocity = new Vector3(0, -speed, 0), contacts = new[] { contact } });
		}

		// The bar is score / 5 less what was spent; slow motion opens at 30 and costs
		// 30, rapid hits 63 and 93, the fatality 100 and 193; a booster bought in the menu is free
		// once; slow motion (half the time scale) and rapid hits last 10 real seconds outside the
		// pause, with faster swings meanwhile.
		[Fact]
		public void BonusesCostFromTheBarAndLastTenSecondsOutsideThePause()
		{
			// The ready click buys a booster in the menu, which later makes one fatality free.
			SettingsController settings = Go(ready: "click 853 694\nframes 2\n");
			bezierMove swing = Weapon(0).GetComponent<bezierMove>();
			// 149 / 5 gives a bar of 29, just under slow motion's 30, so its click and rapid hits'
			// click do nothing; the fatality is still on through the booster.
			settings.CurrentScore = 149;
			Play.Run("frames 2");
			Assert.True(Drew("SlowMotionOffTexture") && Drew("RapidHitsOffTexture") && Drew("FatalityOnTexture"));
			Play.Run("click 367 1803\nframes 2\nclick 659 1803\nframes 2");
			Assert.True(!settings.SlowMotionStarted && !settings.RapidHitsStarted && settings.FatalityValue == 29);
			settings.CurrentScore = 1000;
			Play.Run("click 367 1803\nframes 2");
			// Slow motion costs 30 (200 to 170), halves the time scale, and halves the swing speed
			// from 0.15 to 0.075.
			Assert.Equal((170, 170, 0.5f, 0.075f), (settings.FatalityValue, Play.Find<EnergyBar>().valueCurrent, Time.timeScale, swing.speed));
			Play.Run("click 659 1803\nframes 2");
			// Rapid hits cost 93 (170 to 77) and halve the swing speed again.
			Assert.Equal((77, 0.0375f), (settings.FatalityValue, swing.speed));
			Assert.InRange(Timer(367), 9.85f, 9.95f);
			// 560 frames are about 9.3 real seconds, leaving roughly half a second on the timer.
			Play.Run("frames 560");
			float slow = Timer(367);
			Play.Run("click 108 108\nframes 120");
			// Two seconds of pause leave both bonuses running, with time still left.
			Assert.True(settings.IsPaused && settings.SlowMotionStarted && settings.RapidHitsStarted && slow > 0.4f);
			Play.Run("click 108 108\nframes 1");
			// After resuming, the timer has barely moved, so the pause used none of it.
			Assert.InRange(Timer(367), slow - 0.1f, slow);
			Play.Run("frames 60");
			// One more second ends both bonuses, and their timer labels are gone.
			Assert.False(settings.SlowMotionStarted || settings.RapidHitsStarted || Host.Drawn.Any(drawn => drawn.Kind == "label" && drawn.Rect.y > 1600));
			Assert.Equal((1f, 0.15f), (Time.timeScale, swing.speed));

			Play.Run("click 956 1803\nframes 2");
			// The booster makes this fatality free, so the bar stays at 77.
			Assert.True(settings.FatalityStarted && !settings.FatalityActivated && Drew("FatalityOffTexture") && settings.FatalityValue == 77);
			settings.CurrentScore = 2000;
			Play.Run("frames 2\nclick 956 1803\nframes 2\nclick 367 1803\nframes 2");
			// At a score of 2000 the bar is 400, less the 123 already spent, 193 for the paid
			// fatality and 30 for slow motion: 54.
			Assert.Equal(400 - 123 - 193 - 30, settings.FatalityValue);
		}

		// The timer shown above the bonus button at x.
		private static float Timer(float x) => float.Parse(Host.Drawn.Single(drawn => drawn.Kind == "label" && drawn.Rect.y > 1600 && Math.Abs(drawn.Rect.x + drawn.Rect.width / 2 - x) < 5).What, CultureInfo.InvariantCulture);

		// The coins awarded are the whole multiples of StartCoinsValue in the score.
		[Fact]
		public void CoinsAreTheWholeMultiplesOfStartCoinsValueInTheScore()
		{
			// With a 2-second round, the tap's 20 frames plus 120 more pass its end.
			SettingsController settings = Go(set: s => s.GameplayDuration = 2);
			// Setting the value to the truncated score yields 1 coin, one more yields 0, and a
			// third of it yields 3; a score above 12 keeps that third from being 0.
			foreach ((Func<float, int> value, int coins) in new (Func<float, int>, int)[] { (score => (int)score, 1), (score => (int)score + 1, 0), (score => (int)(score / 3), 3) })
			{
				Play.Run("click 540 1100\nframes 20");
				float score = Play.Find<ScoreController>().GetScore();
				Assert.True(score > 12, score.ToString());
				settings.StartCoinsValue = value(score);
				int before = settings.PlayerCoins;
				Play.Run("frames 120");
				Assert.True(settings.IsFinished && settings.PlayerCoins == before + coins, value(score) + ": " + settings.PlayerCoins);
				// Waits out the results, replays, and lets the new countdown pass before the next
				// case.
				Play.Run("frames 220\nclick 540 799\nframes 252");
			}
		}
	}
}
