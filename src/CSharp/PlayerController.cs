/*
 * Drives a physics ragdoll: each fixed step applies restriction changes, swings legs and feet
 * toward their min angle while the matching key is held and back toward max otherwise, then
 * handles shooting. Update only latches the shoot key, and FixedUpdate turns it into an upward
 * impulse on the body. Until ShootEnd runs (scheduled by Invoke), the limbs are forced to the
 * shootConfig angles. Shooting stays off until AllowShoot is called from outside.
 */
using UnityEngine;
using Utils;

public class PlayerController : MonoBehaviour
{
	[System.Serializable]
	public class PlayerControllerRestrictions
	{
		public bool allowLeftLeg = true;
		public bool allowRightLeg = true;
		public bool allowLeftFoot = true;
		public bool allowRightFoot = true;
		public bool allowShooting = true;
		public bool allowHandPoses = true;
		
		[HideInInspector]
		public bool oldAllowHandPoses = true;
	}

	[System.Serializable]
	public class LimbConfig
	{
		public Rigidbody2D limbRigidbody;
		public MinMax angleMinMax;
		public float moveSpeedMultiplier = 20f;
		/// <summary>
		/// Dead zone in degrees: inside it RotateLimb sets no new velocity.
		/// </summary>
		public float minAngleDiffToMove = 10f;
	}

	[System.Serializable]
	public class ShootConfig
	{
		public Rigidbody2D bodyRigidbody;
		public ParticleSystem shootParticles;
		public Renderer shootAllowedIndicator;
		public float shootPower = 1000f;
		public float shootBlockDuration = 0.5f;

		public float leftLegAngle;
		public float rightLegAngle;
		public float leftFootAngle;
		public float rightFootAngle;
	}

	public LimbConfig leftLeg = new LimbConfig();
	public LimbConfig rightLeg = new LimbConfig();
	public LimbConfig leftFoot = new LimbConfig();
	public LimbConfig rightFoot = new LimbConfig();

	public PlayerControllerRestrictions restrictions;
	public ShootConfig shootConfig;
	/// <summary>
	/// Slows the swing back with the key released, e.g. multiplier 20 × 0.25 gives 5 per degree of
	/// remaining difference.
	/// </summary>
	public float restretchSpeedMultiplier = 0.25f;

	/// <summary>
	/// Set from a shot until ShootEnd; while set, ShootUpdate overrides the angles UpdateControl
	/// chose in the same step.
	/// </summary>
	private bool m_temporaryShootBlock = false;
	private PlayerAnimatorBehaviour m_playerAnimator;

	/// <summary>
	/// Toggled with K; when set, a limb inside its dead zone is stopped rather than left turning.
	/// </summary>
	bool zerowanie = false;
	private bool m_shootKeyDown = false;

	private void Awake()
	{
		m_playerAnimator = GetComponent<PlayerAnimatorBehaviour>();
		// Puts the body's centre of mass one unit down its local y axis.
		shootConfig.bodyRigidbody.centerOfMass = new Vector2(0f, -1f);
		shootConfig.shootParticles.enableEmission = false;
		shootConfig.shootAllowedIndicator.enabled = false;
	}

	private void FixedUpdate()
	{
		UpdateRestrictions();
		UpdateControl();
		if(m_shootKeyDown &&
		   restrictions.allowShooting)
		{
			ShootStart();
		}
		// Cleared every step, so a press made while shooting is off is dropped, not queued.
		m_shootKeyDown = false;

		if(m_temporaryShootBlock)
		{
			ShootUpdate();
		}

		if(Input.GetKeyDown(KeyCode.K))
		{
			zerowanie = !zerowanie;
		}
	}

	// a key press lasts one frame, which may run no physics step or several: it is kept for the next step
	private void Update()
	{
		m_shootKeyDown |= Input.GetKeyDown(MonoBehaviourSingleton<Settings>.Get().inputSettings.shootKey);
	}

