// The start program: it does the engine's part and no more. It registers the scenes (Scenes),
// loads LoadingScene, then runs frames on the commands it reads from standard input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string platform = "LinuxPlayer", data = null, content = null, screen = "1080x1920";
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
					case "--platform": platform = args[i + 1]; break;
					case "--data": data = args[i + 1]; break;
					case "--content": content = args[i + 1]; break;
					case "--screen": screen = args[i + 1]; break;
					default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
				}
			}
			string[] size = screen.Split('x');
			Game.Start((RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), platform), data ?? Host.DataPath, content ?? Game.DefaultContent(), int.Parse(size[0]), int.Parse(size[1]));
			string line;
			while ((line = Console.ReadLine()) != null)
				if (!Game.Run(line, Console.Out))
					return 0;
			Game.Run("quit", Console.Out);
			return 0;
		}
	}

	// Starts the game on the engine stand-in and runs the typed commands.
	public static class Game
	{
		// The file URL of stubs/content, found from the working folder or the program's own folder.
		public static string DefaultContent()
		{
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
				for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
					if (Directory.Exists(Path.Combine(dir.FullName, "stubs", "content")))
						return "file://" + Path.Combine(dir.FullName, "stubs", "content");
			return "file://" + Path.GetFullPath("stubs/content");
		}

		public static void Start(RuntimePlatform platform, string dataPath, string contentUrl, int width, int height)
		{
			Host.Reset();
			Host.Platform = platform;
			Host.DataPath = dataPath;
			Host.ScreenWidth = width;
			Host.ScreenHeight = height;
			Scenes.Register(contentUrl);
			Host.LoadScene("LoadingScene");
		}

		// Runs one command; false once the game has quit.
		public static bool Run(string line, TextWriter output)
		{
			string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				return true;
			float[] n = words.Skip(1).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
			switch (words[0])
			{
				case "frames": Frames((int)n[0]); break;
				case "click": Press(n[0], n[1], 1); break;
				case "hold": Press(n[0], n[1], (int)n[2]); break;
				case "drag":
					int steps = Math.Max(1, (int)n[4]);
					for (int i = 0; i <= steps; i++)
						Pointer(n[0] + (n[2] - n[0]) * i / steps, n[1] + (n[3] - n[1]) * i / steps, true);
					Pointer(n[2], n[3], false);
					break;
				case "screen": Screen(output); break;
				case "pause": Host.Pause(true); break;
				case "resume": Host.Pause(false); break;
				case "quit":
					Application.Quit();
					return false;
				default: output.WriteLine("unknown command " + words[0]); break;
			}
			return !Host.QuitRequested;
		}

		public static void Frames(int count)
		{
			for (int i = 0; i < count && !Host.QuitRequested; i++)
				Host.Frame();
		}

		// One frame with the pointer at (x, y) in GUI coordinates (origin top-left).
		public static void Pointer(float x, float y, bool down)
		{
			Host.SetPointer(x, UnityEngine.Screen.height - y, down);
			Host.Frame();
		}

		public static void Press(float x, float y, int frames)
		{
			for (int i = 0; i < frames; i++)
				Pointer(x, y, true);
			Pointer(x, y, false);
		}

		public static void Screen(TextWriter output)
		{
			foreach (Drawn drawn in Host.Drawn)
				output.WriteLine(drawn);
			foreach (Text text in UnityEngine.Object.FindObjectsOfType(typeof(Text)).Cast<Text>())
				output.WriteLine("text " + text.text);
			foreach (Image image in UnityEngine.Object.FindObjectsOfType(typeof(Image)).Cast<Image>())
				output.WriteLine("image " + image.name + " fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
		}
	}
}
