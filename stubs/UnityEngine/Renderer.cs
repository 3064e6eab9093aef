// Stand-in for the engine's Renderer: draws nothing, keeps enabled and its material.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		Material m_Material;

		public Material material
		{
			get { return m_Material ?? (m_Material = new Material()); }
			set { m_Material = value; }
		}
	}
}
