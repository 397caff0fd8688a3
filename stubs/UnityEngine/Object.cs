// Stand-in for the game engine's object model (Object, GameObject, Component, Transform, behaviours).
// It keeps the engine's rules that the game relies on; the engine itself is not rebuilt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute
	{
		/// <summary>
		/// Keeps neither bound, while Unity's RangeAttribute exposes them as min and max.
		/// </summary>
		public RangeAttribute(float min, float max) { }
	}

	public class Object
	{
		private string _name;
		internal bool _destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a._destroyed;
			bool bNull = b is null || b._destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !(o == null); }

		public override bool Equals(object other) { return other is Object o ? this == o : other is null && this == null; }

		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>
		/// Returns the bare name, unlike Unity, which adds the type in parentheses.
		/// </summary>
		public override string ToString() { return name; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (!(obj is null))
				Engine.ScheduleDestroy(obj, Time.time + t);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// Given a child, this stub keeps its whole root, unlike Unity, which accepts only root
			// objects and warns otherwise.
			if (!(go is null))
				go.transform.root.gameObject._keepOnLoad = true;
		}

		public static Object Instantiate(Object original) { return Engine.Instantiate(original, null, null); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Instantiate(original, position, rotation); }

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.World())
				if (go.activeInHierarchy)
				{
					if (type.IsInstanceOfType(go))
						found.Add(go);
					foreach (Component c in go._components)
						if (type.IsInstanceOfType(c))
							found.Add(c);
				}
			Object[] typed = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(typed);
			return typed;
		}

		internal Object ShallowCopy() { return (Object)MemberwiseClone(); }
	}

	public class GameObject : Object
	{
		internal List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		internal bool _keepOnLoad;
		internal bool _template;
		private Transform _transform;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			_transform = new Transform();
			_transform._gameObject = this;
			_components.Add(_transform);
			Engine.Register(this);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return _activeSelf; } }

		public bool activeInHierarchy
		{
			get { return _activeSelf && (_transform.parent is null || _transform.parent.gameObject.activeInHierarchy); }
		}

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public void SetActive(bool value)
		{
			_activeSelf = value;
			if (value)
				Engine.AwakeAll();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c._gameObject = this;
			Serialization.SetDefaults(c);
			_components.Add(c);
			Engine.AwakeAll();
			return c;
		}

		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }

		public Component GetComponent(Type type)
		{
			foreach (Component c in _components)
				if (type.IsInstanceOfType(c) && !c._destroyed)
					return c;
			return null;
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.World())
				if (go.name == name && go.activeInHierarchy)
					return go;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject _gameObject;

		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject.transform; } }
		public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
		public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public T GetComponent<T>() where T : class { return _gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class Coroutine
	{
		internal IEnumerator _routine;
		internal MonoBehaviour _owner;
		internal object _waitingOn;
		internal bool _done;
		internal bool _failed;

		internal bool IsWaiting()
		{
			switch (_waitingOn)
			{
				// As in the engine, one that waits on a coroutine stopped by an error never resumes.
				case Coroutine c: return !c._done || c._failed;
				case AsyncOperation a: return !a.isDone;
				// Any other yielded object waits only until the next step, while Unity honours its
				// own yield instructions, such as WaitForSeconds.
				default: return false;
			}
		}

		// Runs the routine up to its next yield; a yielded routine starts at once as a nested coroutine.
		internal void Step()
		{
			// A coroutine stops with its behaviour's object, also while it waits.
			_done |= _owner._destroyed || _owner._gameObject._destroyed;
			// Deactivating the object does not stop it here, unlike Unity, which stops a
			// behaviour's coroutines when its object is set inactive.
			if (_done || IsWaiting())
				return;
			try
			{
				if (!_routine.MoveNext())
				{
					_done = true;
					return;
				}
			}
			catch (Exception e)
			{
				// As in the engine, an error stops this coroutine and those that wait on it.
				_done = _failed = true;
				Debug.LogException(e);
				return;
			}
			_waitingOn = _routine.Current is IEnumerator nested ? _owner.StartCoroutine(nested) : _routine.Current;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken;
		internal bool _started;

		/// <summary>
		/// Starts even on an inactive object, while Unity logs an error and starts nothing.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine { _routine = routine, _owner = this };
			Engine.Coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}
	}

	public class Transform : Component
	{
		private Transform _parent;
		internal List<Transform> _children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent
		{
			get { return _parent; }
			set
			{
				Vector3 position = this.position;
				Quaternion rotation = this.rotation;
				_parent?._children.Remove(this);
				_parent = value;
				_parent?._children.Add(this);
				this.position = position;
				this.rotation = rotation;
			}
		}

		public Transform root { get { return _parent is null ? this : _parent.root; } }
		public int childCount { get { return _children.Count; } }
		public Transform GetChild(int index) { return _children[index]; }

		public Vector3 position
		{
			get { return _parent is null ? localPosition : _parent.position + _parent.rotation * localPosition; }
			set { localPosition = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position); }
		}

		public Quaternion rotation
		{
			get { return _parent is null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}


		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
	}

	// Gives the engine loader's defaults to a new component's serialized fields.
	internal static class Serialization
	{
		internal static void SetDefaults(object target, int depth = 0)
		{
			if (depth > 7)
				return;
			foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
					continue;
				if (field.GetValue(target) != null)
					continue;
				Type type = field.FieldType;
				object value = null;
				if (type.IsArray)
					value = Array.CreateInstance(type.GetElementType(), 0);
				else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
					value = Activator.CreateInstance(type);
				else if (type.IsClass && !typeof(Object).IsAssignableFrom(type) && type != typeof(string)
					&& type.IsSerializable && type.GetConstructor(Type.EmptyTypes) != null)
				{
					value = Activator.CreateInstance(type);
					SetDefaults(value, depth + 1);
				}
				if (value != null)
					field.SetValue(target, value);
			}
		}
	}
}
