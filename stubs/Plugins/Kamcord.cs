// Stand-in for the Kamcord video recording SDK: each call prints one line; recording raises its start and stop events.
using System;
using System.Collections.Generic;
using UnityEngine;

// Most events have no cause here and are never raised.
#pragma warning disable CS0067

public static class Kamcord
{
	public static event Action kamcordDidStartRecording;
	public static event Action kamcordDidStopRecording;
	public static event Action kamcordViewDidAppear;
	public static event Action kamcordViewWillDisappear;
	public static event Action kamcordViewDidDisappear;
	public static event Action kamcordViewDidNotAppear;
	public static event Action kamcordWatchViewDidAppear;
	public static event Action kamcordWatchViewWillDisappear;
	public static event Action kamcordWatchViewDidDisappear;
	public static event Action<string> videoThumbnailReadyAtFilePath;
	public static event Action shareButtonPressed;
	public static event Action<string, string> videoWillBeginUploading;
	public static event Action<string, float> videoUploadProgressed;
	public static event Action<string, bool> videoFinishedUploading;
	public static event Action<string, bool> videoSharedToFacebook;
	public static event Action<string, bool> videoSharedToTwitter;
	public static event Action<string, bool> videoSharedToYoutube;
	public static event Action<string> snapshotReadyAtFilePath;
	public static event Action pushNotifCallToActionButtonPressed;
	public static event Action adjustAndroidWhitelist;
	public static event Action<bool> isEnabledChanged;

	/// <summary>
	/// A query polled every frame, so it prints nothing; recording is always available here.
	/// </summary>
	public static bool IsEnabled()
	{
		return true;
	}

	/// <summary>
	/// A query, so it prints nothing; there is no reason while recording is available.
	/// </summary>
	public static string GetDisabledReason()
	{
		return string.Empty;
	}

	public static void StartRecording()
	{
		Print("StartRecording()");
		if (kamcordDidStartRecording != null)
			kamcordDidStartRecording();
	}

	public static void StopRecording()
	{
		Print("StopRecording()");
		if (kamcordDidStopRecording != null)
			kamcordDidStopRecording();
	}

	public static void Pause()
	{
		Print("Pause()");
	}

	public static void Resume()
	{
		Print("Resume()");
	}

	public static void SetVideoTitle(string title)
	{
		Print("SetVideoTitle(" + title + ")");
	}

	public static void SetVideoMetadata(Dictionary<string, object> metadata)
	{
		List<string> pairs = new List<string>();
		foreach (KeyValuePair<string, object> pair in metadata)
			pairs.Add(pair.Key + "=" + pair.Value);
		Print("SetVideoMetadata(" + string.Join(", ", pairs.ToArray()) + ")");
	}

	public static void ShowView()
	{
		Print("ShowView()");
	}

	public static void ShowWatchView()
	{
		Print("ShowWatchView()");
	}

	private static void Print(string call)
	{
		Debug.Log("Kamcord: " + call);
	}
}
