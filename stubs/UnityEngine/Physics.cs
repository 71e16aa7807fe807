// Stand-in for the Unity engine's physics: bodies and colliders hold values and nothing moves by
// itself. Raycasts test collider bounds; contacts are delivered by the host to both objects.
using System;
using System.Linq;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin { get; set; }
		public Vector3 direction { get; set; }
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float d) => origin + direction * d;
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Transform transform => collider?.transform;
		public Rigidbody rigidbody => collider?.attachedRigidbody;
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
	}

	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
	public enum RigidbodyConstraints { None = 0, FreezeRotation = 112, FreezeAll = 126 }
	public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
	public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public bool detectCollisions { get; set; } = true;
		public RigidbodyConstraints constraints { get; set; }
		public RigidbodyInterpolation interpolation { get; set; }
		public CollisionDetectionMode collisionDetectionMode { get; set; }
		public Vector3 position { get => transform.position; set => transform.position = value; }
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
		/// <summary>A force changes the velocity that the body holds; no simulation moves it.</summary>
		public void AddForce(Vector3 f) => AddForce(f, ForceMode.Force);
		public void AddForce(float x, float y, float z) => AddForce(new Vector3(x, y, z), ForceMode.Force);
		public void AddForce(Vector3 f, ForceMode mode)
		{
			if (isKinematic) return;
			switch (mode)
			{
				case ForceMode.Impulse: velocity += f / mass; break;
				case ForceMode.VelocityChange: velocity += f; break;
				case ForceMode.Acceleration: velocity += f * Time.fixedDeltaTime; break;
				default: velocity += f * Time.fixedDeltaTime / mass; break;
			}
		}
		public void AddRelativeForce(Vector3 f, ForceMode mode = ForceMode.Force) => AddForce(transform.TransformDirection(f), mode);
		public void AddTorque(Vector3 t, ForceMode mode = ForceMode.Force) { }
		public void MovePosition(Vector3 p) => transform.position = p;
		public void MoveRotation(Quaternion q) => transform.rotation = q;
		public void Sleep() { velocity = Vector3.zero; }
		public void WakeUp() { }
	}

	public class PhysicMaterial : Object { public float bounciness { get; set; } public float dynamicFriction { get; set; } }

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public PhysicMaterial material { get; set; }
		public PhysicMaterial sharedMaterial { get; set; }
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (t.GetComponent<Rigidbody>() is Rigidbody r) return r;
				return null;
			}
		}
		/// <summary>The collider's local size (a box's size, a sphere's diameter); the world bounds scale it.</summary>
		public Vector3 m_localSize = Vector3.one;
		public Vector3 m_localCenter;
		public Bounds bounds => new Bounds(transform.TransformPoint(m_localCenter), Vector3.Scale(m_localSize, Abs(transform.lossyScale)));
		static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
		public Vector3 ClosestPointOnBounds(Vector3 p)
		{
			Bounds b = bounds;
			return new Vector3(Mathf.Clamp(p.x, b.min.x, b.max.x), Mathf.Clamp(p.y, b.min.y, b.max.y), Mathf.Clamp(p.z, b.min.z, b.max.z));
		}
		public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = default;
			if (!bounds.IntersectRay(ray, out float d) || d > maxDistance) return false;
			hit = new RaycastHit { collider = this, distance = d, point = ray.GetPoint(d), normal = -ray.direction };
			return true;
		}
	}
	public class BoxCollider : Collider
	{
		public Vector3 size { get => m_localSize; set => m_localSize = value; }
		public Vector3 center { get => m_localCenter; set => m_localCenter = value; }
	}
	public class SphereCollider : Collider
	{
		public float radius { get => m_localSize.x / 2; set => m_localSize = Vector3.one * value * 2; }
		public Vector3 center { get => m_localCenter; set => m_localCenter = value; }
	}
	public class CapsuleCollider : Collider
	{
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2;
		public Vector3 center { get => m_localCenter; set => m_localCenter = value; }
	}
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
		public bool convex { get; set; }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Collider thisCollider { get; internal set; }
		public Collider otherCollider { get; internal set; }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject => collider?.gameObject;
		public Transform transform => collider?.transform;
		public Rigidbody rigidbody => collider?.attachedRigidbody;
		public Vector3 relativeVelocity { get; internal set; }
		public ContactPoint[] contacts { get; internal set; } = new ContactPoint[0];
	}

	public static class Physics
	{
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = default;
			float best = float.MaxValue;
			foreach (Collider c in PlayerLoop.SceneComponents().OfType<Collider>())
			{
				if (!c.enabled || !c.gameObject.activeInHierarchy) continue;
				if (c.Raycast(ray, out RaycastHit h, maxDistance) && h.distance < best) { best = h.distance; hit = h; }
			}
			return hit.collider != null;
		}
		public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray, out hit, float.PositiveInfinity);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance) => Raycast(new Ray(origin, direction), out hit, maxDistance);
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) => Raycast(new Ray(origin, direction), out _, maxDistance);

		/// <summary>
		/// Delivers a contact between two objects to the scripts of both: OnTriggerEnter/Exit when
		/// either collider is a trigger, else OnCollisionEnter/Exit.
		/// </summary>
		public static void Contact(GameObject a, GameObject b, bool exit = false)
		{
			Collider ca = a.GetComponent<Collider>(), cb = b.GetComponent<Collider>();
			bool trigger = (ca != null && ca.isTrigger) || (cb != null && cb.isTrigger);
			Send(a, cb, b, trigger, exit);
			Send(b, ca, a, trigger, exit);
		}

		static void Send(GameObject target, Collider other, GameObject otherObj, bool trigger, bool exit)
		{
			if (target == null || !target.activeInHierarchy) return;
			other ??= otherObj.GetComponent<Collider>() ?? otherObj.AddComponent<BoxCollider>();
			if (trigger)
				target.SendMessage(exit ? "OnTriggerExit" : "OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
			else
			{
				var col = new Collision { collider = other, relativeVelocity = Vector3.zero };
				col.contacts = new[] { new ContactPoint { point = other.transform.position, normal = Vector3.up, otherCollider = other } };
				target.SendMessage(exit ? "OnCollisionExit" : "OnCollisionEnter", col, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
