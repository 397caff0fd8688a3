// Starts the game as the start program does, on a fresh data folder, and reads what it did.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using RagdollGame.SettingsSystem;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	public static class Play
	{
		public static string DataPath;
		private static StringWriter _output;

		// Starts the game and runs frames until the main menu is loaded.
		public static void ToMenu(RuntimePlatform platform = RuntimePlatform.LinuxPlayer, ConnectionTesterStatus status = ConnectionTesterStatus.Error)
		{
			Start(platform, status);
			Until(InMenu, 300);
		}

		public static bool InMenu()
		{
			return UnityEngine.Object.FindObjectsOfType(typeof(RagdollGame.UISystem.MainMenuController)).Length > 0;
		}

		// content: a content server URL (file://...) instead of stubs/content.
		public static void Start(RuntimePlatform platform = RuntimePlatform.LinuxPlayer, ConnectionTesterStatus status = ConnectionTesterStatus.Error, string data = null, string content = null)
		{
			DataPath = data ?? Path.Combine(Path.GetTempPath(), "ragdoll-test-" + Guid.NewGuid().ToString("N"));
			_output = new StringWriter();
			Console.SetOut(_output);
			// A start is a new process for the game: its static state starts over.
			foreach (Type type in new[] { typeof(RagdollGame.GameCenterSystem.BillingManagerController), typeof(RagdollGame.InputSystem.CustomInput) })
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					if (!field.IsLiteral && !field.IsInitOnly)
						field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
			Player.Game.Start(platform, DataPath, content ?? Player.Game.DefaultContent(), 1080, 1920);
			Host.ConnectionStatus = status;
		}

		public static void Until(Func<bool> done, int frames)
		{
			for (int i = 0; i < frames && !done(); i++)
				Host.Frame();
			Assert.True(done(), "not reached in " + frames + " frames");
		}

		public static void Run(string commands)
		{
			foreach (string line in commands.Split('\n'))
				Player.Game.Run(line, Console.Out);
		}

		public static string Output { get { return _output.ToString(); } }

		public static string[] Lines()
		{
			return Output.Split('\n').Select(line => line.TrimEnd('\r')).ToArray();
		}

		// How many printed lines are exactly this one.
		public static int Count(string line)
		{
			return Lines().Count(l => l == line);
		}

		public static string Screen()
		{
			StringWriter screen = new StringWriter();
			Player.Game.Screen(screen);
			return screen.ToString();
		}

		public static SettingsController Settings { get { return GameObject.Find("SettingsController").GetComponent<SettingsController>(); } }

		public static T Find<T>() where T : Component { return (T)UnityEngine.Object.FindObjectsOfType(typeof(T))[0]; }
	}
}
