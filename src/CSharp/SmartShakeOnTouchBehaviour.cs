/*
 * Scales a camera shake to this body's own speed on collision. At or below the velocity minimum
 * nothing happens. Above it, the speed is capped and mapped onto the power and duration ranges.
 */
using UnityEngine;
using Utils;

[RequireComponent(typeof(Rigidbody2D))]
public class SmartShakeOnTouchBehaviour : MonoBehaviour
{
	public MinMax velocityMinMax;
	public MinMax shakePowerByVelocityMinMax;
	public MinMax shakeDurationByVelocityMinMax;
	public bool decreasingPower = true;
	public bool parallel = true;

	private void OnCollisionEnter2D(Collision2D col)
	{
		if(rigidbody2D != null)
		{
			float velocity = rigidbody2D.velocity.magnitude;
			
			if(velocity > velocityMinMax.min)
			{
				// For example, with a velocity range of 2–10, a speed of 14 is mapped as 10, the
				// top of the range.
				velocity = Mathf.Min(velocity, velocityMinMax.max);

				float shakePower = Utils.Utils.MapRange(velocity, velocityMinMax, shakePowerByVelocityMinMax);
				float shakeDuration = Utils.Utils.MapRange(velocity, velocityMinMax, shakeDurationByVelocityMinMax);
				MonoBehaviourSingleton<CameraControl.CameraControl>.Get().AddShake(
					new CameraControl.SimpleShake(
						shakePower,
						shakeDuration,
						decreasingPower,
						parallel
						)
					);
			}
		}
	}
}
