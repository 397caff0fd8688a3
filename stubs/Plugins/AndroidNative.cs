// Stand-in for the Android native plug-in (billing, Google Play sign-in and leaderboards): plain, offline services.
using System.Collections.Generic;
using UnityEngine;

public delegate void EventHandlerFunction();
public delegate void DataEventHandlerFunction(CEvent e);

public class CEvent
{
	public CEvent(object data, EventDispatcher dispatcher)
	{
		this.data = data;
		this.dispatcher = dispatcher;
	}

	public object data { get; private set; }
	public EventDispatcher dispatcher { get; private set; }
}

/// <summary>
/// Listeners by event name; a listener is removed by an equal delegate (same method and target).
/// </summary>
public class EventDispatcher : MonoBehaviour
{
	private readonly Dictionary<string, List<System.Delegate>> _listeners = new Dictionary<string, List<System.Delegate>>();

	public void addEventListener(string eventName, EventHandlerFunction handler)
	{
		Add(eventName, handler);
	}

	public void addEventListener(string eventName, DataEventHandlerFunction handler)
	{
		Add(eventName, handler);
	}

	public void removeEventListener(string eventName, EventHandlerFunction handler)
	{
		Remove(eventName, handler);
	}

	public void removeEventListener(string eventName, DataEventHandlerFunction handler)
	{
		Remove(eventName, handler);
	}

	public void dispatch(string eventName)
	{
		dispatch(eventName, null);
	}

	public void dispatch(string eventName, object data)
	{
		List<System.Delegate> listeners;
		if (!_listeners.TryGetValue(eventName, out listeners))
			return;

		// A copy, since listeners may add or remove listeners while being called.
		foreach (System.Delegate listener in listeners.ToArray())
		{
			if (listener is EventHandlerFunction)
				((EventHandlerFunction)listener)();
			else
				((DataEventHandlerFunction)listener)(new CEvent(data, this));
		}
	}

	private void Add(string eventName, System.Delegate handler)
	{
		if (!_listeners.ContainsKey(eventName))
			_listeners[eventName] = new List<System.Delegate>();
		_listeners[eventName].Add(handler);
	}

	private void Remove(string eventName, System.Delegate handler)
	{
		if (_listeners.ContainsKey(eventName))
			_listeners[eventName].Remove(handler);
	}
}

/// <summary>
/// One instance per type, on its own object kept across scene loads, created on first use.
/// </summary>
public abstract class SA_Singleton<T> : EventDispatcher where T : MonoBehaviour
{
	private static T _instance;

	public static T instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject gameObject = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(gameObject);
				_instance = gameObject.AddComponent<T>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// True when no live instance exists (never created, or destroyed).
	/// </summary>
	public static bool IsDestroyed
	{
		get { return _instance == null; }
	}
}

//--------------------------------------
// Billing
//--------------------------------------

public class GooglePurchaseTemplate
{
	public string SKU;
}

public class BillingResult
{
	public const int BILLING_RESPONSE_RESULT_OK = 0;
	public const int BILLING_RESPONSE_RESULT_USER_CANCELED = 1;

	public BillingResult(int response, string message, GooglePurchaseTemplate purchase)
	{
		this.response = response;
		this.message = message;
		this.purchase = purchase;
	}

	public int response { get; private set; }
	public string message { get; private set; }
	public GooglePurchaseTemplate purchase { get; private set; }

	public bool isSuccess
	{
		get { return response == BILLING_RESPONSE_RESULT_OK; }
	}
}

public class AndroidInventory
{
	private readonly HashSet<string> _purchased;

	public AndroidInventory(HashSet<string> purchased)
	{
		_purchased = purchased;
	}

	public bool IsProductPurchased(string SKU)
	{
		return _purchased.Contains(SKU);
	}
}

/// <summary>
/// The store connects and lists products, but nothing is paid here: a purchase answers unpaid,
/// unless a test marked that product paid with MarkPaidForTests.
/// </summary>
public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
	private static readonly HashSet<string> _paidProducts = new HashSet<string>();

	/// <summary>
	/// Test hook: the product counts as bought; the inventory lists it and a purchase of it
	/// answers paid.
	/// </summary>
	public static void MarkPaidForTests(string SKU)
	{
		_paidProducts.Add(SKU);
	}

	/// <summary>
	/// Test hook: undoes every MarkPaidForTests.
	/// </summary>
	public static void ClearPaidForTests()
	{
		_paidProducts.Clear();
	}

	public AndroidInventory inventory
	{
		get { return new AndroidInventory(_paidProducts); }
	}

	public void addProduct(string SKU)
	{
	}

	public void loadStore(string base64EncodedPublicKey)
	{
		dispatch("on_billing_setup_finished", new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_OK, "Setup successful.", null));
	}

	public void retrieveProducDetails()
	{
		dispatch("on_retrieve_produc_finished", new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_OK, "Inventory refresh successful.", null));
	}

	public void purchase(string SKU)
	{
		if (_paidProducts.Contains(SKU))
			dispatch("on_product_purchased", new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_OK, "Purchased " + SKU, new GooglePurchaseTemplate { SKU = SKU }));
		else
			dispatch("on_product_purchased", new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_USER_CANCELED, "Not purchased " + SKU, null));
	}
}

