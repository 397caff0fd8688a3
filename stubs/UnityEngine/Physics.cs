// Stand-in for the game engine's physics and camera: box colliders around their transform's
// position, rigidbody velocity measured from movement, contact messages on new overlaps, a ray cast,
// and a pinhole camera.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Fakes physics with axis-aligned boxes: Step derives rigidbody velocity from movement and
	/// sends OnCollisionEnter for new overlaps, Raycast returns the nearest box hit, and Camera
	/// maps between screen and world; unlike Unity's BoxCollider, size here ignores the transform's
	/// scale and rotation.
	/// </summary>
	public class Collider : Component
	{
		public bool enabled = true;
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal Vector3 Min { get { return transform.position + center - size / 2; } }
		internal Vector3 Max { get { return transform.position + center + size / 2; } }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		internal Vector3? _lastPosition;
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
		public Collider thisCollider;
		public Collider otherCollider;
	}

	public class Collision
	{
		public Collider collider;
		public GameObject gameObject;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Collider collider;
		public float distance;
	}

	public static class Physics
	{
		internal static readonly HashSet<(Collider, Collider)> Contacts = new HashSet<(Collider, Collider)>();

		private static List<Collider> Colliders()
		{
			return Engine.World().Where(go => go.activeInHierarchy).SelectMany(go => go._components.OfType<Collider>()).Where(c => c.enabled).ToList();
		}

		private static Rigidbody Body(Collider c) { return c.GetComponent<Rigidbody>(); }

		// Measures velocities, then sends OnCollisionEnter to both objects of each new overlap.
		internal static void Step()
		{
			// Velocity here is position change divided by the frame time, not the simulation's
			// velocity as in Unity, and only OnCollisionEnter is ever sent, never Stay or Exit.
			foreach (Rigidbody body in Engine.World().SelectMany(go => go._components.OfType<Rigidbody>()))
			{
				Vector3 position = body.transform.position;
				if (body._lastPosition.HasValue && Time.deltaTime > 0)
					body.velocity = (position - body._lastPosition.Value) / Time.deltaTime;
				body._lastPosition = position;
			}
			List<Collider> colliders = Colliders();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					if (a.gameObject == b.gameObject || (Body(a) == null && Body(b) == null) || !Overlap(a, b))
						continue;
					now.Add((a, b));
					if (!Contacts.Contains((a, b)))
					{
						Vector3 point = (Max(a.Min, b.Min) + Min(a.Max, b.Max)) / 2;
						Vector3 velocity = (Body(a) == null ? Vector3.zero : Body(a).velocity) - (Body(b) == null ? Vector3.zero : Body(b).velocity);
						Engine.SendToObject(a.gameObject, "OnCollisionEnter", Contact(a, b, point, velocity));
						Engine.SendToObject(b.gameObject, "OnCollisionEnter", Contact(b, a, point, velocity));
					}
				}
			Contacts.Clear();
			Contacts.UnionWith(now);
		}

		private static Collision Contact(Collider self, Collider other, Vector3 point, Vector3 velocity)
		{
			Vector3 normal = (self.transform.position - other.transform.position).normalized;
			ContactPoint contact = new ContactPoint { point = point, normal = normal, thisCollider = self, otherCollider = other };
			return new Collision { collider = other, gameObject = other.gameObject, relativeVelocity = velocity, contacts = new[] { contact } };
		}

		private static bool Overlap(Collider a, Collider b)
		{
			Vector3 aMin = a.Min, aMax = a.Max, bMin = b.Min, bMax = b.Max;
			return aMin.x <= bMax.x && bMin.x <= aMax.x && aMin.y <= bMax.y && bMin.y <= aMax.y && aMin.z <= bMax.z && bMin.z <= aMax.z;
		}

		private static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)); }
		private static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)); }

		// The nearest box that the ray enters within the distance.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit { distance = float.MaxValue };
			Vector3 d = direction.normalized;
			foreach (Collider c in Colliders())
			{
				// A ray that starts inside a box hits it at distance 0 in this stub, whereas
				// Unity's Raycast does not detect colliders that contain its origin.
				float near = 0, far = distance;
				Vector3 min = c.Min, max = c.Max;
				bool hit = Slab(origin.x, d.x, min.x, max.x, ref near, ref far) && Slab(origin.y, d.y, min.y, max.y, ref near, ref far) && Slab(origin.z, d.z, min.z, max.z, ref near, ref far);
				if (hit && near < hitInfo.distance)
					hitInfo = new RaycastHit { distance = near, point = origin + d * near, collider = c };
			}
			return hitInfo.collider != null;
		}

		private static bool Slab(float origin, float direction, float min, float max, ref float near, ref float far)
		{
			if (Math.Abs(direction) < 1e-6f)
				return origin >= min && origin <= max;
			float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
			near = Math.Max(near, Math.Min(t1, t2));
			far = Math.Min(far, Math.Max(t1, t2));
			return near <= far;
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;

		public static Camera main
		{
			get
			{
				GameObject go = Engine.World().FirstOrDefault(o => o.tag == "MainCamera" && o.activeInHierarchy && o.GetComponent<Camera>() != null);
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		private Vector3 Direction(Vector3 screen)
		{
			float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			float aspect = (float)Screen.width / Screen.height;
			return new Vector3((screen.x / Screen.width * 2 - 1) * tan * aspect, (screen.y / Screen.height * 2 - 1) * tan, 1);
		}

		// The point at screen.z units in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position) { return transform.position + transform.rotation * (Direction(position) * position.z); }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			float aspect = (float)Screen.width / Screen.height;
			return new Vector3((local.x / (local.z * tan * aspect) + 1) / 2 * Screen.width, (local.y / (local.z * tan) + 1) / 2 * Screen.height, local.z);
		}

		/// <summary>
		/// The ray starts at the camera's position, not on the near clip plane as in Unity.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position) { return new Ray(transform.position, transform.rotation * Direction(position)); }
	}
}
