// Stand-in for the Flurry Analytics Android plug-in: each call prints one line and sends nothing.
using UnityEngine;

public static class FlurryAndroid
{
	public static void onStartSession(string apiKey, bool isLocationReportingEnabled, bool isLogEnabled)
	{
		Print("onStartSession(" + apiKey + ")");
	}

	public static void onEndSession()
	{
		Print("onEndSession()");
	}

	public static void logEvent(string eventName)
	{
		Print("logEvent(" + eventName + ")");
	}

	public static void onError(string errorId, string message, string errorClass)
	{
		Print("onError(" + errorId + ", " + message + ", " + errorClass + ")");
	}

	private static void Print(string call)
	{
		// Line breaks in the arguments are written as \n to keep each call on one line.
		Debug.Log("Flurry: " + call.Replace("\r", "\\r").Replace("\n", "\\n"));
	}
}
