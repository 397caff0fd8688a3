// Stand-in for the Facebook SDK: offline sign-in and app requests, answered on the next frame.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isGameShown);
	public delegate void FacebookDelegate(FBResult result);
}

public class FBResult
{
	public FBResult(string text, string error)
	{
		Text = text;
		Error = error;
	}

	public string Text { get; private set; }
	public string Error { get; private set; }
}

/// <summary>
/// Callbacks arrive from a hidden object's Update, never inside the call that asked for them.
/// Login succeeds unless a test set TestLoginError or TestLoginCancelled.
/// </summary>
public static class FB
{
	/// <summary>
	/// Test setting: when not null, Login answers with this error and the user is logged out.
	/// </summary>
	public static string TestLoginError;

	/// <summary>
	/// Test setting: when true, Login answers as if the player cancelled (no error, logged out).
	/// </summary>
	public static bool TestLoginCancelled;

	private static CallbackRunner _runner;
	private static int _requestCount;

	public static string AppId
	{
		get { return "0"; }
	}

	public static bool IsLoggedIn { get; private set; }

	public static void Init(Facebook.InitDelegate onInitComplete, Facebook.HideUnityDelegate onHideUnity, string authResponse)
	{
		Later(() => onInitComplete());
	}

	public static void Login(string scope, Facebook.FacebookDelegate callback)
	{
		FBResult result;
		if (TestLoginError != null)
		{
			IsLoggedIn = false;
			result = new FBResult(null, TestLoginError);
		}
		else if (TestLoginCancelled)
		{
			IsLoggedIn = false;
			result = new FBResult("{\"is_logged_in\":false}", null);
		}
		else
		{
			IsLoggedIn = true;
			result = new FBResult("{\"is_logged_in\":true,\"scope\":\"" + scope + "\"}", null);
		}
		Later(() => callback(result));
	}

	public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds, int? maxRecipients, string data, string title, Facebook.FacebookDelegate callback)
	{
		_requestCount++;
		string recipients = to == null ? "" : string.Join(",", to);
		FBResult result = new FBResult("{\"request\":\"" + _requestCount + "\",\"message\":\"" + message + "\",\"to\":\"" + recipients
			+ "\",\"data\":\"" + data + "\",\"title\":\"" + title + "\"}", null);
		Later(() => callback(result));
	}

	private static void Later(System.Action callback)
	{
		if (_runner == null)
		{
			GameObject gameObject = new GameObject("FacebookCallbacks");
			Object.DontDestroyOnLoad(gameObject);
			_runner = gameObject.AddComponent<CallbackRunner>();
		}
		_runner.Pending.Add(callback);
	}

	private class CallbackRunner : MonoBehaviour
	{
		public readonly List<System.Action> Pending = new List<System.Action>();

		private void Update()
		{
			System.Action[] due = Pending.ToArray();
			Pending.Clear();
			foreach (System.Action callback in due)
				callback();
		}
	}
}