	private void UpdateRestrictions()
	{
		if(restrictions.allowHandPoses != restrictions.oldAllowHandPoses)
		{
			restrictions.oldAllowHandPoses = restrictions.allowHandPoses;
			m_playerAnimator.enabled = restrictions.allowHandPoses;
		}
	}

	private void UpdateControl()
	{
		if(Input.GetKey(MonoBehaviourSingleton<Settings>.Get().inputSettings.leftLegKey))
		{
			// A held key bends toward min at full speed, and a released key lets the limb return
			// toward max at the restretch rate.
			if(restrictions.allowLeftLeg) RotateLimb(ref leftLeg, leftLeg.angleMinMax.min);
			if(restrictions.allowLeftFoot) RotateLimb(ref leftFoot, leftFoot.angleMinMax.min);
		}
		else
		{
			if(restrictions.allowLeftLeg) RotateLimb(ref leftLeg, leftLeg.angleMinMax.max, false);
			if(restrictions.allowLeftFoot) RotateLimb(ref leftFoot, leftFoot.angleMinMax.max, false);
		}

		if(Input.GetKey(MonoBehaviourSingleton<Settings>.Get().inputSettings.rightLegKey))
		{
			if(restrictions.allowRightLeg) RotateLimb(ref rightLeg, rightLeg.angleMinMax.min);
			if(restrictions.allowRightFoot) RotateLimb(ref rightFoot, rightFoot.angleMinMax.min);
		}
		else
		{
			if(restrictions.allowRightLeg) RotateLimb(ref rightLeg, rightLeg.angleMinMax.max, false);
			if(restrictions.allowRightFoot) RotateLimb(ref rightFoot, rightFoot.angleMinMax.max, false);
		}
	}

	private void ShootStart()
	{
		shootConfig.bodyRigidbody.AddForce((Vector2)shootConfig.bodyRigidbody.transform.up * shootConfig.shootPower, ForceMode2D.Impulse);
		shootConfig.shootParticles.enableEmission = true;
		restrictions.allowShooting = false;
		m_temporaryShootBlock = true;
        m_playerAnimator.StartShootPose();
		if(shootConfig.shootAllowedIndicator != null) shootConfig.shootAllowedIndicator.enabled = false;

		// ShootEnd is looked up by name after shootBlockDuration seconds, so the method name must
		// stay as it is.
		Invoke("ShootEnd", shootConfig.shootBlockDuration);

		MonoBehaviourSingleton<AudioManager>.Get().PlaySound(
			"stars",
			new AudioManager.SoundConfig()
			{
				baseVolume = 0.75f
			});
	}

	private void ShootUpdate()
	{
		RotateLimb(ref leftLeg, shootConfig.leftLegAngle);
		RotateLimb(ref rightLeg, shootConfig.rightLegAngle);
		RotateLimb(ref leftFoot, shootConfig.leftFootAngle);
		RotateLimb(ref rightFoot, shootConfig.rightFootAngle);
	}

	private void ShootEnd()
	{
		m_playerAnimator.EndShootPose();
		shootConfig.shootParticles.enableEmission = false;
		m_temporaryShootBlock = false;
	}

	public void AllowShoot()
	{
		restrictions.allowShooting = true;
		if(shootConfig.shootAllowedIndicator != null) shootConfig.shootAllowedIndicator.enabled = true;
	}

	private void RotateLimb(ref LimbConfig limb, float destAngle, bool stretch = true)
	{
		Transform limbTransform = limb.limbRigidbody.transform;
		// Angular velocity is proportional to this difference; e.g. 30° with multiplier 20 gives
		// 600 while stretching and 150 with restretch 0.25.
		float diff = Utils.Utils.DifferenceBetweenAngles(limbTransform.localEulerAngles.z, destAngle);
		if(Mathf.Abs(diff) > limb.minAngleDiffToMove)
		{
            limbTransform.rigidbody2D.angularVelocity = limb.moveSpeedMultiplier * (stretch ? 1f : restretchSpeedMultiplier) * diff;
		}
		else if(zerowanie)
		{
            limbTransform.rigidbody2D.angularVelocity = 0f;
		}
	}
}
