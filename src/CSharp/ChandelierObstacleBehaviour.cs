/*
 * When destroyed, the obstacle moves up one level in the hierarchy, its former parent object is
 * destroyed, and then the base death runs.
 */
using UnityEngine;

public class ChandelierObstacleBehaviour : SimpleObstacleBehaviour
{
	protected override void Die(Vector3 onPoint)
	{
		Transform parentMissingSprite = transform.parent;
		transform.parent = parentMissingSprite.parent;
		Destroy(parentMissingSprite.gameObject);
		base.Die(onPoint);
	}
}
