/*
 * Drives the main menu with scripts of clicks, drags and frame counts run by Play.Run, and checks
 * the drawn screen, Play.Output and SettingsController. The tests cover navigation, the music and
 * sound switches, choosing victims, rooms and weapons, loading and unloading the asset bundles,
 * boosters, purchases, the top bar, leaderboards and the invite flow. Script clicks give y from
 * the top of a 1920-pixel-high screen, while Host.SetPointer takes y from the bottom, so the
 * button clicked at 1335 is pressed at 1920 - 1335. Most tests go through ToReady to reach the
 * READY screen.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using RagdollGame.GameCenterSystem;
using RagdollGame.SettingsSystem;
using RagdollGame.SoundSystem;
using RagdollGame.UISystem;
using UnityEngine;
using Xunit;

namespace Tests
{
	// The main menu, through MainMenuScene as the start program builds it.
	public class MenuTests
	{
		/// <summary>
		/// Start, the first victim at y 450, the room in the middle of the room screen, the first
		/// weapon at y 450, then 30 frames; the tests that use it expect room 0's bundles to be the
		/// ones loaded.
		/// </summary>
		private const string ToReady = "click 540 1335\nframes 2\nclick 540 450\nframes 2\nclick 540 960\nframes 2\nclick 540 450\nframes 30";

		// The menu, with its Start run.
		private static void Menu(RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
		{
			// The platform matters for purchases: a victim purchase only gets an answer on
			// Android, as LockedItemStartsAPurchase checks.
			Play.ToMenu(platform);
			Play.Run("frames 2");
		}

		private static Rect Drawn(string what)
		{
			// Takes the first drawn item with that name; First throws when none was drawn, which
			// fails the test.
			return Host.Drawn.First(d => d.What == what).Rect;
		}

		// The four buttons, the press highlight, start and settings; the saw and blade move.
		[Fact]
		public void MainMenuButtonsNavigateAndTheSawAndBladeAnimate()
		{
			Menu();
			string screen = Play.Screen();
			foreach (string button in new[] { "StartButtonOffTexture", "LeaderboardsButtonOffTexture", "InviteFriendsButtonOffTexture", "SettingsButtonOffTexture" })
				Assert.Contains("texture " + button, screen);
			MainMenuController menu = Play.Find<MainMenuController>();
			// The saw angle is private, so it is read by reflection; the blade is checked by where
			// its texture is drawn. Ten frames with no input must change both.
			FieldInfo saw = typeof(MainMenuController).GetField("_currentMainMenuSawAngle", BindingFlags.NonPublic | BindingFlags.Instance);
			float sawAngle = (float)saw.GetValue(menu), bladeY = Drawn("BladeTexture").y;
			Play.Run("frames 10");
			Assert.NotEqual(sawAngle, (float)saw.GetValue(menu));
			Assert.NotEqual(bladeY, Drawn("BladeTexture").y);

			// Holding the pointer down for a frame shows the Start button's On texture; releasing
			// it is what opens the victim screen.
			Host.SetPointer(540, 1920 - 1335, true);
			Host.Frame();
			Assert.Contains("texture StartButtonOnTexture", Play.Screen());
			Host.SetPointer(540, 1920 - 1335, false);
			Play.Run("frames 2");
			Assert.Contains("label Angelina", Play.Screen());
			// 116 121 is the back button and 972 108 the settings button, as the other tests also
			// use them.
			Play.Run("click 116 121\nframes 2\nclick 972 108\nframes 2");
			Assert.Contains("label SETTINGS", Play.Screen());
		}

		// Each switch turns its setting and AudioSource off and on, and with it the menu's effects; the knob slides; back.
		[Fact]
		public void SettingsSwitchesTurnMusicAndSoundsOffAndOn()
		{
			Menu();
			AudioSource music = Play.Find<MusicController>().audio, sounds = Play.Find<SoundController>().audio;
			Play.Run("click 972 108\nframes 2");
			float knobX = Drawn("switcherButtonTexture").x;
			// 650 636 is the music switch and 650 879 the sounds switch; one frame after each tap
			// the setting and its AudioSource are already off.
			Play.Run("click 650 636\nframes 1\nclick 650 879\nframes 1");
			Assert.False(Play.Settings.MusicEnabled);
			Assert.False(Play.Settings.SoundsEnabled);
			Assert.False(music.enabled);
			Assert.False(sounds.enabled);
			// LastPlayed is cleared so that any sound from the next tap would show; the test
			// expects this tap to play nothing and leave music off, with the knob drawn further
			// left and the off texture showing.
			sounds.LastPlayed = null;
			Play.Run("click 650 636\nframes 20");
			Assert.Null(sounds.LastPlayed);
			Assert.False(Play.Settings.MusicEnabled);
			Assert.True(Drawn("switcherButtonTexture").x < knobX);
			Assert.Contains("texture switcherOffTexture", Play.Screen());

			Play.Run("click 650 636\nframes 1\nclick 650 879\nframes 1");
			Assert.True(Play.Settings.MusicEnabled && Play.Settings.SoundsEnabled);
			Assert.True(music.enabled && sounds.enabled);
			Play.Run("frames 20\nclick 116 121\nframes 2");
			// With sounds back on, the back tap plays ClickSound and returns to the main menu.
			Assert.Equal("ClickSound", sounds.LastPlayed?.name);
			Assert.Contains("texture StartButtonOffTexture", Play.Screen());
		}

		// Tap a victim, scroll to the last one, back to the main menu.
		[Fact]
		public void SelectVictimChoosesScrollsAndGoesBack()
		{
			Menu();
			// Rows sit 350 pixels apart from y 450, so 800 is victim 1 and 1200, used by the
			// purchase test, is victim 2.
			Play.Run("click 540 1335\nframes 2\nclick 540 800\nframes 2");
			Assert.Equal(1, Play.Settings.ActiveVictim);
			Assert.Contains("texture Room 1 Picture", Play.Screen());
			// Back to the victim list, then the drag from y 1200 to 500 scrolls it up, so the tap
			// at 1500 lands on the last victim, index 5; two backs reach the main menu.
			Play.Run("click 116 121\nframes 2\ndrag 540 1200 540 500 10\nframes 1");
			Assert.True(Drawn("Flayd").y < 1920 - 253);
			Play.Run("click 540 1500\nframes 2");
			Assert.Equal(5, Play.Settings.ActiveVictim);
			Play.Run("click 116 121\nframes 2\nclick 116 121\nframes 2");
			Assert.Contains("texture StartButtonOffTexture", Play.Screen());
		}

		// The arrows and a swipe move between rooms; a tap chooses; back.
		[Fact]
		public void SelectRoomSwipesAndArrowsThenTapChooses()
		{
			Menu();
			Play.Run("click 540 1335\nframes 2\nclick 540 450\nframes 2");
			// The first room shows no left arrow. 1040 960 is the right arrow; the arrow and one
			// swipe set ActiveRoom from 0 to 2 with no tap, and the left arrow at 40 960 brings it
			// back to 1.
			Assert.DoesNotContain("ArrowLeftTexture", Play.Screen());
			Play.Run("click 1040 960\nframes 30\ndrag 800 960 300 960 5\nframes 30");
			Assert.Equal(2, Play.Settings.ActiveRoom);
			Assert.InRange(Drawn("Spaceship Picture").x, 0, 540);
			Assert.True(Drawn("Room 2 Picture").x < 0);
			Play.Run("click 40 960\nframes 30\nclick 540 960\nframes 2");
			Assert.Equal(1, Play.Settings.ActiveRoom);
			Assert.Contains("label Weapon 1", Play.Screen());
			Play.Run("click 116 121\nframes 2\nclick 116 121\nframes 2");
			Assert.Contains("label Angelina", Play.Screen());
		}

		// Price badges on the locked weapons; scroll; tap chooses; back.
		[Fact]
		public void SelectWeaponShowsPriceBadgesScrollsAndChooses()
		{
			Menu();
			// Marking weapons 2 and 4 unpurchased gives exactly two LockedTexture badges, and both
			// price textures are expected among them.
			Play.Settings.IsPurchasedWeapons[2] = false;
			Play.Settings.IsPurchasedWeapons[4] = false;
			Play.Run("click 540 1335\nframes 2\nclick 540 450\nframes 2\nclick 540 960\nframes 2");
			string screen = Play.Screen();
			Assert.Equal(2, screen.Split("texture LockedTexture").Length - 1);
			Assert.Contains("texture MoneyTexture", screen);
			Assert.Contains("texture Money2Texture", screen);
			// Back to the room screen and in again, then the drag scrolls the weapon list so the
			// tap at 850 picks weapon 3.
			Play.Run("click 116 121\nframes 2\nclick 540 960\nframes 2\ndrag 540 1200 540 500 10\nframes 1");
			Assert.True(Drawn("Blow Torch").y < 1920 - 253);
			Play.Run("click 540 850\nframes 10");
			Assert.Equal(3, Play.Settings.ActiveWeapon);
		}

		// Choosing a weapon loads the chosen room's room and lightmap bundles, then READY.
		[Fact]
		public void ChoosingAWeaponLoadsTheRoomAndLightmapBundlesThenReady()
		{
			Menu();
			Play.Run("click 540 1335\nframes 2\nclick 540 450\nframes 2\nclick 1040 960\nframes 30\nclick 540 960\nframes 2\nclick 540 450\nframes 1");
			Assert.Contains("texture LoadingBackground", Play.Screen());
			// Play.Until waits for both loaded flags, and one more frame lets READY draw.
			Play.Until(() => Play.Settings.IsRoomAssetLoaded && Play.Settings.IsLightmapAssetLoaded, 10);
			Play.Run("frames 1");
			Assert.Contains("label BUY BOOSTERS", Play.Screen());
			Assert.Contains("[Debug]: LoadAssetBundle path = file://" + Play.DataPath + "/assets/room1.unity3d", Play.Output);
			Assert.Contains("[Debug]: LoadAssetBundle path = file://" + Play.DataPath + "/assets/lightmap1.unity3d", Play.Output);
			Assert.NotNull(GameObject.Find("room1(Clone)"));
			Assert.NotNull(GameObject.Find("lightmap1(Clone)"));
		}

		// With the room bundle missing, loading waits, then loads it once the file is there.
		[Fact]
		public void AMissingBundleLoadsOnceItIsThere()
		{
			Menu();
			// With room0's bundle renamed away, ToReady stays on the loading background; once the
			// file is back, five frames are enough for it to load and READY to show.
			string room = Path.Combine(Play.DataPath, "assets", "room0.unity3d");
			File.Move(room, room + ".away");
			Play.Run(ToReady);
			Assert.Contains("texture LoadingBackground", Play.Screen());
			File.Move(room + ".away", room);
			Play.Run("frames 5");
			Assert.Contains("label BUY BOOSTERS", Play.Screen());
			Assert.NotNull(GameObject.Find("room0(Clone)"));
		}

		// A booster, the record switch, and play loading RoomScene with the choices.
		[Fact]
		public void ReadyBuysABoosterRecordsAndPlays()
		{
			Menu();
			// 227 694 is the slow motion booster: from 150 coins it costs 50, leaving 100.
			Play.Run(ToReady + "\nclick 227 694\nframes 1");
			Assert.Equal(100, Play.Settings.PlayerCoins);
			Assert.True(Play.Settings.SlowMotionActivated);
			Assert.Contains("texture SlowMotionOnTexture", Play.Screen());
			// 810 1483 is the record switch and 540 1720 is play; the booster stays active after
			// RoomScene loads.
			Play.Run("frames 20\nclick 810 1483\nframes 20");
			Assert.True(Play.Settings.IsRecordingVideo);
			Assert.Contains("texture switcherOnTexture", Play.Screen());
			Play.Run("click 540 1720\nframes 2");
			Assert.Contains("[scene] RoomScene loaded", Play.Output);
			Assert.True(Play.Settings.SlowMotionActivated);
		}

		// Coins and score on the top bar, grouped in threes, zero shown as 0.
		[Fact]
		public void TopBarGroupsCoinsAndScoreInThrees()
		{
			Menu();
			Assert.DoesNotContain("label coins", Play.Screen());
			Play.Run("click 540 1335\nframes 2");
			Assert.Contains("label coins", Play.Screen());
			Assert.Contains("label score", Play.Screen());
			// Each pair is a value and its text with thousands separated by spaces; 1234567
			// becomes 1 234 567 and 0 stays 0.
			foreach ((int value, string shown) in new[] { (7, "7"), (999, "999"), (1000, "1 000"), (999999, "999 999"), (1234567, "1 234 567"), (0, "0") })
			{
				Play.Settings.PlayerCoins = value;
				Play.Settings.PlayerExperience = value;
				Host.Frame();
				// The numbers are the labels drawn after the score label; coins and experience
				// hold the same value, so their order does not matter.
				string[] numbers = Host.Drawn.SkipWhile(d => d.What != "score").Skip(1).Where(d => d.Kind == "label").Select(d => d.What).ToArray();
				Assert.Equal(new[] { shown, shown }, numbers);
			}
		}

		// Leaderboards, and invite: login, then app request, one step a frame.
		[Fact]
		public void LeaderboardsShowAndInviteLogsInThenRequests()
		{
			Menu();
			// 1588 is Leaderboards and 1805 Invite; the first frame after the invite tap logs in,
			// and only the next frame sends the app request.
			Play.Run("click 540 1588");
			Assert.Contains("Showing Leader Boards UI", Play.Output);
			Play.Run("click 540 1805");
			Host.Frame();
			Assert.True(FB.IsLoggedIn);
			Assert.DoesNotContain("\"message\":\"Come and Play This Game!\"", Play.Output);
			Host.Frame();
			Assert.Contains("{\"request\":", Play.Output);
			Assert.Contains("\"message\":\"Come and Play This Game!\"", Play.Output);
		}

		// Each booster costs 50 coins, refunds 50 when switched off, and cannot be
		// bought with fewer than 50.
		[Theory]
		[InlineData("540 475", nameof(SettingsController.RapidHitsActivated))]
		[InlineData("227 694", nameof(SettingsController.SlowMotionActivated))]
		[InlineData("853 694", nameof(SettingsController.FatalityActivated))]
		public void BoosterCostsFiftyAndRefundsFifty(string at, string flag)
		{
			Menu();
			Play.Run(ToReady);
			// Each booster flag is a public field on SettingsController, found by name through
			// reflection.
			FieldInfo on = typeof(SettingsController).GetField(flag);
			Play.Run("click " + at + "\nframes 1");
			// ToReady leaves 150 coins, so buying gives 100, switching off refunds to 150, and at
			// 49 the tap changes neither the coins nor the flag.
			Assert.Equal(100, Play.Settings.PlayerCoins);
			Assert.True((bool)on.GetValue(Play.Settings));
			Play.Run("click " + at + "\nframes 1");
			Assert.Equal(150, Play.Settings.PlayerCoins);
			Assert.False((bool)on.GetValue(Play.Settings));
			Play.Settings.PlayerCoins = 49;
			Play.Run("click " + at + "\nframes 1");
			Assert.Equal(49, Play.Settings.PlayerCoins);
			Assert.False((bool)on.GetValue(Play.Settings));
		}

		// A locked item starts a purchase (a victim's only on Android); answered
		// unpaid it stays locked, answered paid it unlocks and a second tap chooses it.
		[Theory]
		[InlineData(RuntimePlatform.Android, "victim_rony_tomo", false)]
		[InlineData(RuntimePlatform.Android, "victim_rony_tomo", true)]
		[InlineData(RuntimePlatform.LinuxPlayer, "victim_rony_tomo", false)]
		[InlineData(RuntimePlatform.LinuxPlayer, "room_spaceship", false)]
		[InlineData(RuntimePlatform.LinuxPlayer, "room_spaceship", true)]
		[InlineData(RuntimePlatform.LinuxPlayer, "weapon_crowbar", false)]
		[InlineData(RuntimePlatform.LinuxPlayer, "weapon_crowbar", true)]
		public void LockedItemStartsAPurchase(RuntimePlatform platform, string sku, bool paid)
		{
			// The SKU's prefix picks the route: victims are tapped at y 1200 on the victim screen,
			// rooms after two right arrows, and weapons after choosing the middle room; each route
			// reaches item 2, which is the purchase flag checked below.
			string kind = sku.Split('_')[0];
			string path = "click 540 1335\nframes 2" + (kind == "victim" ? "" : "\nclick 540 450\nframes 2")
				+ (kind == "room" ? "\nclick 1040 960\nframes 30\nclick 1040 960\nframes 30" : kind == "weapon" ? "\nclick 540 960\nframes 2" : "");
			string tap = kind == "room" ? "click 540 960\nframes 10" : "click 540 1200\nframes 10";
			// next appears only once the item is chosen: the room screen's button for a victim,
			// the weapon screen's for a room and READY for a weapon.
			string next = kind == "victim" ? "RoomOnButton" : kind == "room" ? "WeaponOnButton" : "BUY BOOSTERS";
			Menu(platform);
			// Purchases are reset and a paid SKU is marked before any tap; ClearPaidForTests in
			// finally keeps the mark from reaching other tests.
			BillingManagerController.ResetPurchases();
			if (paid)
				AndroidInAppPurchaseManager.MarkPaidForTests(sku);
			try
			{
				Play.Run(path + "\n" + tap);
				Assert.Contains("BUY!!!", Play.Output);
				// On Linux a victim tap still prints BUY!!! but no purchase response is logged,
				// and the victim stays locked.
				if (platform == RuntimePlatform.Android || kind != "victim")
					Assert.Contains(paid ? "Purchased Responce: 0 Purchased " + sku : "Purchased Responce: 1 Not purchased " + sku, Play.Output);
				else
					Assert.DoesNotContain("Purchased Responce", Play.Output);
				SettingsController settings = Play.Settings;
				Assert.Equal(paid, (kind == "victim" ? settings.IsPurchasedVictims : kind == "room" ? settings.IsPurchasedRooms : settings.IsPurchasedWeapons)[2]);
				Assert.DoesNotContain(next, Play.Screen());
				// A second tap on the same item chooses it only when it was paid for.
				Play.Run(tap);
				Assert.Equal(paid, Play.Screen().Contains(next));
			}
			finally
			{
				AndroidInAppPurchaseManager.ClearPaidForTests();
			}
		}

		// A login error or cancel ends the flow with no request; a later Invite
		// starts again from login.
		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void FailedLoginEndsTheInviteAndALaterInviteStartsAgain(bool error)
		{
			Menu();
			try
			{
				// The FB test hooks force an error or a cancel on login; they are reset in finally
				// so the later Invite in this test, and other tests, log in normally.
				FB.TestLoginError = error ? "network down" : null;
				FB.TestLoginCancelled = !error;
				Play.Run("click 540 1805\nframes 4");
				Assert.False(FB.IsLoggedIn);
				Assert.DoesNotContain("{\"request\":", Play.Output);
			}
			finally
			{
				FB.TestLoginError = null;
				FB.TestLoginCancelled = false;
			}
			Play.Run("click 540 1805\nframes 2");
			Assert.True(FB.IsLoggedIn);
			Assert.Contains("{\"request\":", Play.Output);
		}

		// Back from READY marks both bundles for unloading; they unload, and
		// choosing a weapon loads them again. One flag alone unloads its own bundle only.
		[Fact]
		public void BackFromReadyUnloadsTheBundles()
		{
			Menu();
			// Back from READY sets both unload flags at once; two frames later both bundles and
			// their clones are gone and the weapon screen is back.
			Play.Run(ToReady + "\nclick 116 121");
			Assert.True(Play.Settings.IsRoomAssetUnload && Play.Settings.IsLightmapAssetUnload);
			Play.Run("frames 2");
			Assert.False(Play.Settings.IsRoomAssetLoaded || Play.Settings.IsLightmapAssetLoaded);
			Assert.Null(GameObject.Find("room0(Clone)"));
			Assert.Null(GameObject.Find("lightmap0(Clone)"));
			Assert.Contains("label Weapon 1", Play.Screen());
			// Choosing the weapon again reloads both bundles.
			Play.Run("click 540 450\nframes 10");
			Assert.True(Play.Settings.IsRoomAssetLoaded && Play.Settings.IsLightmapAssetLoaded);
			Assert.NotNull(GameObject.Find("room0(Clone)"));
			// Setting only the lightmap flag unloads just lightmap0 within one frame and leaves
			// room0 loaded.
			Play.Settings.IsLightmapAssetUnload = true;
			Play.Run("frames 1");
			Assert.True(Play.Settings.IsRoomAssetLoaded && !Play.Settings.IsLightmapAssetLoaded);
			Assert.True(GameObject.Find("room0(Clone)") && !GameObject.Find("lightmap0(Clone)"));
		}
	}
}
