/*
 * Breakable obstacle. Once its spawn grace period has passed, a hit from the player's body that is
 * faster than a threshold scores points and disables its colliders. It then destroys the obstacle
 * and spawns replacement pieces that inherit its velocity and get a push at the contact point.
 * Subclasses hook in through AfterStart and by overriding Die.
 */
using UnityEngine;
using Utils;

public class SimpleObstacleBehaviour : MonoBehaviour
{
	[System.Serializable]
	public class ChildConfig
	{
		public GameObject prefab;
		public Vector2 force;
	}

	public string audioFileName = string.Empty;
	public float audioVolume = 0.75f;

	public ChildConfig[] virtualChilds;

	public float minPlayerSpeedToDestroy = 5f;
	private const float CAN_DIE_BLOCK_DURATION = 0.5f;
	private float m_canDieTime;

	private void Start()
	{
		// The obstacle ignores the player for 0.5 seconds after Start.
		m_canDieTime = Time.time + CAN_DIE_BLOCK_DURATION;
		AfterStart();
	}

	protected virtual void AfterStart()
	{
	}

	protected virtual void Die(Vector3 onPoint)
	{
		// Disabling the colliders stops further contacts from triggering another death before the
		// deferred destroy takes effect.
		Collider2D[] colliders = GetComponents<Collider2D>();
		foreach(Collider2D col in colliders)
		{
			col.enabled = false;
		}

        // Destroy is deferred to the end of the frame, so the transform is still readable in the
        // loop below.
        Destroy(gameObject);

		foreach(ChildConfig config in virtualChilds)
		{
            // The prefab's local offset is added as a plain world offset, not rotated or scaled.
            // An obstacle at (2,0,0) with a prefab offset of (1,0,0) spawns the piece at (3,0,0).
            Vector3 pos = transform.position + config.prefab.transform.localPosition;
            Vector3 rot = transform.eulerAngles + config.prefab.transform.localEulerAngles;

            Transform child = (Instantiate(config.prefab, pos, Quaternion.Euler(rot)) as GameObject).transform;
            // Scales multiply component by component. A prefab scale of (1,2,1) under an obstacle
            // scale of (2,2,1) gives (2,4,1).
            child.localScale = new Vector3(
                child.localScale.x * transform.localScale.x,
                child.localScale.y * transform.localScale.y,
                child.localScale.z * transform.localScale.z
                );
            child.parent = transform.root;

            Rigidbody2D childRigidbody = child.rigidbody2D;
            if (childRigidbody != null) 
            {
                if(rigidbody2D != null)
                {
                    childRigidbody.velocity = rigidbody2D.velocity;
                    childRigidbody.angularVelocity = rigidbody2D.angularVelocity;
                }

				// The force is applied after the inherited velocity is set, at the first contact
				// point of the hit.
				childRigidbody.AddForceAtPosition(config.force, onPoint);
            }
		}
	}

	private void CountPoint()
	{
		// The speed threshold itself is passed as the point value.
		Points.Add(minPlayerSpeedToDestroy);
	}

	private void OnCollisionEnter2D(Collision2D col)
	{
		if(Time.time > m_canDieTime && col.collider.gameObject.layer == LayerMask.NameToLayer("player"))
		{
			Transform parent = col.collider.transform;
			// Walks up from the hit collider to the ancestor named "playerBody"; the result is
			// null if there is none.
			while(parent != null && parent.name != "playerBody")
			{
				parent = parent.parent;
			}
			
			if(parent != null && parent.name == "playerBody" && parent.rigidbody2D != null)
			{
				// The test is strictly greater, so with the default of 5 a speed of exactly 5 does
				// not break the obstacle.
				if(parent.rigidbody2D.velocity.magnitude > minPlayerSpeedToDestroy)
				{
					CountPoint();
					Die(col.contacts[0].point);

					if(!string.IsNullOrEmpty(audioFileName))
					{
						MonoBehaviourSingleton<AudioManager>.Get().PlaySound(
							audioFileName,
							new AudioManager.SoundConfig()
						{
							where = transform.position,
							baseVolume = audioVolume
						});
					}
				}
			}
		}
	}
}
