// Stand-in for the engine's Material.
namespace UnityEngine
{
	public class Material : Object
	{
		public Texture mainTexture;
	}
}
