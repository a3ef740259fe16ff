/*
 * Replaces the base obstacle death with an explosion. It spawns a shared explosion prefab at the
 * obstacle and scales both the effect and the bang volume to the sprite's size. It then destroys
 * the obstacle without calling the base death, so no colliders are disabled and no child pieces
 * are spawned.
 */
using UnityEngine;
using Utils;

public class LastPartObstacleBehaviour : SimpleObstacleBehaviour
{
	private static GameObject m_explosionPrefab;
	/// <summary>
	/// The prefab is loaded from Resources on first use and cached in the static field for every
	/// instance.
	/// </summary>
	private static GameObject explosionPrefab
	{
		get
		{
			if(m_explosionPrefab == null)
			{
				m_explosionPrefab = Resources.Load<GameObject>("Prefabs/Explosion");
			}
			return m_explosionPrefab;
		}
	}

	protected override void Die(Vector3 onPoint)
	{
		Transform explosion = (Instantiate(explosionPrefab, transform.position, transform.rotation) as GameObject).transform;

		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
		if(spriteRenderer != null)
		{
			float size = Mathf.Max(spriteRenderer.bounds.size.x, spriteRenderer.bounds.size.y);
			explosion.localScale = new Vector3(size, size, 1f);

			// The larger sprite side is mapped from the 1–30 range onto volumes from 0.2 to 1.
			float volume = Utils.Utils.MapRange(size, new MinMax(1f, 30f), new MinMax(0.2f, 1f));

			MonoBehaviourSingleton<AudioManager>.Get().PlaySound(
				"bang",
				new AudioManager.SoundConfig()
				{
					baseVolume = volume
				});

		}

		Destroy(gameObject);
	}
}
