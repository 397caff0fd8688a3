/*
 * Holds shared game settings and runtime state as public fields on one component. Other scripts
 * reach it by finding the scene object named "SettingsController" and then read or write its
 * fields directly. Start fills the list fields: initial transforms for the level, camera and light
 * systems, purchase flags, weapon price tiers, and score coefficients for rooms, weapons and
 * bonuses. Those lists stay empty until Start has run, so code that reads them in an earlier Awake
 * sees no entries. The victim, room and weapon selections are plain int ids, returned by small
 * getters.
 */
namespace RagdollGame.SettingsSystem
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	using Random = UnityEngine.Random;

	public class SettingsController : MonoBehaviour
	{
		// Active victim id ('Barak', 'Justin', etc)
		public int ActiveVictim = 0;

		/// <summary>
		/// Selected room id, 0 by default; the room lists filled in Start each have four entries,
		/// at positions 0 to 3.
		/// </summary>
		public int ActiveRoom = 0;

		// Active weapon. By default, weapon id is equal to '4' (Fire Hands)
		public int ActiveWeapon = 4;

		// Duration of gameplay in seconds
		public int GameplayDuration = 30;

		public int CriticalDamageAmount = 0;

		public int FireDamageLimit = 30000;

		public int PlayerExperience = 0;

		public int PlayerExperienceLastRecord = 0;

		public int StartCoinsValue = 150;

		public int PlayerCoins = 0;

		public int FatalityValue = 0;

		public int CurrentScore = 0;

		public int FireDamage = 0;

		public bool IsRecordingVideo = false;

		public bool IsLoading = false;

		public bool IsStarted = false;

		public bool IsFinished = false;

		public bool IsHeadExploded = false;

		public bool IsPaused = false;

		public bool IsSoundEnable = true;

		public bool IsShareVideo = false;

		public bool IsHideHead = false;

		public bool IsBillingManagerInited = false;

		public bool IsWeaponReactivate = false;

		public bool IsRoomAssetLoaded = false;

		public bool IsLightmapAssetLoaded = false;

		public bool IsRoomAssetAllowLoading = false;

		public bool IsLightmapAssetAllowLoading = false;

		public bool IsRoomAssetUnload = false;

		public bool IsLightmapAssetUnload = false;

		public bool SlowMotionActivated = false;

		public bool RapidHitsActivated = false;

		public bool FatalityActivated = false;

		public bool SlowMotionStarted = false;

		public bool RapidHitsStarted = false;

		public bool FatalityStarted = false;

		public bool FatalityFirstSwipe = false;

		public bool FatalitySecondSwipe = false;

		public bool FatalityThirdSwipe = false;

		public bool SoundsEnabled = true;

		public bool MusicEnabled = true;

		/// <summary>
		/// Each of these three file names begins with a slash, so it can follow a directory path by
		/// plain string concatenation.
		/// </summary>
		public string CurrencyFileName = "/currency.txt";

		public string ExperienceFileName = "/experience.txt";

		public string ExperienceLastRecordFileName = "/experienceLastRecord.txt";

		public string ResourcesRoomScenePathPrefix = "Prefabs/RoomScene/Room0";

		public string ResourcesRoomScenePathPostfix = "/";

		public string LevelSystemPathPrefix = "LevelSystem [Room0";

		public string LevelSystemPathPostfix = "]";

		public string CameraSystemPathPrefix = "CameraSystem [Room0";

		public string CameraSystemPathPostfix = "]";

		public string LightSystemPathPrefix = "LightSystem [Room0";

		public string LightSystemPathPostfix = "]";

		public string VictimTexturePathPrefix = "Textures/Victims/";

		public string AnjelinaTextureName = "Angelina";

		public string BarakTextureName = "Barak";

		public string TonyTextureName = "Tony";

		public string JustinTextureName = "Justin";

		public string KimTextureName = "Kim";

		public string FlaydTextureName = "Flayd";

		public string AndroidApplicationName = "Smack a Celebrity";

		public string AndroidBundeleID = "com.renlavo.smackacelebrity2";

		public string AndroidApplicationID = "YOUR_ANDROID_APPLICATION_ID";

		public string AndroidLeaderboardName = "leaderboard_high_scores";

		public string AndroidLeaderboardID = "YOUR_ANDROID_LEADERBOARD_ID";

		public string AndroidIncrementalAchievementID = "YOUR_ANDROID_ACHIEVEMENT_ID";

		public string AndroidBase64EncodedPublicKey = 
			"YOUR_BASE64_ENCODED_PUBLIC_KEY";

		// Store initial transforms of level assets
		public List<InitTransform> LevelSystemInitTransforms = new List<InitTransform>();

		// Store initial transforms of camera assets
		public List<InitTransform> CameraSystemInitTransforms = new List<InitTransform>();

		// Store initial transforms of light assets
		public List<InitTransform> LightSystemInitTransforms = new List<InitTransform>();

		/// <summary>
		/// Start appends six victim flags, four room flags and five weapon flags, and every one is
		/// true.
		/// </summary>
		public List<bool> IsPurchasedVictims = new List<bool>();

		public List<bool> IsPurchasedRooms = new List<bool>();

		public List<bool> IsPurchasedWeapons = new List<bool>();

		/// <summary>
		/// Five entries, in the same positions as IsPurchasedWeapons; entry i holds the price tier
		/// that Start gives that position.
		/// </summary>
		public List<PriceType> IsPurchasedWeaponsPriceType = new List<PriceType>();

		// Screen limit for visible hit 
		public float VerticalKickScreenLimit = 3f / 8f;

		// Angular limit for visible hit
		public float AngularKickScreenLimit = 0.2f;

		// Store the score coeff for each room
		public List<float> RoomsScoreCoeffs = new List<float>();

		// Store the score coeff for each weapon
		public List<float> WeaponScoreCoeffs = new List<float>();

		// Store the score coeff for each bonus
		public List<float> BonusScoreCoeffs = new List<float>();

		// Store the score coeff for rcord video prize
		public float RecordingVideoScoreCoeff;


		/// <summary>
		/// Every list here is filled only by Add, so entries land after anything already in the
		/// list, such as values serialized in the Inspector, and that would shift every position
		/// this code relies on.
		/// </summary>
		private void Start()
		{
			// Store initial transofrms of ROOM 1 objects
			this.LevelSystemInitTransforms.Add(this.InitCustomInitTransform());
			this.LevelSystemInitTransforms.Add(this.InitCustomInitTransform());
			// Only position 2 of the level list is moved, to x 9 and z -2.56 and turned 270
			// degrees about y; the other three stay at the origin unrotated.
			this.LevelSystemInitTransforms.Add(this.InitCustomInitTransform(new Vector3(9, 0, -2.56f), Quaternion.Euler(0, 270, 0)));
			this.LevelSystemInitTransforms.Add(this.InitCustomInitTransform());

			this.CameraSystemInitTransforms.Add(this.InitCustomInitTransform());
			this.CameraSystemInitTransforms.Add(this.InitCustomInitTransform());
			// Camera positions 2 and 3 both take that same offset and turn, while all four light
			// entries below stay at the origin.
			this.CameraSystemInitTransforms.Add(this.InitCustomInitTransform(new Vector3(9, 0, -2.56f), Quaternion.Euler(0, 270, 0)));
			this.CameraSystemInitTransforms.Add(this.InitCustomInitTransform(new Vector3(9, 0, -2.56f), Quaternion.Euler(0, 270, 0)));

			this.LightSystemInitTransforms.Add(this.InitCustomInitTransform());
			this.LightSystemInitTransforms.Add(this.InitCustomInitTransform());
			this.LightSystemInitTransforms.Add(this.InitCustomInitTransform());
			this.LightSystemInitTransforms.Add(this.InitCustomInitTransform());

			//******************************
			// Init "Is purchased" lists.
			//******************************

			// Init victims purchase state
			this.IsPurchasedVictims.Add(true);
			this.IsPurchasedVictims.Add(true);
			this.IsPurchasedVictims.Add(true);
			this.IsPurchasedVictims.Add(true);
			this.IsPurchasedVictims.Add(true);
			this.IsPurchasedVictims.Add(true);

			// Init rooms purchase state
			this.IsPurchasedRooms.Add(true);
			this.IsPurchasedRooms.Add(true);
			this.IsPurchasedRooms.Add(true);
			this.IsPurchasedRooms.Add(true);

			// Init weapons purchase state
			this.IsPurchasedWeapons.Add(true);
			this.IsPurchasedWeapons.Add(true);
			this.IsPurchasedWeapons.Add(true);
			this.IsPurchasedWeapons.Add(true);
			this.IsPurchasedWeapons.Add(true);

			// Init weapons price
			this.IsPurchasedWeaponsPriceType.Add(PriceType.NO_PRICE);
			// Positions 0 and 1 are NO_PRICE, 2 and 3 are ONE_DOLLAR and 4 is ONE_AND_HALF_DOLLAR,
			// so the default ActiveWeapon of 4 is the last entry.
			this.IsPurchasedWeaponsPriceType.Add(PriceType.NO_PRICE);
			this.IsPurchasedWeaponsPriceType.Add(PriceType.ONE_DOLLAR);
			this.IsPurchasedWeaponsPriceType.Add(PriceType.ONE_DOLLAR);
			this.IsPurchasedWeaponsPriceType.Add(PriceType.ONE_AND_HALF_DOLLAR);


			//******************************
			// Init score coeffs.
			//******************************

			// Init rooms coeffs
			this.RoomsScoreCoeffs.Add(1.56f);
			// Room coefficients are not ordered: position 2 has the largest (3.0) and position 1
			// the smallest (1.03).
			this.RoomsScoreCoeffs.Add(1.03f);
			this.RoomsScoreCoeffs.Add(3.0f);
			this.RoomsScoreCoeffs.Add(2.1f);

			// Init weapons coeffs
			this.WeaponScoreCoeffs.Add(1.0f);
			// Weapon coefficients rise with position, 1.0, 1.0, 2.0, 2.5, 4.0, so the two NO_PRICE
			// weapons share the lowest value.
			this.WeaponScoreCoeffs.Add(1.0f);
			this.WeaponScoreCoeffs.Add(2.0f);
			this.WeaponScoreCoeffs.Add(2.5f);
			this.WeaponScoreCoeffs.Add(4.0f);

			// Init bonus coeffs
			this.BonusScoreCoeffs.Add(1.5f);
			this.BonusScoreCoeffs.Add(2.5f);
			this.BonusScoreCoeffs.Add(10.0f);

			// Init recording video prize
			this.RecordingVideoScoreCoeff = 1.5f;
		}

		
		/// <summary>
		/// The getters return the fields with no range check against the lists filled in Start.
		/// </summary>
		public int GetActiveVictimID()
		{
			return this.ActiveVictim;
		}


		public int GetActiveRoomID()
		{
			return this.ActiveRoom;
		}


		public int GetActiveWeaponID()
		{
			return this.ActiveWeapon;
		}


		/// <summary>
		/// Returns a new instance on each call, so list entries never share one object and editing
		/// one entry leaves the others unchanged.
		/// </summary>
		private InitTransform InitCustomInitTransform(Vector3 position, Quaternion rotation)
		{
			return new InitTransform()
			{
				Position = position,
				Rotation = rotation
			};
		}


		/// <summary>
		/// Gives origin and identity rotation, the same values the InitTransform field initializers
		/// already hold.
		/// </summary>
		private InitTransform InitCustomInitTransform()
		{
			return this.InitCustomInitTransform(Vector3.zero, Quaternion.identity);
		}

		/// <summary>
		/// Marked serializable so that Unity can show and save the InitTransform lists in the
		/// Inspector.
		/// </summary>
		[Serializable]
		public class InitTransform {
			public Vector3 Position = Vector3.zero;
			public Quaternion Rotation = Quaternion.identity;
		}
	}
}
