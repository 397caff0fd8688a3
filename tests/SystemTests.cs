/*
 * These tests drive the whole game through the Play and Host helpers, then check files on disk,
 * live scene objects and the logged output. Play and Host start a run, step frames, load scenes,
 * send commands and set the pointer. The content-sync tests build a fresh content folder with
 * Content and a data folder with Data, start the game against both with StartToMenu, and compare
 * the bundles and manifests that result. The other tests reach the menu with Play.ToMenu on a
 * chosen platform and check saved settings, billing, the leaderboard, analytics logging and
 * pointer input. Click presses the centre of a texture drawn in the last frame, so a frame must be
 * drawn after the screen appears.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using RagdollGame.GameCenterSystem;
using RagdollGame.InputSystem;
using RagdollGame.NetSystem;
using RagdollGame.SDKIntegrationSystem;
using RagdollGame.SettingsSystem;
using RagdollGame.UISystem;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
	public class SystemTests
	{
		private static readonly string StubContent = Player.Game.DefaultContent().Substring("file://".Length);

		// The loading scene fills persistentDataPath from the content server, then the menu loads.
		[Fact]
		public void ContentSyncFillsTheAssetsFolderThenLoadsTheMenu()
		{
			Play.ToMenu();
			Assert.True(File.Exists(Path.Combine(Play.DataPath, "assets", "assets.xml")));
			// Every bundle in the stub content must arrive byte for byte in the data folder's
			// assets folder.
			foreach (string file in Directory.GetFiles(Path.Combine(StubContent, "assets"), "*.unity3d"))
				Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(Path.Combine(Play.DataPath, "assets", Path.GetFileName(file))));
			XmlDocument update = new XmlDocument();
			update.Load(Path.Combine(Play.DataPath, "update.xml"));
			// The assets time from the server's update.xml is recorded locally once the sync
			// completes.
			Assert.Equal("1", update.SelectSingleNode("updates/assets").Attributes["time"].Value);
			// The sync must leave no updateNew.xml or assetsNew.xml behind.
			Assert.False(File.Exists(Path.Combine(Play.DataPath, "updateNew.xml")));
			Assert.False(File.Exists(Path.Combine(Play.DataPath, "assets", "assetsNew.xml")));
			Assert.Contains("[scene] MainMenuScene loaded", Play.Output);
		}

		[Fact]
		public void UnlistedLocalFilesAreDeletedNewerOnesFetchedAndUnchangedOnesKept()
		{
			// On the server room0 has time 2 and room1 has time 1. Locally both have time 1, and
			// old is listed only locally. So room0 must be fetched, room1 kept and old deleted.
			string content = Content("<asset id=\"room0\" time=\"2\" src=\"room0.unity3d\"/><asset id=\"room1\" time=\"1\" src=\"room1.unity3d\"/>");
			string data = Data("<asset id=\"room0\" time=\"1\" src=\"room0.unity3d\"/><asset id=\"room1\" time=\"1\" src=\"room1.unity3d\"/><asset id=\"old\" time=\"1\" src=\"old.unity3d\"/>");
			foreach (string name in new[] { "room0", "room1", "old" })
				File.WriteAllText(Path.Combine(data, "assets", name + ".unity3d"), "local " + name);
			StartToMenu(data, content);
			Assert.False(File.Exists(Path.Combine(data, "assets", "old.unity3d")));
			Assert.Equal(File.ReadAllBytes(Path.Combine(content, "assets", "room0.unity3d")), File.ReadAllBytes(Path.Combine(data, "assets", "room0.unity3d")));
			// room1 keeps its local text because the two times are equal (1 and 1), so nothing is
			// fetched.
			Assert.Equal("local room1", File.ReadAllText(Path.Combine(data, "assets", "room1.unity3d")));
			string manifest = File.ReadAllText(Path.Combine(data, "assets", "assets.xml"));
			Assert.Contains("id=\"room0\" time=\"2\"", manifest);
			// The rewritten local manifest follows the server list, so the deleted entry is gone
			// from it too.
			Assert.DoesNotContain("old", manifest);
		}

		// A failed download writes nothing: the local file and manifest stay for the next run.
		[Theory]
		[InlineData("update.xml")]
		[InlineData("assets/assets.xml")]
		[InlineData("assets/room0.unity3d")]
		public void AFailedDownloadKeepsTheLocalFileAndManifestAndTheMenuLoads(string missing)
		{
			// Deleting any one of the three server files must leave room0 untouched, although its
			// server time 2 is newer than the local 1.
			string content = Content("<asset id=\"room0\" time=\"2\" src=\"room0.unity3d\"/>");
			File.Delete(Path.Combine(content, missing));
			string data = Data("<asset id=\"room0\" time=\"1\" src=\"room0.unity3d\"/>");
			File.WriteAllText(Path.Combine(data, "assets", "room0.unity3d"), "local room0");
			StartToMenu(data, content);
			Assert.Equal("local room0", File.ReadAllText(Path.Combine(data, "assets", "room0.unity3d")));
			// The local manifest keeps time 1 even when only the bundle failed and both manifests
			// downloaded.
			Assert.Contains("id=\"room0\" time=\"1\"", File.ReadAllText(Path.Combine(data, "assets", "assets.xml")));
		}

		[Fact]
		public void SrcOutsideTheAssetsFolderIsRefusedAndLogged()
		{
			// The server lists one entry whose src climbs out of assets, next to a normal room0
			// entry.
			string content = Content("<asset id=\"evil\" time=\"1\" src=\"../evil\"/><asset id=\"room0\" time=\"1\" src=\"room0.unity3d\"/>");
			// The evil file is written at the content root, so "../evil" resolves to a file that
			// exists on the server side.
			File.WriteAllText(Path.Combine(content, "evil"), "evil");
			// The local entry "gone" is absent from the server list, so it would be deleted if its
			// path were accepted. Its path points at keep.txt, one level above assets.
			string data = Data("<asset id=\"gone\" time=\"1\" src=\"../keep.txt\"/>");
			File.WriteAllText(Path.Combine(data, "keep.txt"), "keep");
			StartToMenu(data, content);
			Assert.True(File.Exists(Path.Combine(data, "keep.txt")));
			Assert.False(File.Exists(Path.Combine(data, "evil")));
			// Refusing the bad entries does not stop the normal room0 entry from downloading.
			Assert.True(File.Exists(Path.Combine(data, "assets", "room0.unity3d")));
			Assert.Contains("ERROR:Asset path outside of assets folder: ../keep.txt {Loading}", Play.Output);
			Assert.Contains("ERROR:Asset path outside of assets folder: ../evil {Loading}", Play.Output);
		}

		[Fact]
		public void ProgressAddsFivePerDownloadThenIsHundredAsTheMenuLoads()
		{
			Play.Start();
			DownloadAssets download = Play.Find<DownloadAssets>();
			List<float> seen = new List<float>();
			// The lambda samples progress on each pass until the menu is in, and stops sampling
			// once it is. Distinct removes repeats from passes where no download finished, so the
			// list checks both the step size and the order.
			Play.Until(() =>
			{
				if (!Play.InMenu())
					seen.Add(download.LoadingProgress);
				return Play.InMenu();
			}, 300);
			// update.xml, assets.xml and 8 bundles: 10 downloads of 5 before the menu, 100 with it.
			Assert.Equal(new float[] { 0, 5, 10, 15, 20, 25, 30, 35, 40, 45, 50 }, seen.Distinct());
			Assert.Equal(100, download.LoadingProgress);
		}

		// The bar shows the download's progress; the loading screen sums 10 + 10 + the download.
		[Fact]
		public void LoadingProgressShowsOnTheBarAndSumsStartConnectionAndDownload()
		{
			// The Undetermined status keeps the connection test unresolved, so its 10 is left out
			// of the first sums.
			Play.Start(status: ConnectionTesterStatus.Undetermined);
			Play.Run("frames 3");
			DownloadAssets download = Play.Find<DownloadAssets>();
			LoadingScreenController loading = Play.Find<LoadingScreenController>();
			float seen = download.LoadingProgress;
			Play.Run("frames 1");
			Assert.True(seen > 0);
			// The value read before the frame is what the screen shows after it, plus the start's
			// 10. For example, a seen of 5 gives 15.
			Assert.Equal(10 + seen, loading.GetProgressValue());
			string screen = Play.Screen();
			Assert.Contains("text " + seen + "%", screen);
			// The fill is progress over 100, formatted with two decimals in the invariant culture.
			// For example, 5 becomes "0.05", with a decimal point whatever the machine's culture.
			Assert.Contains("image ProgressImage fill " + (seen / 100).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture), screen);

			// The test in progress is polled until its result comes; its 10 is added once.
			Host.ConnectionStatus = ConnectionTesterStatus.PublicIPIsConnectable;
			// Two frames in a row both give 20 plus the download. For example, a seen of 15 gives
			// 35 each time, which shows the connection's 10 is not added again on each poll.
			for (int i = 0; i < 2; i++)
			{
				seen = download.LoadingProgress;
				Play.Run("frames 1");
				Assert.Equal(20 + seen, loading.GetProgressValue());
			}
		}

		// One settings object, one Flurry holder; the system button outlives the menu.
		[Fact]
		public void OneSettingsObjectAndOneFlurryHolderAcrossSceneLoads()
		{
			Play.Start();
			// One frame lets the loading scene's objects initialise before they are captured.
			Host.Frame();
			SettingsController settings = Play.Settings;
			FlurryManager flurry = Play.Find<FlurryManager>();
			Play.Until(Play.InMenu, 300);
			Host.Frame();
			AndroidSystemButton button = Play.Find<AndroidSystemButton>();
			Host.LoadScene("RoomScene");
			// The instance captured in the loading scene must be the only one left after the menu
			// and RoomScene loads.
			Assert.Same(settings, Assert.Single(Object.FindObjectsOfType(typeof(SettingsController))));
			Assert.Single(Object.FindObjectsOfType(typeof(SettingsLoader)));
			Assert.Single(Object.FindObjectsOfType(typeof(RagdollGame.CurrencySystem.CurrencyController)));
			Assert.Equal(6, settings.IsPurchasedVictims.Count);
			Assert.Same(flurry, Assert.Single(Object.FindObjectsOfType(typeof(FlurryManager))));
			// The holder's name gains " [Inited]" once it has initialised.
			Assert.Equal("FlurryManager [Inited]", flurry.name);
			// A destroyed Unity object converts to false, so this asserts the button survived.
			Assert.True(button, "AndroidSystemButton destroyed by the scene load");
		}

		// Coins and experience files are created at start, written on pause and quit, read next start.
		[Fact]
		public void CoinsAndExperienceAreSavedOnPauseAndQuitAndReadByTheNextStart()
		{
			Play.ToMenu();
			// The first start creates the three files with 150 coins and zero for both experience
			// values.
			Assert.Equal(new[] { "150", "0", "0" }, Saved());
			Play.Settings.PlayerCoins = 200;
			Play.Settings.PlayerExperience = 30;
			Play.Settings.PlayerExperienceLastRecord = 40;
			Play.Run("pause");
			Assert.Equal(new[] { "200", "30", "40" }, Saved());
			Play.Settings.PlayerCoins = 250;
			Play.Settings.PlayerExperience = 35;
			// Quit writes the current values, and the last record stays 40 because it was not
			// changed after the pause.
			Play.Run("quit");
			Assert.Equal(new[] { "250", "35", "40" }, Saved());

			// The same data path is reused, so the new start reads what quit wrote.
			Play.Start(data: Play.DataPath);
			Host.Frame();
			Assert.Equal(250, Play.Settings.PlayerCoins);
			Assert.Equal(35, Play.Settings.PlayerExperience);
			Assert.Equal(40, Play.Settings.PlayerExperienceLastRecord);
		}

		// The Android menu inits billing once; an unpaid purchase is logged and unlocks nothing.
		[Fact]
		public void BillingInitsOnceInTheAndroidMenuAndAnUnpaidPurchaseIsLogged()
		{
			// The paid-product list is static and outlives a test, so it is cleared first;
			// otherwise the hatchet could appear paid.
			AndroidInAppPurchaseManager.ClearPaidForTests();
			Play.ToMenu(RuntimePlatform.Android);
			Host.Frame();
			Assert.True(Play.Settings.IsBillingManagerInited);
			Assert.True(BillingManagerController.isInited);
			BillingManagerController.Init();
			BillingManagerController.ResetPurchases();
			BillingManagerController.purchase(BillingManagerController.AndroidInAppWeaponHatchet);
			// The hatchet sits at index 3 of the weapon flags and stays locked because it was
			// never marked paid.
			Assert.False(Play.Settings.IsPurchasedWeapons[3]);
			Assert.Equal(1, Play.Count("Connection Responce: 0 Setup successful."));
			Assert.Equal(1, Play.Count("Purchased Responce: 1 Not purchased weapon_hatchet"));
			Assert.Equal(1, Play.Count("Flurry: logEvent(Item_ITEM_NotPurchased\\nID = Not purchased weapon_hatchet)"));
		}

		[Fact]
		public void PaidAndRestoredProductsUnlockAndResetPurchasesLocksThemAgain()
		{
			// The finally block clears the static paid list even when an assert fails, so later
			// tests start unpaid.
			try
			{
				Play.ToMenu(RuntimePlatform.Android);
				AndroidInAppPurchaseManager.MarkPaidForTests(BillingManagerController.AndroidInAppRoomSpaceship);
				BillingManagerController.ResetPurchases();
				// After a reset only the first two entries of each list stay unlocked.
				Assert.Equal(new[] { true, true, false, false, false, false }, Play.Settings.IsPurchasedVictims);
				Assert.Equal(new[] { true, true, false, false }, Play.Settings.IsPurchasedRooms);
				Assert.Equal(new[] { true, true, false, false, false }, Play.Settings.IsPurchasedWeapons);

				Host.Frame();
				// The paid spaceship room is restored a frame later and appears at index 2.
				Assert.Equal(new[] { true, true, true, false }, Play.Settings.IsPurchasedRooms);
				AndroidInAppPurchaseManager.MarkPaidForTests(BillingManagerController.AndroidInAppWeaponHatchet);
				BillingManagerController.purchase(BillingManagerController.AndroidInAppWeaponHatchet);
				Assert.Equal(new[] { true, true, false, true, false }, Play.Settings.IsPurchasedWeapons);
				Assert.Contains("Flurry: logEvent(Item_ITEM_Purchased\\nID = weapon_hatchet)", Play.Output);

				// A reset relocks products even when they are marked paid.
				BillingManagerController.ResetPurchases();
				Assert.False(Play.Settings.IsPurchasedRooms[2]);
				Assert.False(Play.Settings.IsPurchasedWeapons[3]);
			}
			finally
			{
				AndroidInAppPurchaseManager.ClearPaidForTests();
			}
		}

		// Google Play connects in the menu, inits billing, submits the score, shows the leaderboard.
		[Fact]
		public void GooglePlayConnectsInitsBillingSubmitsAndShowsTheLeaderboard()
		{
			Play.ToMenu(RuntimePlatform.Android);
			Host.Frame();
			Assert.Equal(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.state);
			Assert.Contains("ConnectionResul:  SUCCESS", Play.Output);
			Assert.Equal(1, Play.Count("Player Connected"));
			Assert.True(Play.Settings.IsBillingManagerInited);
			Play.Settings.CurrentScore = 4321;
			Play.Find<GameCenterController>().SubmitScore();
			// The submitted score is read back from the all-time global board of that leaderboard.
			Assert.Equal(4321, SA_Singleton<GooglePlayManager>.instance.GetLeaderBoard("leaderboard_high_scores").GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).score);
			Assert.Contains("Score 4321 Submited for leaderboard_high_scores", Play.Output);
			Click("LeaderboardsButtonOffTexture");
			Assert.Equal(1, Play.Count("Showing Leader Boards UI"));
		}

		[Fact]
		public void AReloadedMenuFindsThePlayerConnectedAndTheOldListenersGone()
		{
			Play.ToMenu(RuntimePlatform.Android);
			Host.Frame();
			Host.LoadScene("MainMenuScene");
			Host.Frame();
			// Reloading the menu does not connect again, yet the new menu still reports the
			// connected player, which gives two lines.
			Assert.Equal(1, Play.Count("Connecting to Play Service..."));
			Assert.Equal(2, Play.Count("Player Connected"));
			Assert.Equal(1, Play.Count("Connection Responce: 0 Setup successful."));
			SA_Singleton<GooglePlayConnection>.instance.dispatch("player_disconnected");
			// A single disconnect line shows the first menu's listeners were removed when it
			// unloaded.
			Assert.Equal(1, Play.Count("Player Diconnected"));
		}

		[Fact]
		public void GooglePlayEventsAreLoggedAndPendingGiftsOpenADialog()
		{
			Play.ToMenu(RuntimePlatform.Android);
			Host.Frame();
			GooglePlayManager manager = SA_Singleton<GooglePlayManager>.instance;
			// The events are dispatched directly, so no real service is needed.
			manager.dispatch("achievement_updated", new GP_GamesResult { achievementId = "a1", message = "done" });
			manager.dispatch("send_gift_result_received", new GooglePlayGiftRequestResult { code = 3 });
			manager.dispatch("pending_game_requests_detected", null);
			Assert.Contains("Achievment Updated: Id: a1\n status: done", Play.Output);
			Assert.Contains("Gift Send Result:  3", Play.Output);
			// GameObject.Find returns null when nothing has that name, and null converts to false.
			Assert.True(GameObject.Find("AndroidDialog"), "no dialog for the pending gifts");
		}

		// One Flurry session, ended on pause and quit, restarted on resume; menu events logged.
		[Fact]
		public void FlurrySessionFollowsPauseResumeAndQuitAndMenuEventsAreLogged()
		{
			Play.ToMenu();
			Host.Frame();
			Click("SettingsButtonOffTexture");
			Assert.Equal(1, Play.Count("Flurry: logEvent(Menu_Settings_Button)"));
			// The session starts at launch and ends on the first pause; the second pause adds
			// nothing. It starts again on the first resume; the second resume adds nothing. It
			// ends once more on quit.
			Play.Run("pause\npause\nresume\nresume\nquit");
			string start = "Flurry: onStartSession(YOUR_FLURRY_API_KEY)", end = "Flurry: onEndSession()";
			Assert.Equal(new[] { start, end, start, end }, Play.Lines().Where(line => line.StartsWith("Flurry: on")));
		}

		[Fact]
		public void FlurryEventIdsValuesAndErrorsGoOutOnOneLine()
		{
			Play.ToMenu();
			FlurryManager.LogEvent("Room_ID_Started", "2");
			FlurryManager.LogEvent("Room_ID_Finished", "2", "900");
			FlurryManager.LogError("e1", "boom", "Room");
			// In these strings "\\n" is a backslash followed by n, so each event, with its id and
			// value, stays on a single output line.
			Assert.Contains("Flurry: logEvent(Room_ID_Started\\nID = 2)", Play.Lines());
			Assert.Contains("Flurry: logEvent(Room_ID_Finished\\nID = 2\\nVALUE = 900)", Play.Lines());
			Assert.Contains("Flurry: onError(e1, boom, Room)", Play.Lines());
		}

		// On the iPhone a tap in the menu reaches the start button through CustomInput.
		[Fact]
		public void ATapOnTheIPhoneMenuStartsTheGame()
		{
			Play.ToMenu(RuntimePlatform.IPhonePlayer);
			Host.Frame();
			Click("StartButtonOffTexture");
			// The start button reacts one frame after the click.
			Play.Run("frames 1");
			Assert.Equal(1, Play.Count("Flurry: logEvent(Menu_Start_Game_Button)"));
		}

		[Fact]
		public void TouchDownFrameOneFrameReleaseAndInvertedY()
		{
			Play.ToMenu(RuntimePlatform.IPhonePlayer);
			Host.Frame();
			Host.SetPointer(100, 300, true);
			Host.Frame();
			Assert.True(CustomInput.IsMouseDownOnThisFrame());
			// Inverted y is the screen height minus y. These runs use a height of 1920, so 1920 -
			// 300 = 1620, and 500 maps to 1420.
			Assert.Equal(new Vector2(100, 1620), CustomInput.GetMouseInvertedPosition());
			Assert.Equal(new Vector2(100, 300), CustomInput.GetMousePosition());
			Host.Frame();
			// The down-on-this-frame flag holds for one frame only, while IsMouseDown stays true.
			Assert.False(CustomInput.IsMouseDownOnThisFrame());
			Assert.True(CustomInput.IsMouseDown());
			Host.SetPointer(500, 500, false);
			Host.Frame();
			// On the iPhone a release shows up one frame late: the first frame after it reports no
			// release, and the second does.
			Assert.False(CustomInput.IsMouseUpOnThisFrame());
			Host.Frame();
			Assert.True(CustomInput.IsMouseUpOnThisFrame());
			Assert.False(CustomInput.IsMouseDown());
			Assert.Equal(new Vector2(500, 1420), CustomInput.GetMouseInvertedPosition());
			Assert.Equal(new Vector2(500, 500), CustomInput.GetMousePosition());
			Host.Frame();
			Assert.False(CustomInput.IsMouseUpOnThisFrame());
		}

		[Fact]
		public void DesktopReadsTheMouse()
		{
			Play.ToMenu();
			Host.SetPointer(100, 300, true);
			Host.Frame();
			Assert.True(CustomInput.IsMouseDownOnThisFrame());
			Assert.Equal(new Vector2(100, 1620), CustomInput.GetMouseInvertedPosition());
			Assert.Equal(new Vector2(100, 300), CustomInput.GetMousePosition());
			Host.SetPointer(100, 300, false);
			// On the desktop the release is reported on the very first frame after it.
			Host.Frame();
			Assert.True(CustomInput.IsMouseUpOnThisFrame());
			Assert.False(CustomInput.IsMouseDown());
		}

		private static void StartToMenu(string data, string content)
		{
			Play.Start(data: data, content: "file://" + content);
			Play.Until(Play.InMenu, 300);
		}

		// A copy of stubs/content whose assets.xml lists the given entries.
		private static string Content(string entries)
		{
			string folder = Temp();
			// Every stub file is copied under the same relative path. Only assets.xml is then
			// overwritten, so update.xml and the bundles stay as in the stub.
			foreach (string file in Directory.GetFiles(StubContent, "*", SearchOption.AllDirectories))
			{
				string copy = Path.Combine(folder, Path.GetRelativePath(StubContent, file));
				Directory.CreateDirectory(Path.GetDirectoryName(copy));
				File.Copy(file, copy);
			}
			File.WriteAllText(Path.Combine(folder, "assets", "assets.xml"), "<assets>" + entries + "</assets>");
			return folder;
		}

		// A data folder from an earlier run whose local assets.xml lists the given entries.
		private static string Data(string entries)
		{
			// Only the assets folder and its manifest are created, and no update.xml.
			string folder = Temp();
			Directory.CreateDirectory(Path.Combine(folder, "assets"));
			File.WriteAllText(Path.Combine(folder, "assets", "assets.xml"), "<assets>" + entries + "</assets>");
			return folder;
		}

		private static string Temp()
		{
			// The N format gives 32 hex digits with no hyphens, so each call gets its own folder
			// and tests share no files.
			string folder = Path.Combine(Path.GetTempPath(), "ragdoll-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			return folder;
		}

		private static string[] Saved()
		{
			// Trim removes any trailing line break, so only the number is compared. The order is
			// coins, experience, then last record.
			return new[] { "currency.txt", "experience.txt", "experienceLastRecord.txt" }.Select(name => File.ReadAllText(Path.Combine(Play.DataPath, name)).Trim()).ToArray();
		}

		// Clicks the middle of the texture drawn in the last frame.
		private static void Click(string texture)
		{
			// First throws if no texture with that name was drawn in the last frame.
			Rect rect = Host.Drawn.First(drawn => drawn.What == texture).Rect;
			// Invariant formatting keeps a decimal point in the coordinates. For example, an x of
			// 10 and a width of 101 give 60.5.
			Play.Run(FormattableString.Invariant($"click {rect.x + rect.width / 2} {rect.y + rect.height / 2}"));
		}
	}
}
