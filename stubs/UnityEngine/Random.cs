// Stand-in for the engine's Random (int Range: max exclusive; float Range: max inclusive).
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random();

		public static int Range(int min, int max) { return max > min ? rng.Next(min, max) : (max < min ? rng.Next(max + 1, min + 1) : min); }
		public static float Range(float min, float max) { return min + (float)(rng.Next() / (double)(int.MaxValue - 1)) * (max - min); }
	}
}
