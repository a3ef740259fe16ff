/*
 * Intro state: the player starts with every control locked, hangs from a rope prefab by a distance
 * joint, and is lowered as the joint lengthens over droppingDuration. Once fully lowered, leg and
 * foot control is unlocked and the intro light is told to show. The state then waits for both leg
 * keys to be held together past a second before switching to gameplay. Finish frees body rotation,
 * hand poses and shooting, and destroys the rope and light.
 */
using UnityEngine;

namespace StateMachine
{
	public class StateIntro : State
	{
		private enum TutorialState
		{
			DROPPING,
			LEFT_LEG,
			RIGHT_LEG,
			BOTH_LEGS
		}
		/// <summary>
		/// Starts as DROPPING, the enum's default value.
		/// </summary>
		private TutorialState m_tutorialState;

		private float m_dropTimeStart;
		private float m_dropStartDistance;
		private float m_dropDestination;

		private float m_holdTimer;
		private const float HOW_LONG_TO_HOLD = 1f;

		private DistanceLineBehaviour m_ropeBehaviour;
		private PlayerController m_playerController;
		private DistanceJoint2D m_joint;

		public override void Start(StartParameter parameter)
		{
			m_playerController = GameObject.Find("Player").GetComponent<PlayerController>();
			m_playerController.restrictions.allowShooting = false;
			m_playerController.restrictions.allowLeftLeg = false;
			m_playerController.restrictions.allowLeftFoot = false;
			m_playerController.restrictions.allowRightLeg = false;
			m_playerController.restrictions.allowRightFoot = false;
			m_playerController.restrictions.allowHandPoses = false;

			Transform bodyTransform = m_playerController.transform.FindChild("playerBody");

			GameObject ropePrefab = Resources.Load<GameObject>("Prefabs/Rope");
			m_ropeBehaviour = (Object.Instantiate(ropePrefab) as GameObject).GetComponent<DistanceLineBehaviour>();
			
			m_joint = m_ropeBehaviour.GetComponent<DistanceJoint2D>();
			m_joint.connectedBody = bodyTransform.rigidbody2D;

			// Keeps the body upright while it hangs; Finish restores free rotation.
			bodyTransform.rigidbody2D.fixedAngle = true;

			m_dropTimeStart = Time.time;
			m_dropStartDistance = Vector2.Distance(m_joint.transform.position, bodyTransform.position);
			// Target rope length is the starting distance plus droppingLength.
			m_dropDestination = m_dropStartDistance + MonoBehaviourSingleton<Settings>.Get().tutorialSettings.droppingLength;

			MonoBehaviourSingleton<GameplayMusicBehaviour>.Get().StartMusic();
		}

		public override void Update()
		{
			UpdateState(m_tutorialState);
		}

		private void UpdateState(TutorialState state)
		{
			switch(state)
			{
				case TutorialState.DROPPING:
					// Lerp clamps its fraction to 1, so the length stops at the target; e.g.
					// halfway through droppingDuration it sits midway between start and
					// destination.
					m_joint.distance = Mathf.Lerp(m_dropStartDistance, m_dropDestination, (Time.time - m_dropTimeStart) / MonoBehaviourSingleton<Settings>.Get().tutorialSettings.droppingDuration);
					// Arrival counts within 0.1 of the target, slightly before the fraction
					// reaches 1.
					if(Mathf.Abs(m_joint.distance - m_dropDestination) < 0.1f)
					{
						m_tutorialState = TutorialState.BOTH_LEGS;
						m_playerController.restrictions.allowLeftLeg = true;
						m_playerController.restrictions.allowLeftFoot = true;
						m_playerController.restrictions.allowRightLeg = true;
						m_playerController.restrictions.allowRightFoot = true;

						GameObject introLight = GameObject.Find("IntroLight");
						if(introLight != null)
						{
							introLight.GetComponent<LightTutorialScript>().pokazywac = true;
						}
					}
					break;
				case TutorialState.LEFT_LEG:
					if(Input.GetKeyDown(MonoBehaviourSingleton<Settings>.Get().inputSettings.leftLegKey))
					{
						m_tutorialState = TutorialState.RIGHT_LEG;
						m_playerController.restrictions.allowRightLeg = true;
						m_playerController.restrictions.allowRightFoot = true;
					}
					break;
				case TutorialState.RIGHT_LEG:
					if(Input.GetKeyDown(MonoBehaviourSingleton<Settings>.Get().inputSettings.rightLegKey))
					{
						m_tutorialState = TutorialState.BOTH_LEGS;
					}
					break;
				case TutorialState.BOTH_LEGS:
					if(Input.GetKey(MonoBehaviourSingleton<Settings>.Get().inputSettings.leftLegKey) &&
					   Input.GetKey(MonoBehaviourSingleton<Settings>.Get().inputSettings.rightLegKey))
					{
						// Time adds up only while both keys stay down; releasing either resets it,
						// so one unbroken hold longer than HOW_LONG_TO_HOLD is needed.
						m_holdTimer += Time.deltaTime;
						if(m_holdTimer > HOW_LONG_TO_HOLD)
						{
							MonoBehaviourSingleton<StateControl>.Get().ChangeState(StateID.GAMEPLAY);
						}
					}
					else
					{
						m_holdTimer = 0f;
					}
					break;
			}
		}
		
		public override void Finish()
		{
			// Found by name again rather than cached, so the child must still be named playerBody.
			Rigidbody2D body = m_playerController.transform.FindChild("playerBody").rigidbody2D;
			body.fixedAngle = false;

			m_playerController.restrictions.allowHandPoses = true;
			m_playerController.restrictions.allowShooting = true;

			GameObject introLight = GameObject.Find("IntroLight");
			if(introLight != null)
			{
				Object.Destroy(introLight);
			}

			Object.Destroy(m_ropeBehaviour.gameObject);
		}
	}
}
