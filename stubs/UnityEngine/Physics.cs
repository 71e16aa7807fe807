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
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Transform transform => collider?.transform;
		public float distance { get; internal set; }
	}

	public enum ForceMode { Impulse = 1 }

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1;
		public bool isKinematic { get; set; }
		/// <summary>An impulse changes the velocity that the body holds; no simulation moves it.</summary>
		public void AddForce(Vector3 f, ForceMode mode)
		{
			if (!isKinematic) velocity += f / mass;
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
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
			hit = new RaycastHit { collider = this, distance = d };
			return true;
		}
	}
	public class BoxCollider : Collider
	{
		public Vector3 size { get => m_localSize; set => m_localSize = value; }
		public Vector3 center { get => m_localCenter; set => m_localCenter = value; }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject => collider?.gameObject;
		public Transform transform => collider?.transform;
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
				var col = new Collision { collider = other };
				target.SendMessage(exit ? "OnCollisionExit" : "OnCollisionEnter", col, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
