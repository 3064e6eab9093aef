// Stand-in for the engine's Texture2D: a blank image; like the engine's stand-in for data it cannot decode, 8x8.
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		internal Texture2D() { width = 8; height = 8; }
	}
}
