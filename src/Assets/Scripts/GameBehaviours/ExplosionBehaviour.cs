/*
 * Gives nearby physics bodies a single outward impulse when the explosion spawns, with its
 * strength set by the object's own size. The larger local scale axis is mapped from the configured
 * size range into power and reach ranges. The object destroys itself when its animation reports
 * the end.
 */
using UnityEngine;
using Utils;

/// <summary>
/// Simple script that attracts components to explosions.
/// </summary>
public class ExplosionBehaviour : MonoBehaviour
{
	private void Start () 
    {
        // map the min and max described in settings to single float scales.
        float scale = Mathf.Max(transform.localScale.x, transform.localScale.y);
        scale = Settings.Get().effectSettings.explosionSizeMinMax.Clamp(scale);

        float power = scale.MapRange(
            Settings.Get().effectSettings.explosionSizeMinMax,
            Settings.Get().effectSettings.explosionPowerMinMax);
        // Clamping the mapped value again keeps power inside its configured range.
        power = Settings.Get().effectSettings.explosionPowerMinMax.Clamp(power);

        // configure explosion distance
        float distance = scale.MapRange(
            Settings.Get().effectSettings.explosionSizeMinMax,
            Settings.Get().effectSettings.explosionDistanceMinMax);
        distance = Settings.Get().effectSettings.explosionDistanceMinMax.Clamp(distance);

        Collider2D[] exploded = Physics2D.OverlapCircleAll(
            transform.position, distance,
            Settings.Get().effectSettings.explosionLayerMask);

        foreach (Collider2D component in exploded)
        {
            if (component.rigidbody2D != null)
            {
                float curDistance = Vector2.Distance(transform.position, component.transform.position);
                // Force falls off from full power at the centre to zero at the edge of reach. For
                // example, with a reach of 4, a body 1 away gets 0.75 of the power.
                float curPower = (1 - (curDistance / distance)) * power;

                Vector2 nDirection = (component.transform.position - transform.position).normalized;
                component.rigidbody2D.AddForceAtPosition(nDirection * curPower, transform.position, ForceMode2D.Impulse);
            }
        }
    }

    /// <summary>
    /// Animation callback that informs explosion is over.
    /// </summary>
    private void AnimationEnded()
    {
        Destroy(gameObject);
    }
}
