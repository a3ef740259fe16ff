/*
 * Holds the static score state: points, a combo multiplier, and the remaining versus starting
 * obstacle weight that gives the destroy percentage. The multiplier rises with each Add and falls
 * to 0 once multiplierDropTime passes without one. Setting multiplier also pushes it to the bottom
 * bar and the music.
 */
using UnityEngine;

public static class Points
{
	private static int m_points = 0;
	public static int points
	{
		get { return m_points; }
		set { m_points = value; }
	}

	private static int m_multiplier = 1;
	public static int multiplier
	{
		get { return m_multiplier; }
		set
		{
            m_multiplier = value;
            bottomBar.SetMultiplier(m_multiplier);
            MonoBehaviourSingleton<GameplayMusicBehaviour>.Get().SetDestinedMultiplier(m_multiplier);
		}
	}

	private static float m_multiplierEndTime;

    private static int m_obstaclesCount = 0;
    public static int obstaclesCount { get { return m_obstaclesCount; } set { m_obstaclesCount = value; } }

    private static int m_startObstaclesCount = 0;
    public static int startObstaclesCount { get { return m_startObstaclesCount; } set { m_startObstaclesCount = value; } }

	private static BottomBarUI m_bottomBar;
	private static BottomBarUI bottomBar
	{
		get
		{
			if(m_bottomBar == null)
			{
				m_bottomBar = MonoBehaviourSingleton<BottomBarUI>.Get();
			}
			return m_bottomBar;
		}
	}

	public static void Clear()
	{
        // Assigned right to left, so multiplier goes through its setter and the bar and music
        // receive 0.
        obstaclesCount = startObstaclesCount = multiplier = points = 0;
		m_multiplierEndTime = 0f;
		UpdateBar();
	}

	public static void Add(float points)
	{
		// Raised before scoring, so after a drop to 0 the first hit scores ×1; e.g. Add(3) with
		// multiplier 2 makes it 3 and gains 9 points.
		multiplier++;

		int obstaclesAdded = Mathf.RoundToInt(points);
		m_obstaclesCount -= obstaclesAdded;

		int gainedPoints = obstaclesAdded * m_multiplier;
		m_points += gainedPoints;

		UpdateBar();

		m_multiplierEndTime = Time.time + MonoBehaviourSingleton<Settings>.Get().pointsSettings.multiplierDropTime;
	}

	public static void Update()
	{
		if(Time.time > m_multiplierEndTime)
		{
			multiplier = 0;
			ClearBar();
		}
	}

	public static void UpdateBar()
	{
		bottomBar.SetPoints(m_points);
		bottomBar.NewPoints(m_points);
        bottomBar.SetDestroyPercentage(1f - ((float)m_obstaclesCount / m_startObstaclesCount));
    }

	private static void ClearBar()
	{
		bottomBar.ClearNewPoints();
	}
}
