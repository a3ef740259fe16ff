using UnityEngine;

/// <summary>
/// Base of the managers: Get() gives the one instance in the scene, found once and kept while it lives.
/// </summary>
public class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T m_instance;

	public static T Get()
	{
		if(m_instance == null)
		{
			m_instance = FindObjectOfType<T>();
		}
		return m_instance;
	}
}
