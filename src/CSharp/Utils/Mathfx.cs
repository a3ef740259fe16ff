using UnityEngine;

namespace Utils
{
	public static class Mathfx
	{
		public enum EaseType
		{
			LERP
		}

		/// <summary>
		/// Over t from 0 to 1: three bounces, each lower, dying away to 0.
		/// </summary>
		public static float Bounce(float t)
		{
			return Mathf.Abs((float)System.Math.Sin(t * System.Math.PI * 3.0)) * (1f - t);
		}
	}
}
