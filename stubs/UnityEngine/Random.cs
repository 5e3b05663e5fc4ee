// Stand-in for UnityEngine.Random: a seedable generator (Random.seed) behind Range and value.
namespace UnityEngine
{
	public static class Random
	{
		static int currentSeed = 1;
		static System.Random generator = new System.Random(1);

		public static int seed
		{
			get { return currentSeed; }
			set
			{
				currentSeed = value;
				generator = new System.Random(value);
			}
		}

		// min inclusive, max exclusive; min when the range is empty.
		public static int Range(int min, int max)
		{
			return max > min ? generator.Next(min, max) : min;
		}

		// min and max inclusive.
		public static float Range(float min, float max)
		{
			return min + (float)generator.NextDouble() * (max - min);
		}

		public static float value
		{
			get { return (float)generator.NextDouble(); }
		}
	}
}
