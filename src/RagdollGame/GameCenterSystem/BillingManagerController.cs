/*
 * Maps nine Google Play in-app product SKUs onto the unlock flags of a shared SettingsController:
 * victims at indices 2 to 5, rooms at 2 and 3, weapons at 2 to 4. Init registers the SKUs and
 * event handlers, then calls loadStore. A successful setup event chains to a product-details
 * request, and a successful reply runs UpdateStoreData, which sets the flags for owned products,
 * before isInited turns true. Purchase and consume events flip the same flags through two parallel
 * switches. All state is static, so Init must set the settings reference before any billing event
 * arrives.
 */
using UnityEngine;

namespace RagdollGame.GameCenterSystem
{
	/// <summary>
	/// Every member is static, so callers use the class directly and never need an instance or a
	/// scene object carrying this component.
	/// </summary>
	public class BillingManagerController : MonoBehaviour
	{
		
				/// <summary>
				/// Found by the object name "SettingsController" in Init and ResetPurchases. It
				/// stays null until one of those runs, so a handler that fires earlier throws
				/// NullReferenceException at its first flag write.
				/// </summary>
				private static SettingsSystem.SettingsController _settingsControllerComponent = null;


				/// <summary>
				/// The SKU strings must stay const because they are used as case labels in the
				/// switches below. Each one also has a fixed flag index, repeated in
				/// ResetPurchases, both switches and UpdateStoreData.
				/// </summary>
				public const string AndroidInAppVictimRonyTomo = "victim_rony_tomo";
				public const string AndroidInAppVictimJusNBeaver = "victim_jus_n_beaver";
				public const string AndroidInAppVictimKamKarSelfie = "victim_kam_kar_selfie";
				public const string AndroidInAppVictimLoydFeatherweather = "victim_loyd_featherweather";
				public const string AndroidInAppRoomSpaceship = "room_spaceship";
				public const string AndroidInAppRoomRuinedCity = "room_ruined_city";
				public const string AndroidInAppWeaponCrowbar = "weapon_crowbar";
				public const string AndroidInAppWeaponHatchet = "weapon_hatchet";
				public const string AndroidInAppWeaponBlowtorch = "weapon_blowtorch";

				public const string base64EncodedPublicKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

				/// <summary>
				/// Becomes true only after both setup and product retrieval succeed, and nothing
				/// here resets it.
				/// </summary>
				private static bool _isInited = false;
				/// <summary>
				/// Keeps a second Init call from registering the SKUs and the three listeners again
				/// and from calling loadStore again.
				/// </summary>
				private static bool ListnersAdded = false;

				public static void Init ()
				{
						Debug.Log ("INFO: Init BillingManagerController");
			// The lookup runs before the guard, so every call refreshes the reference, for example
			// after a new scene brings a new SettingsController. If no object has that name,
			// GameObject.Find returns null and GetComponent throws.
			_settingsControllerComponent = GameObject.Find("SettingsController").GetComponent<SettingsSystem.SettingsController>();
						if (ListnersAdded) {
								return;
						}
			SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct (AndroidInAppVictimRonyTomo);
			SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct (AndroidInAppVictimJusNBeaver);
			SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct (AndroidInAppVictimKamKarSelfie);
			SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct (AndroidInAppVictimLoydFeatherweather);
			SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct (AndroidInAppRoomSpaceship);
			SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct (AndroidInAppRoomRuinedCity);
			SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct (AndroidInAppWeaponCrowbar);
			SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct (AndroidInAppWeaponHatchet);
			SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct (AndroidInAppWeaponBlowtorch);
						// The handlers are registered before loadStore so that the setup result,
						// delivered through on_billing_setup_finished, has a listener waiting.
						SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener ("on_product_purchased", new DataEventHandlerFunction (OnProductPurchased));
						SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener ("on_product_consumed", new DataEventHandlerFunction (OnProductConsumed));
						SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener ("on_billing_setup_finished", new DataEventHandlerFunction (OnBillingConnected));
						SA_Singleton<AndroidInAppPurchaseManager>.instance.loadStore (base64EncodedPublicKey);
						// Set only after every step has run, so an exception partway leaves the
						// flag false and a later call repeats the whole sequence.
						ListnersAdded = true;
				}

