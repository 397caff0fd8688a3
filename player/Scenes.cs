// The scenes, built from the game's own classes with their fields set as a scene would set them,
// and the Resources entries and bundle templates the game loads. Missing art is a blank placeholder.
using System;
using System.Collections;
using System.Reflection;
using RagdollGame.DebugSystem;
using RagdollGame.GameCenterSystem;
using RagdollGame.Net;
using RagdollGame.NetSystem;
using RagdollGame.SDKIntegrationSystem;
using RagdollGame.SoundSystem;
using RagdollGame.UISystem;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static partial class Scenes
	{
		public static readonly string[] Victims = { "Angelina", "Barak", "Tony", "Justin", "Kim", "Flayd" };
		private static readonly string[] WeaponNames = { "Weapon 1", "Weapon 2", "Crowbar", "Hatchet", "Blow Torch" };

		public static void Register(string contentUrl)
		{
			Host.Build(RegisterResources);
			Host.RegisterScene("LoadingScene", () => BuildLoadingScene(contentUrl));
			Host.RegisterScene("MainMenuScene", BuildMainMenuScene);
			Host.RegisterScene("RoomScene", BuildRoomScene);
		}

		private static void RegisterResources()
		{
			foreach (string system in new[] { "LevelSystem", "CameraSystem", "LightSystem" })
				for (int room = 1; room <= 4; room++)
				{
					string name = system + " [Room0" + room + "]";
					Host.RegisterResource("Prefabs/RoomScene/Room0" + room + "/" + name, new GameObject(name));
				}
			foreach (string victim in Victims)
				for (int stage = 0; stage <= 4; stage++)
					Host.RegisterResource("Textures/Victims/" + victim + stage, Texture(victim + stage));
			for (int room = 0; room < 4; room++)
			{
				Host.RegisterBundleAsset("room" + room, new GameObject("room" + room));
				GameObject lightmap = new GameObject("lightmap" + room);
				foreach (string kind in new[] { "Far", "Near" })
				{
					GameObject part = Make("[Lightmap][" + kind + "][dynamic]", lightmap.transform, Vector3.zero);
					Material material = new Material { name = "lightmap" + room + kind, mainTexture = Texture("lightmap" + room + kind) };
					part.AddComponent<MeshRenderer>().materials = new[] { material };
				}
				Host.RegisterBundleAsset("lightmap" + room, lightmap);
			}
		}

		// The objects that start every scene; their own checks remove the copies.
		private static void BuildCommon()
		{
			GameObject settings = new GameObject("SettingsSystem");
			settings.AddComponent<RagdollGame.SettingsSystem.SettingsSystem>();
			settings.AddComponent<RagdollGame.SettingsSystem.SettingsLoader>().SettingsSystemGameObject = settings;
			settings.AddComponent<RagdollGame.CurrencySystem.CurrencyController>();
			settings.AddComponent<RagdollGame.ExperienceSystem.ExperienceController>();
			new GameObject("FlurryManager").AddComponent<FlurryManager>();
		}

		// GameCenterController, FacebookController and the music switch with its AudioSource; the
		// sound switch sits on each object that plays effects.
		private static (GameCenterController, FacebookController) BuildServices(string music)
		{
			GameCenterController gameCenter = new GameObject("GameCenterController").AddComponent<GameCenterController>();
			FacebookController facebook = new GameObject("FacebookController").AddComponent<FacebookController>();
			GameObject musicObject = new GameObject("MusicController");
			musicObject.AddComponent<AudioSource>().clip = new AudioClip { name = music };
			musicObject.AddComponent<MusicController>();
			return (gameCenter, facebook);
		}

		private static void BuildLoadingScene(string contentUrl)
		{
			BuildCommon();
			new GameObject("RoomAssetBundleLoader").AddComponent<AssetBundleLoaderController>().Type = AssetType.ROOM_TYPE;
			new GameObject("LightmapAssetBundleLoader").AddComponent<AssetBundleLoaderController>().Type = AssetType.LIGHTMAP_TYPE;
			new GameObject("CleanCache").AddComponent<CleanCache>();

			GameObject loading = new GameObject("Loading");
			DownloadAssets download = loading.AddComponent<DownloadAssets>();
			Set(download, "_serverPath", contentUrl);
			InternetController internet = loading.AddComponent<InternetController>();
			LoadingScreenController screen = Fill(loading.AddComponent<LoadingScreenController>());
			screen.InternetControllerComponent = internet;
			screen.DownloadAssetsComponent = download;
			for (int i = 0; i < screen.StepAmount; i++)
				screen.StepTextures.Add(Texture("Step" + i));
			LoaderProgressBar bar = loading.AddComponent<LoaderProgressBar>();
			Set(bar, "ProgressBarUIText", Make("ProgressText", loading.transform, Vector3.zero).AddComponent<Text>());
			Set(bar, "ProgressBarUIImage", Make("ProgressImage", loading.transform, Vector3.zero).AddComponent<Image>());
			Set(bar, "DownloadAssetsComponent", download);
		}

		public static GameObject Make(string name, Transform parent, Vector3 position)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent;
			go.transform.position = position;
			return go;
		}

		// A serialized field that the scene sets, private ones included.
		public static void Set(object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
		}

		public static Texture2D Texture(string name, int width = 256, int height = 128)
		{
			return new Texture2D(width, height) { name = name };
		}

		// A size function for Fill: art sizes by field name, the first prefix that matches, else
		// 256 x 128.
		private static Func<string, Texture2D> Sizes(params (string Prefix, int Width, int Height)[] sizes)
		{
			return field =>
			{
				foreach ((string prefix, int width, int height) in sizes)
					if (field.StartsWith(prefix))
						return Texture(field, width, height);
				return Texture(field);
			};
		}

		// Gives each empty asset field (texture, skin, clip, material) of the target a blank
		// placeholder named after the field, and fills its serializable classes and lists of them
		// the same way. size may give a texture's size by its field's name.
		public static T Fill<T>(T target, Func<string, Texture2D> size = null)
		{
			foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false))
					continue;
				object value = field.GetValue(target);
				Type type = field.FieldType;
				if (value == null || value is UnityEngine.Object o && o == null)
				{
					if (type == typeof(Texture2D) || type == typeof(Texture))
						field.SetValue(target, size?.Invoke(field.Name) ?? Texture(field.Name));
					else if (type == typeof(GUISkin) || type == typeof(AudioClip) || type == typeof(Material))
					{
						UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(type);
						asset.name = field.Name;
						field.SetValue(target, asset);
					}
				}
				else if (value is IList list && !(value is Array))
				{
					foreach (object item in list)
						if (item != null && item.GetType().IsSerializable && !(item is UnityEngine.Object) && !item.GetType().IsValueType)
							Fill(item, size);
				}
				else if (!type.IsValueType && type.IsSerializable && !(value is UnityEngine.Object) && !(value is string))
					Fill(value, size);
			}
			return target;
		}
	}
}
