/*
 * On a 2D collision with an object whose layer is in layerMask, walks up from this object or the
 * other collider to the nearest Rigidbody2D and applies an impulse at the first contact point.
 */
using UnityEngine;

/// <summary>
/// Simple behaviour that makes a rigid object bounce from an occourance.
/// </summary>
public class BounceBehaviour : MonoBehaviour
{
    public LayerMask layerMask;

    public bool bounceSelf;
    public float bouncePower = 500;

    private void OnCollisionEnter2D(Collision2D col)
    {
        // Layer 3 becomes bit 8, so the mask must contain that bit to trigger a bounce.
        if ((1 << col.collider.gameObject.layer & layerMask) != 0)
        {
            Transform followTransform = (bounceSelf ? transform : col.collider.transform);
            while (followTransform != null)
            {
                if (followTransform.rigidbody2D != null)
                {
                    followTransform.rigidbody2D.AddForceAtPosition(
                        (bounceSelf ? col.contacts[0].normal : -col.contacts[0].normal) * bouncePower, 
                        col.contacts[0].point, ForceMode2D.Impulse);

                    break;
                }
                followTransform = followTransform.parent;
            }
        }
    }
}