				/// <summary>
				/// Sets all nine local unlock flags back to false, using the same index layout the
				/// handlers use. Indices 0 and 1 of each array are never touched, so anything
				/// stored there survives a reset.
				/// </summary>
				public static void ResetPurchases ()
				{
			_settingsControllerComponent = GameObject.Find("SettingsController").GetComponent<SettingsSystem.SettingsController>();

			consume (AndroidInAppVictimRonyTomo);
			consume (AndroidInAppVictimJusNBeaver);
			consume (AndroidInAppVictimKamKarSelfie);
			consume (AndroidInAppVictimLoydFeatherweather);
			consume (AndroidInAppRoomSpaceship);
			consume (AndroidInAppRoomRuinedCity);
			consume (AndroidInAppWeaponCrowbar);
			consume (AndroidInAppWeaponHatchet);
			consume (AndroidInAppWeaponBlowtorch);

			// These are victim slots 2 to 5, matching the four victim SKUs in declaration order;
			// rooms and weapons below follow the same order.
			_settingsControllerComponent.IsPurchasedVictims [2] = false;
			_settingsControllerComponent.IsPurchasedVictims [3] = false;
			_settingsControllerComponent.IsPurchasedVictims [4] = false;
			_settingsControllerComponent.IsPurchasedVictims [5] = false;
			
			_settingsControllerComponent.IsPurchasedRooms [2] = false;
			_settingsControllerComponent.IsPurchasedRooms [3] = false;

		        _settingsControllerComponent.IsPurchasedWeapons [2] = false;
			_settingsControllerComponent.IsPurchasedWeapons [3] = false;
			_settingsControllerComponent.IsPurchasedWeapons [4] = false;
				}

				/// <summary>
				/// Returns at once; the result arrives later through the on_product_purchased event
				/// and OnProductPurchased.
				/// </summary>
				public static void purchase (string SKU)
				{
						SA_Singleton<AndroidInAppPurchaseManager>.instance.purchase (SKU);
				}

				public static void consume (string SKU)
				{
				}

				/// <summary>
				/// Callers can poll this to know whether store data has been loaded and the flags
				/// reflect owned products.
				/// </summary>
				public static bool isInited {
						get {
								return _isInited;
						}
				}