//--------------------------------------
// Google Play
//--------------------------------------

public enum GPConnectionState
{
	STATE_DISCONNECTED,
	STATE_CONNECTED
}

public enum GP_ConnectionResultCode
{
	SUCCESS
}

public class GooglePlayConnectionResult
{
	public GP_ConnectionResultCode code;
}

/// <summary>
/// connect() signs in at once; the state lives with the instance, so it is disconnected until
/// connect() and again once the instance is destroyed.
/// </summary>
public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
	private GPConnectionState _state = GPConnectionState.STATE_DISCONNECTED;

	public static GPConnectionState state
	{
		get { return IsDestroyed ? GPConnectionState.STATE_DISCONNECTED : instance._state; }
	}

	public void connect()
	{
		if (_state == GPConnectionState.STATE_CONNECTED)
			return;

		_state = GPConnectionState.STATE_CONNECTED;
		dispatch("connection_result_received", new GooglePlayConnectionResult { code = GP_ConnectionResultCode.SUCCESS });
		dispatch("player_connected");
	}
}

public class GooglePlayResult
{
	public bool isSuccess = true;
	public string message = "OK";
}

public class GP_GamesResult : GooglePlayResult
{
	public string achievementId;
}

public class GooglePlayGiftRequestResult
{
	public int code;
}

public class GPGameRequest
{
}

public class GPAchievement
{
	public string id;
	public string name;
	public string description;
	public string type;
	public string state;
	public int currentSteps;
	public int totalSteps;
}

public enum GPBoardTimeSpan
{
	TODAY,
	WEEK,
	ALL_TIME
}

public enum GPCollectionType
{
	GLOBAL,
	FRIENDS
}

public class GPScore
{
	public long score;
}

/// <summary>
/// Keeps the player's best submitted score, the same for every time span and collection.
/// </summary>
public class GPLeaderBoard
{
	private readonly GPScore _score = new GPScore();

	public GPScore GetCurrentPlayerScore(GPBoardTimeSpan timeSpan, GPCollectionType collection)
	{
		return _score;
	}

	internal void Submit(long score)
	{
		if (score > _score.score)
			_score.score = score;
	}
}

/// <summary>
/// Leaderboards keep submitted scores by the name or id they were submitted under; there are no
/// achievements, accounts or requests here, and the UI calls show nothing.
/// </summary>
public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
	private readonly Dictionary<string, GPLeaderBoard> _leaderBoards = new Dictionary<string, GPLeaderBoard>();

	public Dictionary<string, GPAchievement> achievements = new Dictionary<string, GPAchievement>();
	public List<string> deviceGoogleAccountList = new List<string>();

	public void submitScore(string leaderboardName, long score)
	{
		if (!_leaderBoards.ContainsKey(leaderboardName))
			_leaderBoards[leaderboardName] = new GPLeaderBoard();
		_leaderBoards[leaderboardName].Submit(score);
		dispatch("score_submited", new GooglePlayResult());
	}

	public GPLeaderBoard GetLeaderBoard(string leaderboardId)
	{
		GPLeaderBoard leaderBoard;
		_leaderBoards.TryGetValue(leaderboardId, out leaderBoard);
		return leaderBoard;
	}

	public void resetLeaderBoard(string leaderboardId)
	{
		_leaderBoards.Remove(leaderboardId);
	}

	public void loadLeaderBoards()
	{
		dispatch("leaderboards_loeaded", new GooglePlayResult());
	}

	public GPAchievement GetAchievement(string achievementId)
	{
		GPAchievement achievement;
		achievements.TryGetValue(achievementId, out achievement);
		return achievement;
	}

	public void loadAchievements()
	{
		dispatch("achievements_loaded", new GooglePlayResult());
	}

	public void RetriveDeviceGoogleAccounts()
	{
		dispatch("avaliable_device_account_loaded");
	}

	public void LoadTocken()
	{
		dispatch("oauth_tocken_loaded");
	}

	public void showLeaderBoardsUI() { }
	public void showLeaderBoardById(string leaderboardId) { }
	public void showAchievementsUI() { }
	public void reportAchievement(string achievementName) { }
	public void incrementAchievementById(string achievementId, int numsteps) { }
	public void revealAchievement(string achievementName) { }
	public void resetAchievement(string achievementId) { }
	public void ShowRequestsAccepDialog() { }
}

//--------------------------------------
// Dialogs
//--------------------------------------

public enum AndroidDialogResult
{
	YES,
	NO,
	CLOSED
}

/// <summary>
/// Nobody answers a dialog here, so it never sends "complete".
/// </summary>
public class AndroidDialog : EventDispatcher
{
	public static AndroidDialog Create(string title, string message)
	{
		return new GameObject("AndroidDialog").AddComponent<AndroidDialog>();
	}
}
