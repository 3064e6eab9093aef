// Stand-in for the engine's Physics: box raycasts and trigger overlap messages, no simulation.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static List<Collider> Live()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in EngineHost.AllObjects)
				foreach (Collider c in go.GetComponents<Collider>())
					if (c != null && c.InWorld) list.Add(c);
			return list;
		}

		// The nearest box along the ray.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			float best = float.PositiveInfinity;
			foreach (Collider c in Live())
			{
				float t;
				if (Slab(ray, c.bounds, out t) && t < best)
				{
					best = t;
					hitInfo = new RaycastHit { collider = c };
				}
			}
			return hitInfo.collider != null;
		}

		// Entry distance of the ray into the box, slab method; as in the engine, a box holding the origin is not hit.
		static bool Slab(Ray ray, Bounds b, out float t)
		{
			float tMin = 0f, tMax = float.PositiveInfinity;
			Vector3 o = ray.origin, d = ray.direction, lo = b.min, hi = b.max;
			float[] O = { o.x, o.y, o.z }, D = { d.x, d.y, d.z }, L = { lo.x, lo.y, lo.z }, H = { hi.x, hi.y, hi.z };
			bool inside = true;
			t = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (O[i] < L[i] || O[i] > H[i]) inside = false;
				if (D[i] == 0f)
				{
					if (O[i] < L[i] || O[i] > H[i]) return false;
					continue;
				}
				float t1 = (L[i] - O[i]) / D[i], t2 = (H[i] - O[i]) / D[i];
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > tMin) tMin = t1;
				if (t2 < tMax) tMax = t2;
				if (tMin > tMax) return false;
			}
			t = tMin;
			return !inside;
		}

		// Once per frame from EngineHost.Step: OnTriggerEnter on both objects when a trigger overlap begins.
		internal static void StepTriggers()
		{
			List<Collider> live = Live();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider a = live[i], b = live[j];
					if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger) || !a.bounds.Intersects(b.bounds)) continue;
					var key = touching.Contains((b, a)) ? (b, a) : (a, b);
					now.Add(key);
					if (touching.Contains(key)) continue;
					Send(a, b);
					Send(b, a);
				}
			touching = now;
		}

		static void Send(Collider self, Collider other)
		{
			self.gameObject.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
			for (Transform t = self.transform; t != null; t = t.parent)
				if (t.GetComponent<Rigidbody>() != null)
				{
					if (t != self.transform) t.gameObject.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
					break;
				}
		}

		internal static void Reset() { touching.Clear(); }
	}
}
