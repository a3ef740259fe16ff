/*
 * After the base sequencer update each frame, advances every current shake by the frame time and
 * adds up their states. It then passes the summed position, orthographic size and angle offsets to
 * the camera modifiers.
 */
using UnityEngine;

namespace CameraControl
{
	internal class ShakeSequencer : Utils.Sequencer<Shake>
	{
		CameraModifiers m_cameraModifiers;
		ShakingConfig m_config;


		public ShakeSequencer(CameraModifiers cameraModifiers, ShakingConfig config)
		{
			m_cameraModifiers = cameraModifiers;
			m_config = config;
		}

		public override void Update()
		{
			base.Update();

			// Starts from an empty state, so the offsets applied with no active shakes are the
			// default values.
			Shake.ShakeState state = new Shake.ShakeState();
			foreach(Shake shake in GetCurrentItems())
			{
				shake.UpdateShake(Time.deltaTime);

				state += shake.state;
			}

			m_cameraModifiers.AddPositionOffset(state.positionOffset);
			m_cameraModifiers.AddOrthographicSizeOffset(state.fovOffset);
			m_cameraModifiers.AddAngleOffset(state.angleOffset);
		}
	}
}
