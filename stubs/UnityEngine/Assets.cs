// Stand-in for the game engine's assets, application, time, screen and debug output. Assets hold
// their state and render or play nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		WindowsPlayer,
		OSXPlayer,
		LinuxPlayer,
		IPhonePlayer,
		Android
	}

	public enum LightmapsMode
	{
		NonDirectional,
		Dual,
		Directional
	}

	public class AsyncOperation
	{
		public bool isDone;
	}

	public static class Application
	{
		public static RuntimePlatform platform { get { return Host.Platform; } }
		public static string persistentDataPath { get { return Host.DataPath; } }

		public static void LoadLevel(string name) { Engine.PendingScene = name; }

		public static AsyncOperation LoadLevelAsync(string name)
		{
			LoadLevel(name);
			return Engine.PendingOperation = new AsyncOperation();
		}

		public static void Quit()
		{
			Engine.Broadcast("OnApplicationQuit");
			Host.QuitRequested = true;
		}
	}

	public static class Time
	{
		public static float time;
		public static float timeScale = 1f;
		/// <summary>
		/// Every frame counts as a fixed sixtieth of a second scaled by timeScale, unlike Unity,
		/// which measures the real frame time.
		/// </summary>
		public static float deltaTime { get { return timeScale / 60f; } }
		public static float unscaledDeltaTime { get { return 1f / 60f; } }
	}

	public static class Screen
	{
		public static int width { get { return Host.ScreenWidth; } }
		public static int height { get { return Host.ScreenHeight; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Console.WriteLine(message); }
		public static void LogError(object message, Object context) { LogError(message); }
		/// <summary>
		/// Prints only the exception's type and message, while Unity logs the whole exception with
		/// its stack trace.
		/// </summary>
		public static void LogException(Exception exception) { Console.WriteLine(exception.GetType().Name + ": " + exception.Message); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }
		/// <summary>
		/// Draws nothing in this stub, unlike Unity, which draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Engine.Resources.TryGetValue(path, out Object asset) ? asset : null; }

		public static Object Load(string path, Type type)
		{
			Object asset = Load(path);
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		/// <summary>
		/// Returns an operation that is already done, while in Unity unloading finishes over later
		/// frames.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] materials = new Material[0];
	}

	public class MeshRenderer : Renderer
	{
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public AudioClip LastPlayed;

		// A disabled source plays nothing.
		public void Play() { if (enabled) LastPlayed = clip; }
		public void PlayOneShot(AudioClip clip) { if (enabled) LastPlayed = clip; }
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public float startSpeed = 5f;
		public bool isPlaying;

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Animator : Behaviour
	{
		public float speed = 1f;
		public string State;

		public void CrossFade(string stateName, float transitionDuration) { State = stateName; }
	}

	public class LightmapData
	{
		public Texture2D lightmapFar;
		public Texture2D lightmapNear;
	}

	public static class LightmapSettings
	{
		public static LightmapsMode lightmapsMode;
		public static LightmapData[] lightmaps = new LightmapData[0];
	}
}
