// MainMenuScene: the menu controller with its lists and art, the loaders it drives, the services
// and sound switches, the room and lightmap loaders for callers, and the menu camera.
using System;
using RagdollGame.GameCenterSystem;
using RagdollGame.LoaderSystem;
using RagdollGame.SoundSystem;
using RagdollGame.UISystem;
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		// MainMenuController takes button heights from aspect ratios; these sizes keep every
		// screen's buttons on screen and apart.
		private static readonly Func<string, Texture2D> MenuTexture = Sizes(
			("Start", 566, 174), ("Play", 566, 174), ("Leaderboards", 566, 144), ("Invite", 566, 144), ("Restore", 566, 144),
			("Settings", 128, 128), ("Back", 128, 128), ("Saw", 512, 512), ("Logo", 450, 370), ("Blade", 640, 502),
			("settingsBlade", 640, 300), ("switcherButton", 96, 96), ("switcher", 154, 96), ("VictimO", 600, 200),
			("VictimNot", 600, 200), ("Arrow", 64, 128), ("selectRoomLabel", 512, 128), ("coin", 64, 64), ("BonusPrice", 200, 80));

		private static void BuildMainMenuScene()
		{
			// Each room's index in this array is used three times: in its lightmap texture names,
			// as its place in the Lightmaps list, and as its place in RoomsList. Spaceship, at
			// index 2, gets lightmap2Far and lightmap2Near.
			string[] roomNames = { "Room 1", "Room 2", "Spaceship", "Ruined City" };
			// Builds the menu scene so that everything MainMenuController is handed already exists
			// when the controller is added and wired at the end: the camera, the loaders and the
			// services.
			BuildCommon();
			new GameObject("AndroidSystemButton").AddComponent<AndroidSystemButton>();

			GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
			camera.transform.position = new Vector3(0, 1, -10);
			camera.AddComponent<Camera>();

			// The victims' parts start hidden; the loader shows the chosen one.
			ModelLoaderController models = new GameObject("ModelLoader").AddComponent<ModelLoaderController>();
			GameObject Part(string name)
			{
				GameObject part = Make(name, models.transform, Vector3.zero);
				part.SetActive(false);
				return part;
			}
			// For each of the four kinds, one ModelGroup is added per victim in Victims order, so
			// a victim's index is the same in all four lists and in VictimsList. Part names join
			// the kind, the victim and Body or Head, for example Ragdoll, then the victim's name,
			// then Body.
			foreach ((string kind, var list) in new[] { ("Master", models.MasterModelList), ("Ragdoll", models.RagdollModelList), ("FatalityMaster", models.FatalityMasterModelList), ("FatalityRagdoll", models.FatalityRagdollModelList) })
				foreach (string victim in Victims)
					list.Add(new ModelLoaderController.ModelGroup { Body = Part(kind + " " + victim + " Body"), Head = Part(kind + " " + victim + " Head") });
			WeaponLoaderController weapons = new GameObject("WeaponLoader").AddComponent<WeaponLoaderController>();
			// The loader's WeaponList and the controller's WeaponList both follow WeaponNames, so
			// one index picks the same weapon in each.
			foreach (string weapon in WeaponNames)
				weapons.WeaponList.Add(Make(weapon, weapons.transform, Vector3.zero));

			(GameCenterController gameCenter, FacebookController facebook) = BuildServices("MenuMusic");

			GameObject rooms = new GameObject("RoomLoader");
			rooms.AddComponent<RoomLoaderController>().MainMenuCamera = camera;
			// The lightmap loader sits on the same RoomLoader object as the room loader.
			LightmapLoaderController lightmaps = rooms.AddComponent<LightmapLoaderController>();
			for (int room = 0; room < roomNames.Length; room++)
			{
				LightmapLoaderController.LightmapItem item = new LightmapLoaderController.LightmapItem();
				item.LightmapFar.Add(Texture("lightmap" + room + "Far"));
				item.LightmapNear.Add(Texture("lightmap" + room + "Near"));
				lightmaps.Lightmaps.Add(item);
			}

			GameObject menu = new GameObject("MainMenu");
			menu.AddComponent<AudioSource>();
			menu.AddComponent<SoundController>();
			// Fill is given the new controller and MenuTexture, the lookup built from the size
			// table above.
			MainMenuController controller = Fill(menu.AddComponent<MainMenuController>(), MenuTexture);
			controller.VictimsList = Array.ConvertAll(Victims, name => new MainMenuController.Victim { Name = name, FaceTexture = Texture(name + "Face", 256, 256) });
			// Room pictures are requested at 512 by 512, while face and weapon pictures are
			// requested at 256 by 256.
			controller.RoomsList = Array.ConvertAll(roomNames, name => new MainMenuController.Room { Name = name, RoomTexture = Texture(name + " Picture", 512, 512) });
			controller.WeaponList = Array.ConvertAll(WeaponNames, name => new MainMenuController.Weapon { Name = name, WeaponTexture = Texture(name + " Picture", 256, 256) });
			controller.ModelLoaderControllerComponent = models;
			controller.WeaponLoaderControllerComponent = weapons;
			controller.GameCenterControllerComponent = gameCenter;
			controller.InviteManagerComponent = facebook;
		}
	}
}
