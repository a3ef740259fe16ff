using UnityEngine;

/// <summary>
/// The intro light: its renderer shows while pokazywac ("to show") is set.
/// </summary>
public class LightTutorialScript : MonoBehaviour
{
	public bool pokazywac;

	private void Update()
	{
		renderer.enabled = pokazywac;
	}
}
