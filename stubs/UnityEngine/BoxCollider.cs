// Stand-in for the engine's BoxCollider: world bounds from its transform (rotation ignored).
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				Vector3 absS = new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), System.Math.Abs(s.z));
				return new Bounds(transform.position + Vector3.Scale(center, s), Vector3.Scale(size, absS));
			}
		}
	}
}
