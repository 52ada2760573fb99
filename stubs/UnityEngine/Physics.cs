// Stand-in for the Unity engine (UnityEngine): colliders, rigidbodies, contacts and raycasts on the x/z plane, and the top-down camera.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool isTrigger;
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = new Vector3(1f, 1f, 1f);
		public Vector3 center;
	}

	public class Collider2D : Component { }

	// Keeps its state only: the scripts move the bodies themselves; a non-kinematic body makes its contacts report.
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;

		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
	}

	public class Collision
	{
		internal Collision(Collider other, Vector3 normal, Vector3 point)
		{
			collider = other;
			contacts = new ContactPoint[] { new ContactPoint(normal, point) };
		}

		public Collider collider { get; }
		public Transform transform { get { return collider.transform; } }
		public ContactPoint[] contacts { get; }
	}

	public struct ContactPoint
	{
		internal ContactPoint(Vector3 normal, Vector3 point) { this.normal = normal; this.point = point; }

		// Points from the other collider toward the one receiving the message.
		public Vector3 normal { get; }
		public Vector3 point { get; }
	}

	public struct RaycastHit
	{
		internal RaycastHit(Collider collider) { this.collider = collider; }

		public Collider collider { get; }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get { return null; } }
	}

	public class Physics
	{
		// A collider's footprint on the ground: a circle, or an axis-aligned box (rotation is ignored).
		struct Shape
		{
			public bool box;
			public float x, z, r, hx, hz, top;
		}

		static readonly HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

		static List<Collider> Live()
		{
			List<Collider> l = new List<Collider>();
			foreach (Component c in Player.components)
				if ((c is SphereCollider || c is BoxCollider) && !c.destroyed && c.gameObject.activeInHierarchy) l.Add((Collider)c);
			return l;
		}

		static Shape Of(Collider c)
		{
			Transform t = c.transform;
			Vector3 s = t.lossyScale;
			Shape k = new Shape();
			SphereCollider sc = c as SphereCollider;
			if (sc != null) {
				Vector3 p = t.TransformPoint(sc.center);
				k.r = sc.radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
				k.x = p.x; k.z = p.z; k.top = p.y + k.r;
				return k;
			}
			BoxCollider bc = (BoxCollider)c;
			Vector3 q = t.TransformPoint(bc.center);
			k.box = true;
			k.x = q.x; k.z = q.z;
			k.hx = Math.Abs(bc.size.x * s.x) / 2f;
			k.hz = Math.Abs(bc.size.z * s.z) / 2f;
			k.top = q.y + Math.Abs(bc.size.y * s.y) / 2f;
			return k;
		}

		// Returns the highest collider under the ray's origin (the ray is taken as pointing straight down).
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			float top = float.MinValue;
			foreach (Collider c in Live()) {
				Shape k = Of(c);
				float dx = origin.x - k.x, dz = origin.z - k.z;
				bool under = k.box ? Math.Abs(dx) <= k.hx && Math.Abs(dz) <= k.hz : dx * dx + dz * dz <= k.r * k.r;
				if (under && k.top > top) {
					top = k.top;
					hitInfo = new RaycastHit(c);
				}
			}
			return hitInfo.collider != null;
		}

		static Rigidbody Body(Collider c)
		{
			for (Transform t = c.transform; t != null; t = t.parent) {
				Rigidbody r = t.gameObject.GetComponent<Rigidbody>();
				if (r != null) return r;
			}
			return null;
		}

		static bool Moving(Collider c) { Rigidbody r = Body(c); return r != null && !r.isKinematic; }

		// Once a frame, before Update: Enter/Exit for touching pairs with a moving body (Stay too for triggers).
		internal static void Step()
		{
			List<Collider> live = Live();
			touching.RemoveWhere(p => !live.Contains(p.Item1) || !live.Contains(p.Item2));
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++) {
					Collider a = live[i], b = live[j];
					bool trigger = a.isTrigger || b.isTrigger;
					if (a.destroyed || b.destroyed || a.gameObject == b.gameObject || (!trigger && !Moving(a) && !Moving(b))) continue;
					Vector3 n, p;
					bool hit = Overlap(Of(a), Of(b), out n, out p);
					Tuple<Collider, Collider> key = Tuple.Create(a, b);
					bool was = touching.Contains(key);
					string ev = hit ? (was ? "Stay" : "Enter") : (was ? "Exit" : null);
					if (ev == null) continue;
					if (hit) touching.Add(key);
					else touching.Remove(key);
					if (trigger) {
						a.gameObject.SendMessage("OnTrigger" + ev, b);
						b.gameObject.SendMessage("OnTrigger" + ev, a);
					}
					else if (ev != "Stay") {
						a.gameObject.SendMessage("OnCollision" + ev, new Collision(b, n, p));
						b.gameObject.SendMessage("OnCollision" + ev, new Collision(a, n * -1f, p));
					}
				}
		}

		// n is the normal for a, pointing from b toward a; p a point on b's edge.
		static bool Overlap(Shape a, Shape b, out Vector3 n, out Vector3 p)
		{
			if (!a.box && !b.box) {
				float dx = a.x - b.x, dz = a.z - b.z, d = (float)Math.Sqrt(dx * dx + dz * dz);
				n = d > 0f ? new Vector3(dx / d, 0f, dz / d) : new Vector3(1f, 0f, 0f);
				p = new Vector3(b.x + n.x * b.r, 0f, b.z + n.z * b.r);
				return d < a.r + b.r;
			}
			if (a.box && b.box) {
				float dx = a.x - b.x, dz = a.z - b.z, px = a.hx + b.hx - Math.Abs(dx), pz = a.hz + b.hz - Math.Abs(dz);
				n = px < pz ? new Vector3(dx >= 0f ? 1f : -1f, 0f, 0f) : new Vector3(0f, 0f, dz >= 0f ? 1f : -1f);
				p = new Vector3((a.x + b.x) / 2f, 0f, (a.z + b.z) / 2f);
				return px > 0f && pz > 0f;
			}
			Shape s = a.box ? b : a, k = a.box ? a : b;
			float qx = Mathf.Clamp(s.x, k.x - k.hx, k.x + k.hx), qz = Mathf.Clamp(s.z, k.z - k.hz, k.z + k.hz);
			float ex = s.x - qx, ez = s.z - qz, e = (float)Math.Sqrt(ex * ex + ez * ez);
			if (e > 0f) n = new Vector3(ex / e, 0f, ez / e);
			else {
				float ox = s.x - k.x, oz = s.z - k.z;
				n = k.hx - Math.Abs(ox) < k.hz - Math.Abs(oz) ? new Vector3(ox >= 0f ? 1f : -1f, 0f, 0f) : new Vector3(0f, 0f, oz >= 0f ? 1f : -1f);
			}
			if (a.box) n = n * -1f;
			p = new Vector3(qx, 0f, qz);
			return e < s.r;
		}
	}

	public class Physics2D
	{
		// The game has no 2D colliders, so nothing is ever hit.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return new RaycastHit2D(); }
	}

	// Orthographic, looking straight down: screen pixel (x, y) of 1920x1080 is world (x/100 - 9.6, z = y/100 - 5.4).
	public sealed class Camera : Component
	{
		public float aspect = 1920f / 1080f, orthographicSize = 5.4f, nearClipPlane = 0.3f;

		// The first active camera.
		public static Camera main {
			get {
				foreach (Component c in Player.components)
					if (c is Camera && !c.destroyed && c.gameObject.activeInHierarchy) return (Camera)c;
				return null;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return new Vector3(position.x / 100f - 9.6f, transform.position.y - position.z, position.y / 100f - 5.4f);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 p = ScreenToWorldPoint(position);
			return new Ray(new Vector3(p.x, transform.position.y, p.z), new Vector3(0f, -1f, 0f));
		}
	}
}
