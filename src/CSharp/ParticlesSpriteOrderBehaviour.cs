/*
 * On Awake, moves this object's renderer, if it has one, to the configured sorting layer and
 * sorting order.
 */
using UnityEngine;

public class ParticlesSpriteOrderBehaviour : MonoBehaviour
{
	public string layerName = "obstacle";
	public int sortingOrder = 999;

	private void Awake()
	{
		if(renderer != null)
		{
			renderer.sortingLayerName = layerName;
			renderer.sortingOrder = sortingOrder;
		}
	}
}
