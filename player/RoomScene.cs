// RoomScene: the camera, the running victim (master, ragdoll, fatality character) with the score,
// damage, fire and model systems, the five weapons with their swing paths, and the round's GUI,
// bonuses, input, video, services and sound switches.
//
// Layout: the victim runs left and right across x = -0.5..0.5 with its feet at y = 0.4, z = 0. The
// camera looks along +z from (0, 2.5, -2.5), the height WeaponAnimationController's tap correction
// assumes, so on a 1080 x 1920 screen the head lies in the vertical-kick band, the torso in the
// angular one and the legs in the horizontal one, and a swing path's root lands about 2.3 below the
// tapped point (1.25 for the angular correction): the paths below are drawn from there.
using System;
using System.Collections.Generic;
using AnimFollow;
using RagdollGame.AnimationSystem;
using RagdollGame.DamageSystem;
using RagdollGame.FatalitySystem;
using RagdollGame.GameCenterSystem;
using RagdollGame.InputSystem;
using RagdollGame.LoaderSystem;
using RagdollGame.Net;
using RagdollGame.ScoreSystem;
using RagdollGame.SoundSystem;
using RagdollGame.UISystem;
using RagdollGame.VideoSystem;
using RagdollGame.Weapon;
using RagdollGame.WeaponSystem;
using SWS;
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		// Bones: name, position above the feet, box size and score multiplier of its ragdoll part.
		private static readonly (string Name, Vector3 Position, Vector3 Size, float Multiplier)[] BodyParts =
		{
			("Head", new Vector3(0, 1.85f, 0), new Vector3(0.3f, 0.35f, 0.3f), 2f),
			("Spine", new Vector3(0, 1.4f, 0), new Vector3(0.5f, 0.55f, 0.3f), 1f),
			("Hips", new Vector3(0, 0.95f, 0), new Vector3(0.45f, 0.35f, 0.3f), 1f),
			("LeftArm", new Vector3(-0.35f, 1.45f, 0), new Vector3(0.15f, 0.5f, 0.15f), 0.8f),
			("RightArm", new Vector3(0.35f, 1.45f, 0), new Vector3(0.15f, 0.5f, 0.15f), 0.8f),
			("LeftHand", new Vector3(-0.4f, 1f, 0), new Vector3(0.15f, 0.4f, 0.15f), 0.6f),
			("RightHand", new Vector3(0.4f, 1f, 0), new Vector3(0.15f, 0.4f, 0.15f), 0.6f),
			("LeftLeg", new Vector3(-0.12f, 0.6f, 0), new Vector3(0.2f, 0.45f, 0.2f), 0.8f),
			("RightLeg", new Vector3(0.12f, 0.6f, 0), new Vector3(0.2f, 0.45f, 0.2f), 0.8f),
			("LeftFoot", new Vector3(-0.12f, 0.2f, 0), new Vector3(0.2f, 0.4f, 0.25f), 0.6f),
			("RightFoot", new Vector3(0.12f, 0.2f, 0), new Vector3(0.2f, 0.4f, 0.25f), 0.6f)
		};

		// The bones that burn, in FireAnimation's order: head, spine, hand, foot.
		private static readonly int[] FireBones = { 0, 1, 6, 10 };

		// Swing paths around the path root, in WeaponAnimationDataList's order (vertical, horizontal
		// left and right, angular left and right), with the weapon's rotation and swing angles. Each
		// starts clear of the body, so the weapon's jump to the start scores nothing.
		private static readonly (string Name, Vector3[] Points, Vector3 Rotation, float Start, float End)[] Swings =
		{
			("Vertical", new[] { new Vector3(0, 4.4f, -0.6f), new Vector3(0, 3f, 0), new Vector3(0, 1.4f, 0) }, new Vector3(0, 270, 270), 330, 210),
			("HorizontalLeft", new[] { new Vector3(-2.6f, 2.3f, -0.4f), new Vector3(0, 2.3f, 0), new Vector3(2.6f, 2.3f, -0.4f) }, new Vector3(0, 0, 270), 240, 120),
			("HorizontalRight", new[] { new Vector3(2.6f, 2.3f, -0.4f), new Vector3(0, 2.3f, 0), new Vector3(-2.6f, 2.3f, -0.4f) }, new Vector3(0, 0, 270), 120, 240),
			("AngularLeft", new[] { new Vector3(-1.6f, 2.85f, 0), new Vector3(0, 1.25f, 0), new Vector3(1f, 0.25f, 0) }, new Vector3(45, 0, 270), 240, 120),
			("AngularRight", new[] { new Vector3(1.6f, 2.85f, 0), new Vector3(0, 1.25f, 0), new Vector3(-1f, 0.25f, 0) }, new Vector3(-45, 0, 270), 120, 240)
		};

		// GameGUIController takes button heights from aspect ratios; these sizes keep the results
		// and pause buttons on screen and apart.
		private static readonly Func<string, Texture2D> RoomTexture = Sizes(
			("Three", 256, 256), ("Two", 256, 256), ("One", 256, 256), ("Go", 256, 256), ("Pause", 128, 128), ("Play", 128, 128),
			("WatchVideo", 128, 128), ("Restart", 128, 128), ("Home", 128, 128), ("Facebook", 128, 128), ("Youtube", 128, 128),
			("Leaderboards", 512, 64), ("BeatMyScore", 512, 64));

		private static void BuildRoomScene()
		{
			BuildCommon();
			GameObject camera = Make("Main Camera", null, new Vector3(0, 2.5f, -2.5f));
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>().fieldOfView = 90;

			// The victim: the master runs the path and carries the ragdoll, which AnimFollow would
			// pull after it; the fatality character stands in for both during a fatality.
			GameObject victim = new GameObject("Victim");
			BezierPathManager running = BezierPath("RunningPath", victim.transform, new Vector3(0, 0.4f, 0), new Vector3(0.5f, 0.4f, 0), new Vector3(0, 0.4f, 0), new Vector3(-0.5f, 0.4f, 0), new Vector3(0, 0.4f, 0));
			BezierPathManager fatalityPath = BezierPath("FatalityPath", victim.transform, new Vector3(0, 0.4f, 0.5f), new Vector3(0, 0.4f, 0));
			GameObject scoreObject = Make("Score", victim.transform, Vector3.zero);
			scoreObject.AddComponent<AudioSource>();
			scoreObject.AddComponent<SoundController>();
			Fill(scoreObject.AddComponent<HitSoundController>());
			ScoreController score = scoreObject.AddComponent<ScoreController>();
			score.BloodParticleSystem = Make("Blood", scoreObject.transform, Vector3.zero).AddComponent<ParticleSystem>();

			GameObject character = Make("Character", victim.transform, Vector3.zero);
			GameObject master = Make("Master", character.transform, new Vector3(0, 0.4f, 0));
			bezierMove run = master.AddComponent<bezierMove>();
			run.pathContainer = running;
			run.loopType = bezierMove.LoopType.loop;
			run.speed = 8;
			Animator animator = master.AddComponent<Animator>();
			Transform[] masterBones = Bones(master.transform, null);
			GameObject ragdoll = Make("Ragdoll", master.transform, master.transform.position);
			ragdoll.AddComponent<AudioSource>();
			ragdoll.AddComponent<SoundController>();
			RagdollControl_AF ragdollControl = ragdoll.AddComponent<RagdollControl_AF>();
			ragdoll.AddComponent<AnimFollow_AF>();
			Fill(ragdoll.AddComponent<GetupSoundController>());
			Transform[] parts = Bones(ragdoll.transform, score);
			GameObject headBlood = Make("HeadBlood", parts[0], parts[0].position);
			headBlood.AddComponent<ParticleSystem>();
			headBlood.SetActive(false);

			GameObject fatalityCharacter = Make("FatalityCharacter", victim.transform, new Vector3(0, 0.4f, 0));
			GameObject fatalityMaster = Make("FatalityMaster", fatalityCharacter.transform, fatalityCharacter.transform.position);
			GameObject fatalityRagdoll = Make("FatalityRagdoll", fatalityCharacter.transform, fatalityCharacter.transform.position);
			Bones(fatalityMaster.transform, null);
			Bones(fatalityRagdoll.transform, score);
			fatalityCharacter.SetActive(false);

			ModelLoaderController models = Make("ModelLoader", victim.transform, Vector3.zero).AddComponent<ModelLoaderController>();
			Models(master.transform, models.MasterModelList);
			Models(ragdoll.transform, models.RagdollModelList);
			Models(fatalityMaster.transform, models.FatalityMasterModelList);
			Models(fatalityRagdoll.transform, models.FatalityRagdollModelList);

			GameObject damageObject = Make("VisualDamage", victim.transform, Vector3.zero);
			damageObject.AddComponent<AudioSource>();
			damageObject.AddComponent<SoundController>();
			VisualDamageController damage = damageObject.AddComponent<VisualDamageController>();
			foreach (string name in Victims)
			{
				damage.VictimScreams.Add(Fill(new VisualDamageController.VictimScream()));
				damage.Victims.Add(new Material { name = name, mainTexture = Texture(name + "0") });
			}

			FireAnimation fire = Make("Fire", victim.transform, Vector3.zero).AddComponent<FireAnimation>();
			fire.RagdollControl_AFComponent = ragdollControl;
			FireAnimation.FireParticleSystem[] fires = { fire.HeadFireParticleSystem, fire.SpineFireParticleSystem, fire.HandFireParticleSystem, fire.FootFireParticleSystem };
			for (int i = 0; i < fires.Length; i++)
			{
				fires[i].MasterTransform = masterBones[FireBones[i]];
				fires[i].RagdollTransform = parts[FireBones[i]];
				fires[i].BaseGameObject = Make(parts[FireBones[i]].name + "Fire", fire.transform, parts[FireBones[i]].position);
				fires[i].BaseFire = Particles("BaseFire", fires[i].BaseGameObject.transform);
				fires[i].CenterFire = Particles("CenterFire", fires[i].BaseGameObject.transform);
				fires[i].Smoke = Particles("Smoke", fires[i].BaseGameObject.transform);
				fires[i].Sparks = Particles("Sparks", fires[i].BaseGameObject.transform);
			}

			// Services, input and sound switches.
			GesturesController gestures = new GameObject("GesturesController").AddComponent<GesturesController>();
			new GameObject("InputController").AddComponent<InputController>();
			VideoController video = new GameObject("VideoController").AddComponent<VideoController>();
			(GameCenterController gameCenter, FacebookController facebook) = BuildServices("RoomMusic");
			new GameObject("LightmapABLoader").AddComponent<LightmapABLoaderController>();

			GameObject guiObject = new GameObject("GameGUI");
			guiObject.AddComponent<AudioSource>();
			guiObject.AddComponent<SoundController>();
			GameGUIController gui = Fill(guiObject.AddComponent<GameGUIController>(), RoomTexture);
			gui.ScoreControllerComponent = score;
			gui.GesturesControllerCompenent = gestures;
			gui.HitSoundControllerComponent = scoreObject.GetComponent<HitSoundController>();
			gui.BezierMoveComponent = run;
			gui.RagdollControl_AFComponent = ragdollControl;
			gui.VisualDamageControllerComponent = damage;
			gui.VideoControllerComponent = video;
			gui.GameCenterControllerComponent = gameCenter;
			gui.InviteManagerComponent = facebook;
			gui.CustomAnimator = animator;

			GameObject fatalityObject = new GameObject("FatalityController");
			FatalityController fatality = Fill(fatalityObject.AddComponent<FatalityController>());
			gui.FatalityControllerComponent = fatality;
			fatality.GameGUIControllerComponent = gui;
			fatality.EnergyBarComponent = fatalityObject.AddComponent<EnergyBar>();
			fatality.EnergyBarRendererComponent = fatalityObject.AddComponent<EnergyBarToolkit.EnergyBarRenderer>();
			fatality.RagdollControl_AFComponent = ragdollControl;
			fatality.CharacterMasterGameObject = master;
			fatality.CharacterGameObject = character;
			fatality.FatalityGameObject = fatalityCharacter;
			fatality.SpineGameoObject = parts[1].gameObject;
			fatality.HeadBloodGameObject = headBlood;
			fatality.RunningBezierPathManagerComponent = running;
			fatality.FatalityBezierPathManagerComponent = fatalityPath;

			// Weapons 0-3 swing from their idle pose (WeaponAnimationController's reset pose) along
			// five paths under their own path root. Weapon 4 is the torch itself: BlowTorchController
			// casts its ray along its own object's forward axis, so it turns the object it sits on,
			// placed below the camera so that a pointer held on the victim aims the ray at the body.
			WeaponLoaderController weapons = new GameObject("WeaponLoader").AddComponent<WeaponLoaderController>();
			for (int id = 0; id < 4; id++)
			{
				GameObject weapon = Make(WeaponNames[id], weapons.transform, new Vector3(0, 2, -6.5f));
				weapon.tag = "Weapon";
				weapon.transform.rotation = Quaternion.Euler(0, 270, 270);
				weapon.AddComponent<MeshRenderer>();
				weapon.AddComponent<Collider>().size = new Vector3(0.5f, 0.5f, 0.5f);
				weapon.AddComponent<Rigidbody>();
				weapon.AddComponent<bezierMove>().loopType = bezierMove.LoopType.pingPong;
				WeaponAnimationController swing = weapon.AddComponent<WeaponAnimationController>();
				swing.FatalityControllerComponent = fatality;
				swing.GameGUIControllerComponent = gui;
				swing.CharacterRagdollGameObject = ragdoll;
				swing.WeaponRootPathGameObject = Make(WeaponNames[id] + " Paths", weapons.transform, Vector3.zero);
				foreach ((string name, Vector3[] points, Vector3 rotation, float start, float end) in Swings)
					swing.WeaponAnimationDataList.Add(new WeaponAnimationController.WeaponAnimationData
					{
						Path = BezierPath(name, swing.WeaponRootPathGameObject.transform, points),
						InitRotation = rotation,
						AngleStart = start,
						AngleEnd = end
					});
				weapon.AddComponent<SimpleWeaponController>().WeaponID = id;
				weapon.AddComponent<WeaponCollisionController>();
				weapons.WeaponList.Add(weapon);
				if (id == 0)
					fatality.WeaponAnimationControllerComponent = swing;
			}
			GameObject torch = Make(WeaponNames[4], weapons.transform, new Vector3(0, 1.7f, -1.6f));
			torch.AddComponent<MeshRenderer>();
			BlowTorchController blowTorch = torch.AddComponent<BlowTorchController>();
			blowTorch.ScoreControllerComponent = score;
			blowTorch.BlowTorchGameObject = torch;
			blowTorch.FireThrowerGameObject = Make("FireThrower", torch.transform, torch.transform.position + new Vector3(0, 0, 0.3f));
			blowTorch.FireThrowerParticleSystem = blowTorch.FireThrowerGameObject.AddComponent<ParticleSystem>();
			blowTorch.CenterFireParticleSystem = Particles("CenterFire", blowTorch.FireThrowerGameObject.transform);
			blowTorch.GasParticleSystem = Particles("Gas", blowTorch.FireThrowerGameObject.transform);
			blowTorch.SparksParticleSystem = Particles("Sparks", blowTorch.FireThrowerGameObject.transform);
			// Two ticks a second, strong enough that the fire reaches the foot (4 x FireDamageLimit)
			// within a round in every room, yet one tick never jumps a whole fire band.
			blowTorch.DamageFrequency = 2;
			blowTorch.DamageMultipler = 10;
			weapons.WeaponList.Add(torch);
		}

		// A path whose waypoints are its children, at points around the parent.
		private static BezierPathManager BezierPath(string name, Transform parent, params Vector3[] points)
		{
			GameObject path = Make(name, parent, parent.position);
			for (int i = 0; i < points.Length; i++)
				Make("Waypoint " + i, path.transform, parent.position + points[i]);
			return path.AddComponent<BezierPathManager>();
		}

		// A body's bones above the parent (the feet); with a score controller they are ragdoll parts
		// that score the hits they take.
		private static Transform[] Bones(Transform parent, ScoreController score)
		{
			Transform[] bones = new Transform[BodyParts.Length];
			for (int i = 0; i < BodyParts.Length; i++)
			{
				GameObject bone = Make(BodyParts[i].Name, parent, parent.position + BodyParts[i].Position);
				bones[i] = bone.transform;
				if (score == null)
					continue;
				bone.tag = "Player";
				bone.AddComponent<Collider>().size = BodyParts[i].Size;
				bone.AddComponent<Rigidbody>();
				ScorePartController part = bone.AddComponent<ScorePartController>();
				part.ScoreConrtollerComponent = score;
				part.Multiplier = BodyParts[i].Multiplier;
			}
			return bones;
		}

		// The six placeholder victims (body and head) of one model list, hidden until the loader
		// shows the chosen one.
		private static void Models(Transform parent, List<ModelLoaderController.ModelGroup> list)
		{
			foreach (string victim in Victims)
			{
				ModelLoaderController.ModelGroup group = new ModelLoaderController.ModelGroup { Body = Make(victim + " Body", parent, parent.position), Head = Make(victim + " Head", parent, parent.position) };
				group.Body.SetActive(false);
				group.Head.SetActive(false);
				list.Add(group);
			}
		}

		private static ParticleSystem Particles(string name, Transform parent)
		{
			return Make(name, parent, parent.position).AddComponent<ParticleSystem>();
		}
	}
}
