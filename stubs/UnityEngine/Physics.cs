// Stand-in for UnityEngine's colliders, camera projection and trigger contacts: a collider is a box
// (center, size) in its object's space; a ray meets it in world space; nothing is rendered.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		bool on = true;
		public bool enabled { get { return on; } set { on = value; } }
		public bool isTrigger;
		internal virtual Vector3 BoxCenter { get { return Vector3.zero; } }
		internal virtual Vector3 BoxSize { get { return Vector3.one; } }

		public bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit ();
			if (!on || go == null || !go.activeInHierarchy) return false;
			// the ray in the collider's box space
			Transform t = transform;
			Vector3 o = t.InverseTransformPoint (ray.origin) - BoxCenter;
			Vector3 d = t.InverseTransformPoint (ray.origin + ray.direction) - BoxCenter - o;
			Vector3 half = BoxSize / 2f;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++) {
				if (Mathf.Abs (d [i]) < 1E-9f) {
					if (o [i] < -half [i] || o [i] > half [i]) return false;
					continue;
				}
				float t1 = (-half [i] - o [i]) / d [i], t2 = (half [i] - o [i]) / d [i];
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				tmin = Mathf.Max (tmin, t1);
				tmax = Mathf.Min (tmax, t2);
				if (tmin > tmax) return false;
			}
			if (tmax < 0f) return false;
			float dist = Mathf.Max (tmin, 0f);
			if (dist > maxDistance) return false;
			hitInfo = new RaycastHit { point = ray.GetPoint (dist), distance = dist, collider = this };
			return true;
		}

		/// <summary>The world-space box, as min and max corners of its eight transformed corners.</summary>
		internal void WorldBounds (out Vector3 min, out Vector3 max)
		{
			min = new Vector3 (float.MaxValue, float.MaxValue, float.MaxValue);
			max = -min;
			Vector3 h = BoxSize / 2f;
			for (int i = 0; i < 8; i++) {
				Vector3 c = transform.TransformPoint (BoxCenter + new Vector3 ((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
				min = new Vector3 (Mathf.Min (min.x, c.x), Mathf.Min (min.y, c.y), Mathf.Min (min.z, c.z));
				max = new Vector3 (Mathf.Max (max.x, c.x), Mathf.Max (max.y, c.y), Mathf.Max (max.z, c.z));
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		internal override Vector3 BoxCenter { get { return center; } }
		internal override Vector3 BoxSize { get { return size; } }
	}

	/// <summary>A mesh collider is taken as the unit box of its object (meshes are not loaded).</summary>
	public class MeshCollider : Collider { }

	/// <summary>Trigger contacts: a collider marked isTrigger that starts to overlap another collider's box.</summary>
	public static class Physics
	{
		static HashSet<string> touching = new HashSet<string> ();

		internal static void Step ()
		{
			Collider[] all = Engine.AllObjects ().Where (g => g.activeInHierarchy)
				.SelectMany (g => g.GetComponents<Collider> ()).Where (c => c.enabled).ToArray ();
			HashSet<string> now = new HashSet<string> ();
			List<KeyValuePair<Collider, Collider>> enter = new List<KeyValuePair<Collider, Collider>> ();
			for (int i = 0; i < all.Length; i++)
				for (int j = i + 1; j < all.Length; j++) {
					Collider a = all [i], b = all [j];
					// A pair counts when either collider is a trigger, and no Rigidbody is needed.
					// Unity sends trigger messages only when one of the two objects has a
					// Rigidbody.
					if (!a.isTrigger && !b.isTrigger || a.gameObject == b.gameObject) continue;
					Vector3 amin, amax, bmin, bmax;
					a.WorldBounds (out amin, out amax);
					b.WorldBounds (out bmin, out bmax);
					if (amin.x > bmax.x || bmin.x > amax.x || amin.y > bmax.y || bmin.y > amax.y || amin.z > bmax.z || bmin.z > amax.z) continue;
					string key = a.GetInstanceID () + ":" + b.GetInstanceID ();
					now.Add (key);
					if (!touching.Contains (key)) enter.Add (new KeyValuePair<Collider, Collider> (a, b));
				}
			// Only entering is reported. Pairs that stop overlapping just drop out of the set,
			// with no OnTriggerExit, and no OnTriggerStay is ever sent, unlike Unity.
			touching = now;
			foreach (KeyValuePair<Collider, Collider> p in enter) {
				// Engine.Send passes over disabled behaviours. Unity delivers trigger messages to
				// disabled scripts too.
				Engine.Send (p.Key.gameObject, "OnTriggerEnter", new object[] { p.Value });
				Engine.Send (p.Value.gameObject, "OnTriggerEnter", new object[] { p.Key });
			}
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		Matrix4x4? projection;

		public static Camera main {
			get {
				return Engine.AllObjects ().Where (g => g.activeInHierarchy && g.tag == "MainCamera")
					.Select (g => g.GetComponent<Camera> ()).FirstOrDefault (c => c != null && c.enabled);
			}
		}
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public Matrix4x4 projectionMatrix {
			get {
				if (projection.HasValue) return projection.Value;
				float f = 1f / Mathf.Tan (fieldOfView * Mathf.Deg2Rad / 2f);
				Matrix4x4 m = new Matrix4x4 ();
				m.m00 = f / aspect; m.m11 = f;
				m.m22 = -(farClipPlane + nearClipPlane) / (farClipPlane - nearClipPlane);
				m.m23 = -2f * farClipPlane * nearClipPlane / (farClipPlane - nearClipPlane);
				m.m32 = -1f;
				return m;
			}
			// Setting the matrix also writes a log line, which Unity does not do.
			set { projection = value; Debug.Log ("[Camera] " + name + " projection set, x scale " + value.m00.ToString ("0.###")); }
		}

		float TanHalf { get { return Mathf.Tan (fieldOfView * Mathf.Deg2Rad / 2f); } }
		/// <summary>A screen point (pixels, origin bottom left) in camera space at depth z.</summary>
		Vector3 CameraSpace (Vector3 p, float z)
		{
			float nx = 2f * p.x / Screen.width - 1f, ny = 2f * p.y / Screen.height - 1f;
			return new Vector3 (nx * TanHalf * aspect * z, ny * TanHalf * z, z);
		}
		public Ray ScreenPointToRay (Vector3 p)
		{
			Vector3 near = transform.TransformPoint (Unscaled (CameraSpace (p, nearClipPlane)));
			Vector3 dir = transform.rotation * CameraSpace (p, 1f);
			return new Ray (near, dir);
		}
		Vector3 Unscaled (Vector3 v) { Vector3 s = transform.lossyScale; return new Vector3 (v.x / s.x, v.y / s.y, v.z / s.z); }
		public Vector3 ScreenToWorldPoint (Vector3 p) { return transform.position + transform.rotation * CameraSpace (p, p.z); }
		public Vector3 WorldToScreenPoint (Vector3 w)
		{
			Vector3 c = Quaternion.Inverse (transform.rotation) * (w - transform.position);
			if (Mathf.Abs (c.z) < 1E-6f) return new Vector3 (0f, 0f, c.z);
			float nx = c.x / (c.z * TanHalf * aspect), ny = c.y / (c.z * TanHalf);
			return new Vector3 ((nx + 1f) / 2f * Screen.width, (ny + 1f) / 2f * Screen.height, c.z);
		}
	}
}
