/*
 * Gameplay state: on start it shows the bottom bar and sums the destroy weight of every
 * obstacle-tagged object into Points, including prefabs listed as virtual children. It also gives
 * those obstacles' colliders a shared friction material. Each update ticks Points and re-enables
 * shooting whenever the multiplier changes to a positive multiple of the configured count.
 */
using UnityEngine;

namespace StateMachine
{
	public class StateGameplay : State
	{
		private PlayerController m_playerController;
		private int m_lastMultiplier;

		private PhysicsMaterial2D m_material;

		public override void Start(StartParameter parameter)
		{
			m_playerController = GameObject.Find("Player").GetComponent<PlayerController>();

			m_material = Resources.Load<PhysicsMaterial2D>("Materials/defaultFriction");

			MonoBehaviourSingleton<BottomBarUI>.Get().Show();

			int obstaclesCount = 0;
            GameObject[] obstaclesObjects = GameObject.FindGameObjectsWithTag("obstacle");
			foreach(GameObject obstacleGo in obstaclesObjects)
			{
                CountObstacle(ref obstaclesCount, obstacleGo);     
			}
            
			Points.obstaclesCount = obstaclesCount;
            Points.startObstaclesCount = obstaclesCount;
		}

        private void CountObstacle(ref int obstaclesCount, GameObject go)
        {
            SimpleObstacleBehaviour ob = go.GetComponent<SimpleObstacleBehaviour>();
            if (ob != null)
            {
                // Weight is minPlayerSpeedToDestroy rounded, e.g. 2.6 counts as 3.
                obstaclesCount += Mathf.RoundToInt(ob.minPlayerSpeedToDestroy);

                foreach (SimpleObstacleBehaviour.ChildConfig childConfig in ob.virtualChilds)
                {
                    if (childConfig.prefab != null)
                    {
                        // Recursing into child prefabs counts their weight before they exist in
                        // the scene, and also sets the material on the prefab's own colliders.
                        CountObstacle(ref obstaclesCount, childConfig.prefab);
                    }
                }
                Collider2D[] colliders = ob.GetComponents<Collider2D>();
                foreach (Collider2D col in colliders)
                {
                    col.sharedMaterial = m_material;
                }
            }
        }

		public override void Update()
		{
			Points.Update();

			// Checked only on change, so a multiplier resting at a qualifying value such as 5
			// allows shooting once, not every frame.
			if(m_lastMultiplier != Points.multiplier)
			{
				m_lastMultiplier = Points.multiplier;
				if(m_lastMultiplier > 0 && m_lastMultiplier % MonoBehaviourSingleton<Settings>.Get().pointsSettings.multiplierCountToAllowShooting == 0)
				{
					m_playerController.AllowShoot();
				}
			}
		}
		
		public override void Finish()
		{
		}
	}
}
