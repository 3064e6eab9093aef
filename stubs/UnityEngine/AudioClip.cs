// Stand-in for the engine's AudioClip: no sound data.
namespace UnityEngine
{
	public class AudioClip : Object
	{
	}
}
