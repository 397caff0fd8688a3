// Stand-in for the game engine's player loop: the world's objects, messages, coroutines, frames,
// scene loads, and the host controls (Host) that the start program and the tests drive it with.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	// What one GUI call drew in the last frame: its rect and the texture's name or the text.
	public struct Drawn
	{
		public string Kind;
		public Rect Rect;
		public string What;

		public override string ToString() { return Kind + " " + What + " (" + Rect.x + ", " + Rect.y + ", " + Rect.width + ", " + Rect.height + ")"; }
	}

	// Host controls: what the engine's host would do for the game's scripts.
	public static class Host
	{
		public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
		public static string DataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ragdoll-data");
		public static int ScreenWidth = 1080;
		public static int ScreenHeight = 1920;
		public static ConnectionTesterStatus ConnectionStatus = ConnectionTesterStatus.Error;
		public static bool QuitRequested;
		public static readonly List<Drawn> Drawn = new List<Drawn>();
		public static Action<string> SceneLoaded = name => Console.WriteLine("[scene] " + name + " loaded");

		public static void RegisterScene(string name, Action build) { Engine.Scenes[name] = build; }

		// Runs a builder with Awake held back until it is done, as when a scene is loaded.
		public static void Build(Action build)
		{
			bool building = Engine.Building;
			Engine.Building = true;
			try { build(); }
			finally { Engine.Building = building; }
			Engine.AwakeAll();
		}

		public static void LoadScene(string name) { Engine.LoadNow(name); }

		public static void Frame() { Engine.Frame(); }

		// The device pausing or resuming the application.
		public static void Pause(bool paused) { Engine.Broadcast("OnApplicationPause", paused); }

		// The pointer in Input coordinates (origin bottom-left): the mouse, and a touch on a touch platform.
		public static void SetPointer(float x, float y, bool down)
		{
			Input.HostPosition = new Vector2(x, y);
			Input.HostDown = down;
		}

		public static void RegisterResource(string path, Object template) { Engine.Resources[path] = Engine.MakeTemplate(template); }

		public static void RegisterBundleAsset(string name, Object template) { Engine.BundleAssets[name] = Engine.MakeTemplate(template); }

		// Clears the world, the registrations and the clock, for a new run in the same process.
		public static void Reset()
		{
			foreach (GameObject go in Engine.Objects)
			{
				go._destroyed = true;
				go._components.ForEach(c => c._destroyed = true);
			}
			Engine.Objects.Clear();
			Engine.Coroutines.Clear();
			Engine.Destroys.Clear();
			Engine.Scenes.Clear();
			Engine.Resources.Clear();
			Engine.BundleAssets.Clear();
			Engine.PendingScene = null;
			Engine.LoadedScene = null;
			Physics.Contacts.Clear();
			Drawn.Clear();
			QuitRequested = false;
			ConnectionStatus = ConnectionTesterStatus.Error;
			Time.time = 0f;
			Time.timeScale = 1f;
			Input.HostDown = false;
			Input.Reset();
			LightmapSettings.lightmaps = new LightmapData[0];
		}
	}

	internal static class Engine
	{
		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<Object, float>> Destroys = new List<KeyValuePair<Object, float>>();
		internal static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Object> Resources = new Dictionary<string, Object>();
		internal static readonly Dictionary<string, Object> BundleAssets = new Dictionary<string, Object>();
		internal static string PendingScene;
		internal static string LoadedScene;
		internal static AsyncOperation PendingOperation;
		internal static bool Building;
		private static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();

		internal static void Register(GameObject go) { Objects.Add(go); }

		internal static List<GameObject> World() { return Objects.Where(go => !go._destroyed && !go._template).ToList(); }

		internal static List<MonoBehaviour> Behaviours(bool running)
		{
			List<MonoBehaviour> found = new List<MonoBehaviour>();
			foreach (GameObject go in World())
				if (go.activeInHierarchy)
					foreach (Component c in go._components.ToList())
						if (c is MonoBehaviour b && b._awoken && (!running || b.enabled))
							found.Add(b);
			return found;
		}

		internal static Object MakeTemplate(Object template)
		{
			if (template is GameObject go)
				foreach (GameObject part in Hierarchy(go))
					part._template = true;
			return template;
		}

		internal static IEnumerable<GameObject> Hierarchy(GameObject go)
		{
			yield return go;
			foreach (Transform child in go.transform._children.ToList())
				foreach (GameObject part in Hierarchy(child.gameObject))
					yield return part;
		}

		internal static void AwakeAll()
		{
			if (Building)
				return;
			foreach (GameObject go in World())
				if (go.activeInHierarchy)
					foreach (Component c in go._components.ToList())
						if (c is MonoBehaviour b && !b._awoken && !b._destroyed)
						{
							b._awoken = true;
							// Awake is the only message sent here; this stub never sends OnEnable
							// or OnDisable, unlike Unity.
							Send(b, "Awake");
						}
		}

		internal static MethodInfo Method(Type type, string message)
		{
			string key = type.FullName + "." + message;
			if (_methods.TryGetValue(key, out MethodInfo method))
				return method;
			for (Type t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1);
			return _methods[key] = method;
		}

		// Sends a message to one behaviour; a message that returns IEnumerator runs as a coroutine.
		internal static void Send(MonoBehaviour b, string message, object arg = null)
		{
			MethodInfo method = Method(b.GetType(), message);
			if (method == null || b._destroyed)
				return;
			try
			{
				object result = method.Invoke(b, method.GetParameters().Length == 1 ? new[] { arg } : null);
				if (result is IEnumerator routine)
					b.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		internal static void SendToObject(GameObject go, string message, object arg)
		{
			foreach (Component c in go._components.ToList())
				if (c is MonoBehaviour b && b._awoken && b.enabled)
					Send(b, message, arg);
		}

		internal static void Broadcast(string message, object arg = null)
		{
			foreach (MonoBehaviour b in Behaviours(false))
				Send(b, message, arg);
		}

		/// <summary>
		/// A frame runs Start, Update, coroutines, physics, OnGUI, due destroys and then a pending
		/// scene load, in that order. Unity steps physics before Update and calls OnGUI several
		/// times per frame, once per GUI event, rather than once.
		/// </summary>
		internal static void Frame()
		{
			Input.BeginFrame();
			foreach (MonoBehaviour b in Behaviours(true))
				if (!b._started)
				{
					b._started = true;
					Send(b, "Start");
				}
			foreach (MonoBehaviour b in Behaviours(true))
				if (b._started)
					Send(b, "Update");
			// A coroutine started during this frame's Start or Update is stepped here as well. So
			// after its first yield of null it resumes in the same frame, where Unity would wait
			// for the next frame.
			foreach (Coroutine c in Coroutines.ToList())
				c.Step();
			Coroutines.RemoveAll(c => c._done);
			Physics.Step();
			Host.Drawn.Clear();
			foreach (MonoBehaviour b in Behaviours(true))
				if (b._started)
				{
					GUI.BeginCall();
					Send(b, "OnGUI");
				}
			DestroyDue();
			if (PendingScene != null)
				LoadNow(PendingScene);
			Time.time += Time.deltaTime;
		}

		private static void DestroyDue()
		{
			foreach (KeyValuePair<Object, float> d in Destroys.Where(d => d.Value <= Time.time).ToList())
			{
				Destroys.Remove(d);
				DestroyNow(d.Key);
			}
		}

		internal static void ScheduleDestroy(Object obj, float due) { Destroys.Add(new KeyValuePair<Object, float>(obj, due)); }

		internal static void DestroyNow(Object obj)
		{
			if (obj._destroyed)
				return;
			if (obj is GameObject go)
			{
				List<GameObject> parts = Hierarchy(go).ToList();
				foreach (GameObject part in parts)
					foreach (Component c in part._components.ToList())
						if (c is MonoBehaviour b && b._awoken)
							Send(b, "OnDestroy");
				foreach (GameObject part in parts)
				{
					part._destroyed = true;
					foreach (Component c in part._components)
						c._destroyed = true;
					Objects.Remove(part);
				}
				go.transform.parent?._children.Remove(go.transform);
			}
			else if (obj is Component c && !(c is Transform))
			{
				if (c is MonoBehaviour b && b._awoken)
					Send(b, "OnDestroy");
				c._destroyed = true;
				c.gameObject._components.Remove(c);
			}
			else
				obj._destroyed = true;
		}

		internal static void LoadNow(string name)
		{
			PendingScene = null;
			foreach (GameObject go in World())
				if (go.transform.parent is null && !go._keepOnLoad)
					DestroyNow(go);
			Destroys.RemoveAll(d => d.Key._destroyed);
			Host.Build(Scenes[name]);
			DestroyDue();
			LoadedScene = name;
			if (PendingOperation != null)
				PendingOperation.isDone = true;
			PendingOperation = null;
			Host.SceneLoaded(name);
			// The level index is the name's place among the registered scenes, while Unity passes
			// the scene's build index.
			Broadcast("OnLevelWasLoaded", Scenes.Keys.ToList().IndexOf(name));
		}

		// Copies a GameObject with its children and serialized fields, as the engine's Instantiate does.
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!(original is GameObject) && !(original is Component))
				return original.ShallowCopy();
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>();
			bool building = Building;
			Building = true;
			GameObject copy = CopyObject(source, map);
			foreach (KeyValuePair<object, object> pair in map.ToList())
				if (pair.Key is Component c && !(c is Transform))
					CopyFields(c, pair.Value, map);
			copy.name = source.name + "(Clone)";
			if (position.HasValue)
			{
				copy.transform.position = position.Value;
				copy.transform.rotation = rotation.Value;
			}
			Building = building;
			AwakeAll();
			return (Object)map[original];
		}

		private static GameObject CopyObject(GameObject source, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			copy._activeSelf = source._activeSelf;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			foreach (Component c in source._components)
				if (!(c is Transform))
				{
					Component clone = (Component)Activator.CreateInstance(c.GetType());
					clone._gameObject = copy;
					copy._components.Add(clone);
					map[c] = clone;
				}
			foreach (Transform child in source.transform._children)
			{
				GameObject childCopy = CopyObject(child.gameObject, map);
				Vector3 local = childCopy.transform.localPosition;
				Quaternion localRotation = childCopy.transform.localRotation;
				childCopy.transform.parent = copy.transform;
				childCopy.transform.localPosition = local;
				childCopy.transform.localRotation = localRotation;
			}
			return copy;
		}

		private static void CopyFields(object source, object target, Dictionary<object, object> map)
		{
			for (Type t = source.GetType(); t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && !field.IsNotSerialized && !field.IsInitOnly)
						field.SetValue(target, CopyValue(field.GetValue(source), map));
		}

		private static object CopyValue(object value, Dictionary<object, object> map)
		{
			switch (value)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out object mapped) ? mapped : o;
				case string _: return value;
				case Array array:
					Array arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
					for (int i = 0; i < array.Length; i++)
						arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
					return arrayCopy;
				case IList list:
					IList listCopy = (IList)Activator.CreateInstance(list.GetType());
					foreach (object item in list)
						listCopy.Add(CopyValue(item, map));
					return listCopy;
			}
			Type type = value.GetType();
			if (type.IsValueType || !type.IsSerializable || type.GetConstructor(Type.EmptyTypes) == null)
				return value;
			object copy = Activator.CreateInstance(type);
			CopyFields(value, copy, map);
			return copy;
		}
	}
}
