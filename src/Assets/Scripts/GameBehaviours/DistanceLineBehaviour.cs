using UnityEngine;

/// <summary>
/// Display's the DistanceJoint2D's distance with a line.
/// </summary>
[RequireComponent(typeof(DistanceJoint2D))]
[RequireComponent(typeof(LineRenderer))]
public class DistanceLineBehaviour : MonoBehaviour 
{
  private LineRenderer m_lineRenderer;
  private DistanceJoint2D m_distanceJoint;

  private void Start()
  {
    m_lineRenderer = GetComponent<LineRenderer>();
    m_lineRenderer.sortingLayerName = "Obstacle";
    m_lineRenderer.sortingOrder = 0;

    m_distanceJoint = GetComponent<DistanceJoint2D>();

    // This must run before UpdateLine. It sets the joint's distance to the current separation, so
    // the body is not pulled at start. A null connectedBody throws here.
    StretchDistanceToObject();
    UpdateLine();
  }

  /// <summary>
  /// This will calculate the distance required to touch the desired rigidbody.
  /// </summary>
  public void StretchDistanceToObject()
  {
    m_distanceJoint.distance = Vector2.Distance(
      transform.position, m_distanceJoint.connectedBody.transform.position);
  }

  private void Update()
  {
    UpdateLine();
  }

  private void UpdateLine()
  {
    // Point 0 is this object and point 1 is the connected body. Both are refreshed every frame.
    m_lineRenderer.SetPosition(0, transform.position);
    m_lineRenderer.SetPosition(1, m_distanceJoint.connectedBody.transform.position);
  }
}
