/*
 * Singleton component that groups inspector-serialized tuning values into nested classes for the
 * tutorial, key bindings, explosion effects and scoring.
 */
using UnityEngine;
using Utils;

public class Settings : MonoBehaviourSingleton<Settings>
{
	[System.Serializable]
	public class TutorialSettings
	{
		public float droppingLength = 5f;
		public float droppingDuration = 1f;
	}

	[System.Serializable]
	public class InputSettings
	{
		public KeyCode leftLegKey = KeyCode.Z;
		public KeyCode rightLegKey = KeyCode.M;
		public KeyCode shootKey = KeyCode.Space;
	}

	[System.Serializable]
	public class EffectsSettings
	{
		/// <summary>
		/// These explosion ranges and the layer mask have no defaults here, so their values come
		/// only from the inspector.
		/// </summary>
		public MinMax explosionSizeMinMax;
		public MinMax explosionPowerMinMax;
		public MinMax explosionDistanceMinMax;
		public LayerMask explosionLayerMask;
	}

	[System.Serializable]
	public class PointsSettings
	{
		public float multiplierDropTime = 3f;
		/// <summary>
		/// The default of 3 is a count of multipliers, while multiplierDropTime is a duration.
		/// </summary>
		public int multiplierCountToAllowShooting = 3;
	}

	public TutorialSettings tutorialSettings;
	public InputSettings inputSettings;
	public EffectsSettings effectSettings;
	public PointsSettings pointsSettings;
}
