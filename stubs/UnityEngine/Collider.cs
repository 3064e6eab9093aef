// Stand-in for the engine's Collider base component.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		internal bool InWorld { get { return enabled && gameObject.activeInHierarchy; } }
	}
}