				/// <summary>
				/// Turns a completed purchase into one unlock flag plus one analytics event
				/// carrying the SKU. For example, "room_ruined_city" logs Item_ITEM_Purchased and
				/// sets IsPurchasedRooms[3] to true. An SKU not listed matches no case, so nothing
				/// is logged or changed.
				/// </summary>
				private static void OnProcessingPurchasedProduct (GooglePurchaseTemplate purchase)
				{
			switch (purchase.SKU) {
			case AndroidInAppVictimRonyTomo:
				RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Item_ITEM_Purchased.ToString(), purchase.SKU);
				_settingsControllerComponent.IsPurchasedVictims [2] = true;
				break;
			case AndroidInAppVictimJusNBeaver:
				RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Item_ITEM_Purchased.ToString(), purchase.SKU);
				_settingsControllerComponent.IsPurchasedVictims [3] = true;
				break;
			case AndroidInAppVictimKamKarSelfie:
				RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Item_ITEM_Purchased.ToString(), purchase.SKU);
				_settingsControllerComponent.IsPurchasedVictims [4] = true;
				break;
			case AndroidInAppVictimLoydFeatherweather:
				RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Item_ITEM_Purchased.ToString(), purchase.SKU);
				_settingsControllerComponent.IsPurchasedVictims [5] = true;
				break;
			case AndroidInAppRoomSpaceship:
				RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Item_ITEM_Purchased.ToString(), purchase.SKU);
				_settingsControllerComponent.IsPurchasedRooms [2] = true;
				break;
			case AndroidInAppRoomRuinedCity:
				RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Item_ITEM_Purchased.ToString(), purchase.SKU);
				_settingsControllerComponent.IsPurchasedRooms [3] = true;
				break;
			case AndroidInAppWeaponCrowbar:
				RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Item_ITEM_Purchased.ToString(), purchase.SKU);
				_settingsControllerComponent.IsPurchasedWeapons [2] = true;
				break;
			case AndroidInAppWeaponHatchet:
				RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Item_ITEM_Purchased.ToString(), purchase.SKU);
				_settingsControllerComponent.IsPurchasedWeapons [3] = true;
				break;
			case AndroidInAppWeaponBlowtorch:
				RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Item_ITEM_Purchased.ToString(), purchase.SKU);
				_settingsControllerComponent.IsPurchasedWeapons [4] = true;
				break;
			}
				}

				/// <summary>
				/// Uses the same SKU-to-index table as the purchase switch but logs
				/// Item_ITEM_Restored. A consumed "weapon_hatchet" sets IsPurchasedWeapons[3] to
				/// true rather than clearing it.
				/// </summary>
				private static void OnProcessingConsumeProduct (GooglePurchaseTemplate purchase)
				{
			switch (purchase.SKU) {
			case AndroidInAppVictimRonyTomo:
				RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Item_ITEM_Restored.ToString(), purchase.SKU);
				_settingsControllerComponent.IsPurchasedVictims [2] = true;
				break;
			case AndroidInAppVictimJusNBeaver:
				RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Item_ITEM_Restored.ToString(), purchase.SKU);
				_settingsControllerComponent.IsPurchasedVictims [3] = true;
				break;
			case AndroidInAppVictimKamKarSelfie:
				RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Item_ITEM_Restored.ToString(), purchase.SKU);
				_settingsControllerComponent.IsPurchasedVictims [4] = true;
				break;
			case AndroidInAppVictimLoydFeatherweather:
				RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Item_ITEM_Restored.ToString(), purchase.SKU);
				_settingsControllerComponent.IsPurchasedVictims [5] = true;
				break;
			case AndroidInAppRoomSpaceship:
				RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Item_ITEM_Restored.ToString(), purchase.SKU);
				_settingsControllerComponent.IsPurchasedRooms [2] = true;
				break;
			case AndroidInAppRoomRuinedCity:
				RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Item_ITEM_Restored.ToString(), purchase.SKU);
				_settingsControllerComponent.IsPurchasedRooms [3] = true;
				break;
			case AndroidInAppWeaponCrowbar:
				RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Item_ITEM_Restored.ToString(), purchase.SKU);
				_settingsControllerComponent.IsPurchasedWeapons [2] = true;
				break;
			case AndroidInAppWeaponHatchet:
				RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Item_ITEM_Restored.ToString(), purchase.SKU);
				_settingsControllerComponent.IsPurchasedWeapons [3] = true;
				break;
			case AndroidInAppWeaponBlowtorch:
				RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Item_ITEM_Restored.ToString(), purchase.SKU);
				_settingsControllerComponent.IsPurchasedWeapons [4] = true;
				break;
			}
				}

				/// <summary>
				/// Expects a BillingResult in e.data; any other payload makes `as` yield null, and
				/// reading isSuccess then throws. Failures only log the store message under
				/// Item_ITEM_NotPurchased and leave the flags alone.
				/// </summary>
				private static void OnProductPurchased (CEvent e)
				{
						var result = e.data as BillingResult;
						if (result.isSuccess) {
								OnProcessingPurchasedProduct (result.purchase);

						} else {
				RagdollGame.SDKIntegrationSystem.FlurryManager.LogEvent(RagdollGame.SDKIntegrationSystem.FlurryManager.EventList.Item_ITEM_NotPurchased.ToString(), result.message);
						}
						// Runs for both outcomes, so every purchase reply leaves a log line with
						// its response code.
						Debug.Log ("Purchased Responce: " + result.response.ToString () + " " + result.message);
				}

				/// <summary>
				/// A failed consume is only logged; no flag changes and no analytics event is sent.
				/// </summary>
				private static void OnProductConsumed (CEvent e)
				{
						var result = e.data as BillingResult;
						if (result.isSuccess) {
								OnProcessingConsumeProduct (result.purchase);
				
						}
						
				
						Debug.Log ("Cousume Responce: " + result.response.ToString () + " " + result.message);
				}

				/// <summary>
				/// Removes itself first, so it handles a single setup result. On failure _isInited
				/// stays false, and nothing here retries, because ListnersAdded stops Init from
				/// calling loadStore again.
				/// </summary>
				private static void OnBillingConnected (CEvent e)
				{
						var result = e.data as BillingResult;
						SA_Singleton<AndroidInAppPurchaseManager>.instance.removeEventListener ("on_billing_setup_finished", new DataEventHandlerFunction (OnBillingConnected));
						if (result.isSuccess) {
								// The listener is added before retrieveProducDetails so the
								// completion event cannot arrive without a handler. The event name
								// must match the dispatched string exactly.
								SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener ("on_retrieve_produc_finished", new DataEventHandlerFunction (OnRetriveProductsFinised));
								SA_Singleton<AndroidInAppPurchaseManager>.instance.retrieveProducDetails ();
						}

			Debug.Log ("Connection Responce: " + result.response.ToString () + " " + result.message);
				}

				/// <summary>
				/// One-shot like OnBillingConnected. The flags are updated before _isInited is set,
				/// so anyone polling isInited sees the restored ownership state.
				/// </summary>
				private static void OnRetriveProductsFinised (CEvent e)
				{
			var result = e.data as BillingResult;
						SA_Singleton<AndroidInAppPurchaseManager>.instance.removeEventListener ("on_retrieve_produc_finished", new DataEventHandlerFunction (OnRetriveProductsFinised));


			if(result.isSuccess) {
				UpdateStoreData();
				_isInited = true;
			}



				}
				
				/// <summary>
				/// Asks the store inventory about each SKU and only ever sets flags to true. A
				/// product missing from the inventory leaves its current flag as it is, including
				/// one set earlier in this session.
				/// </summary>
				private static void UpdateStoreData ()
				{

			if(SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased(AndroidInAppVictimRonyTomo)) {
						consume(AndroidInAppVictimRonyTomo);
				_settingsControllerComponent.IsPurchasedVictims [2] = true;
			}



			if(SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased(AndroidInAppVictimJusNBeaver)) {
				consume(AndroidInAppVictimJusNBeaver);
				_settingsControllerComponent.IsPurchasedVictims [3] = true;
			}


			if(SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased(AndroidInAppVictimKamKarSelfie)) {
				consume(AndroidInAppVictimKamKarSelfie);
				_settingsControllerComponent.IsPurchasedVictims [4] = true;
			}


			if(SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased(AndroidInAppVictimLoydFeatherweather)) {
				consume(AndroidInAppVictimLoydFeatherweather);
				_settingsControllerComponent.IsPurchasedVictims [5] = true;
			}



			if(SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased(AndroidInAppRoomSpaceship)) {
				consume(AndroidInAppRoomSpaceship);
				_settingsControllerComponent.IsPurchasedRooms [2] = true;
			}




			if(SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased(AndroidInAppRoomRuinedCity)) {
				consume(AndroidInAppRoomRuinedCity);
				_settingsControllerComponent.IsPurchasedRooms [3] = true;
			}




			if(SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased(AndroidInAppWeaponCrowbar)) {
				consume(AndroidInAppWeaponCrowbar);
				_settingsControllerComponent.IsPurchasedWeapons [2] = true;
			}



			if(SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased(AndroidInAppWeaponHatchet)) {
				consume(AndroidInAppWeaponHatchet);
				_settingsControllerComponent.IsPurchasedWeapons [3] = true;
			}


			if(SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased(AndroidInAppWeaponBlowtorch)) {
				consume(AndroidInAppWeaponBlowtorch);
				_settingsControllerComponent.IsPurchasedWeapons [4] = true;
			}



			// A second pass over the same nine SKUs that only writes a log line for each owned
			// product; it changes no state.
			if (SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased (AndroidInAppVictimRonyTomo)) {
							Debug.Log ("AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(AndroidInAppVictimRonyTomo)");
			}
			
			if (SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased (AndroidInAppVictimJusNBeaver)) {
				Debug.Log ("AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(AndroidInAppVictimJusNBeaver)");
			}
			
			if (SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased (AndroidInAppVictimKamKarSelfie)) {
				Debug.Log ("AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(AndroidInAppVictimKamKarSelfie)");
			}
			
			if (SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased (AndroidInAppVictimLoydFeatherweather)) {
				Debug.Log ("AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(AndroidInAppVictimLoydFeatherweather)");
			}
			
			if (SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased (AndroidInAppRoomSpaceship)) {
				Debug.Log ("AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(AndroidInAppRoomSpaceship)");
			}
			
			if (SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased (AndroidInAppRoomRuinedCity)) {
				Debug.Log ("AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(AndroidInAppRoomRuinedCity)");
			}
			
			if (SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased (AndroidInAppWeaponCrowbar)) {
				Debug.Log ("AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(AndroidInAppWeaponCrowbar)");
			}
			
			if (SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased (AndroidInAppWeaponHatchet)) {
				Debug.Log ("AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(AndroidInAppWeaponHatchet)");
			}



			if (SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased (AndroidInAppWeaponBlowtorch)) {
				Debug.Log ("AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(AndroidInAppWeaponBlowtorch)");
			}
				}
		
		}
}
