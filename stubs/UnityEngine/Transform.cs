// Stand-in for the engine's Transform: parent/children, local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parentT; }
			set
			{
				if (ReferenceEquals(parentT, value)) return;
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				EngineHost.ChangeActive(go, () =>
				{
					if (parentT != null) parentT.children.Remove(this);
					parentT = value;
					if (value != null) value.children.Add(this);
				});
				position = pos;
				rotation = rot;
				Vector3 ps = parentT == null ? Vector3.one : parentT.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
		}

		internal Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		// Direct child by name, or a path "a/b" below this transform; inactive children count too.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform found = null;
				foreach (Transform c in t.children)
					if (c.name == part) { found = c; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}

		public Vector3 position
		{
			get { return parentT == null ? localPosition : parentT.Point(localPosition); }
			set { localPosition = parentT == null ? value : parentT.InversePoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : Inverse(parentT.rotation) * value; }
		}
		public Vector3 lossyScale { get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return Rotate(rotation, new Vector3(0f, 0f, 1f)); } }

		// Moves along this transform's own axes.
		public void Translate(Vector3 translation) { position = position + Rotate(rotation, translation); }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }

		Vector3 Point(Vector3 v)
		{
			Vector3 p = localPosition + Rotate(localRotation, Vector3.Scale(localScale, v));
			return parentT == null ? p : parentT.Point(p);
		}
		Vector3 InversePoint(Vector3 w)
		{
			if (parentT != null) w = parentT.InversePoint(w);
			Vector3 p = Rotate(Inverse(localRotation), w - localPosition);
			return new Vector3(Div(p.x, localScale.x), Div(p.y, localScale.y), Div(p.z, localScale.z));
		}
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
		static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
		static Vector3 Rotate(Quaternion q, Vector3 v)
		{
			// v + 2w(u x v) + 2u x (u x v), u = (x, y, z)
			float cx = q.y * v.z - q.z * v.y, cy = q.z * v.x - q.x * v.z, cz = q.x * v.y - q.y * v.x;
			float dx = q.y * cz - q.z * cy, dy = q.z * cx - q.x * cz, dz = q.x * cy - q.y * cx;
			return new Vector3(v.x + 2f * (q.w * cx + dx), v.y + 2f * (q.w * cy + dy), v.z + 2f * (q.w * cz + dz));
		}
	}
}
