// Stand-in for Unity 4's 2D physics as the game uses it: box colliders (rotation ignored),
// raycasts and point tests, the layer collision matrix, and trigger enter/exit messages.
// Rigidbodies only hold their values; nothing is simulated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		internal virtual bool Holds(Vector2 p) { return false; }
		internal virtual bool Overlaps(Collider2D other) { return false; }
		internal bool HasBody { get { for (Transform t = transform; t != null; t = t.parent) { if (t.GetComponent<Rigidbody2D>() != null) { return true; } } return false; } }
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		public Vector2 center;

		internal void Box(out Vector2 min, out Vector2 max)
		{
			Vector3 s = transform.lossyScale;
			Vector2 c = transform.position + new Vector3(center.x * s.x, center.y * s.y);
			Vector2 h = new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2);
			min = c - h;
			max = c + h;
		}
		internal override bool Holds(Vector2 p)
		{
			Vector2 min, max;
			Box(out min, out max);
			return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y;
		}
		internal override bool Overlaps(Collider2D other)
		{
			BoxCollider2D b = other as BoxCollider2D;
			if (b == null) { return false; }
			Vector2 amin, amax, bmin, bmax;
			Box(out amin, out amax);
			b.Box(out bmin, out bmax);
			return amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y;
		}
		// Distance along a downward or sideways ray to this box, or -1 when it misses.
		internal float Cast(Vector2 o, Vector2 d, float distance)
		{
			Vector2 min, max;
			Box(out min, out max);
			float t0 = 0, t1 = distance;
			float[] os = { o.x, o.y }, ds = { d.x, d.y }, mins = { min.x, min.y }, maxs = { max.x, max.y };
			for (int i = 0; i < 2; i++) {
				if (Math.Abs(ds[i]) < 1e-9f) {
					if (os[i] < mins[i] || os[i] > maxs[i]) { return -1; }
					continue;
				}
				float a = (mins[i] - os[i]) / ds[i], b = (maxs[i] - os[i]) / ds[i];
				t0 = Math.Max(t0, Math.Min(a, b));
				t1 = Math.Min(t1, Math.Max(a, b));
			}
			return t0 <= t1 ? t0 : -1;
		}
	}

	public sealed class Rigidbody2D : Component
	{
		bool sleeping;
		public Vector2 velocity;
		public float angularVelocity;
		public bool IsSleeping() { return sleeping; }
		public void Sleep() { sleeping = true; }
		public void WakeUp() { sleeping = false; }
	}

	public sealed class Rigidbody : Component
	{
		bool sleeping;
		public Vector3 velocity, angularVelocity;
		public bool IsSleeping() { return sleeping; }
		public void Sleep() { sleeping = true; }
		public void WakeUp() { sleeping = false; }
	}

	public struct RaycastHit2D
	{
		public Vector2 point;
		public float fraction;
		public Collider2D collider;
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public struct LayerMask
	{
		internal static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null };
		/// <summary>
		/// Only eight layers have names here, so any user layer gives an empty string, whereas
		/// Unity names the layers set up in the project.
		/// </summary>
		public static string LayerToName(int layer) { return layer >= 0 && layer < names.Length ? names[layer] ?? "" : ""; }
	}

	public static class Physics
	{
		/// <summary>
		/// The body is empty, so the 3D collision matrix is left as it is, unlike Unity, which
		/// changes it.
		/// </summary>
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore) { }
	}

	public static class Physics2D
	{
		static readonly bool[,] ignored = new bool[32, 32];
		static readonly HashSet<Tuple<Collider2D, Collider2D>> touching = new HashSet<Tuple<Collider2D, Collider2D>>();

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore) { ignored[layer1, layer2] = ignored[layer2, layer1] = ignore; }
		public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }
		public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return ignored[layer1, layer2]; }

		internal static IEnumerable<Collider2D> Colliders() { return Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled); }

		// Colliders holding the point, nearest to the camera (lowest z) first.
		internal static IEnumerable<Collider2D> Hits(Vector2 p, int mask)
		{
			return Colliders().Where(c => (mask & 1 << c.go.layer) != 0 && c.Holds(p)).OrderBy(c => c.transform.position.z);
		}

		public static Collider2D OverlapPoint(Vector2 point) { return Hits(point, ~0).FirstOrDefault(); }

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			Vector2 d = direction.magnitude > 0 ? direction / direction.magnitude : direction;
			RaycastHit2D best = new RaycastHit2D();
			float nearest = float.PositiveInfinity;
			foreach (BoxCollider2D c in Colliders().OfType<BoxCollider2D>()) {
				if ((layerMask & 1 << c.go.layer) == 0) { continue; }
				float t = c.Cast(origin, d, distance > 1e6f ? 1e6f : distance);
				if (t >= 0 && t < nearest) {
					nearest = t;
					best = new RaycastHit2D { collider = c, point = origin + d * t, fraction = distance > 0 ? t / distance : 0 };
				}
			}
			return best;
		}

		// At the physics step, before the mouse messages and Update: pairs that start to overlap get OnTriggerEnter2D, pairs that stop get OnTriggerExit2D.
		internal static void SendTriggers()
		{
			Collider2D[] all = Colliders().ToArray();
			HashSet<Tuple<Collider2D, Collider2D>> now = new HashSet<Tuple<Collider2D, Collider2D>>();
			for (int i = 0; i < all.Length; i++) {
				for (int j = i + 1; j < all.Length; j++) {
					Collider2D a = all[i], b = all[j];
					// With no isTrigger flag, any overlapping pair with a body on either side gets
					// trigger messages, whereas Unity sends those only when one collider is a
					// trigger and sends collision messages otherwise.
					if (ignored[a.go.layer, b.go.layer] || a.go == b.go || !(a.HasBody || b.HasBody) || !a.Overlaps(b)) { continue; }
					now.Add(Tuple.Create(a, b));
				}
			}
			foreach (Tuple<Collider2D, Collider2D> p in now.Where(p => !touching.Contains(p)).ToList()) { Pair(p, "OnTriggerEnter2D"); }
			foreach (Tuple<Collider2D, Collider2D> p in touching.Where(p => !now.Contains(p)).ToList()) {
				if (p.Item1 && p.Item2) { Pair(p, "OnTriggerExit2D"); }
			}
			touching.Clear();
			touching.UnionWith(now);
		}

		static void Pair(Tuple<Collider2D, Collider2D> p, string message)
		{
			if (p.Item1 && p.Item2) { p.Item1.SendMessage(message, p.Item2); }
			if (p.Item1 && p.Item2) { p.Item2.SendMessage(message, p.Item1); }
		}
	}
}
