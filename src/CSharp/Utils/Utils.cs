using UnityEngine;

namespace Utils
{
	public static class Utils
	{
		/// <summary>
		/// Maps the value linearly from one range to the other.
		/// </summary>
		public static float MapRange(this float value, MinMax from, MinMax to)
		{
			return to.min + (value - from.min) / (from.max - from.min) * (to.max - to.min);
		}

		/// <summary>
		/// The signed shortest turn, in degrees (-180..180), from the current angle to the target angle.
		/// </summary>
		public static float DifferenceBetweenAngles(float current, float target)
		{
			float difference = (target - current) % 360f;
			if(difference > 180f)
			{
				difference -= 360f;
			}
			else if(difference < -180f)
			{
				difference += 360f;
			}
			return difference;
		}

		/// <summary>
		/// Eases from start to end, t going from 0 to 1 (LERP: the straight blend).
		/// </summary>
		public static Vector2 EaseVector2(Mathfx.EaseType easeType, Vector2 start, Vector2 end, float t)
		{
			return start + (end - start) * t;
		}

		public static Vector2 ToVector2(this Vector3 vector)
		{
			return new Vector2(vector.x, vector.y);
		}

		public static RectTransform GetRectTransform(this Transform transform)
		{
			return transform as RectTransform;
		}
	}
}
