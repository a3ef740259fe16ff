/*
 * On any 2D collision, adds a shake with fixed settings to the camera control singleton, no matter
 * what was hit or how hard.
 */
using UnityEngine;

public class ShakeOnTouchBehaviour : MonoBehaviour
{
	public float shakePower = 0.5f;
	public float shakeDuration = 0.5f;
	public bool decreasingPower = true;
	public bool parallel = true;

	private void OnCollisionEnter2D(Collision2D col)
	{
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
