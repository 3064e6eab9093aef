// Stand-in for the engine's Rigidbody: keeps its values, no simulation.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
	}
}
