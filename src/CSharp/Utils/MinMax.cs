using UnityEngine;

namespace Utils
{
	[System.Serializable]
	public class MinMax
	{
		public float min;
		public float max;

		public MinMax(float min, float max)
		{
			this.min = min;
			this.max = max;
		}

		public float Clamp(float value)
		{
			return Mathf.Max(min, Mathf.Min(max, value));
		}

		/// <summary>
		/// A random value between min and max.
		/// </summary>
		public float Random()
		{
			return UnityEngine.Random.Range(min, max);
		}
	}
}
