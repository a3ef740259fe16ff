// A stand-in for the Unity engine (not Unity itself): 2D bodies, colliders, joints and layers. There is no physics
// solver: the frame loop moves each body by its velocity, and the host reports collisions.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }

	// a body of mass 1
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public Vector2 centerOfMass;
		public bool fixedAngle;

		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			velocity += mode == ForceMode2D.Impulse ? force : force * Time.deltaTime;
		}

		public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force) { AddForce(force, mode); }
	}

	public class Collider2D : Behaviour
	{
		public PhysicsMaterial2D sharedMaterial;
	}

	public class PhysicsMaterial2D : Object { }

	public class DistanceJoint2D : Behaviour
	{
		public float distance;
		public Rigidbody2D connectedBody;
	}

	public struct ContactPoint2D
	{
		public Vector2 point, normal;

		public ContactPoint2D(Vector2 point, Vector2 normal) { this.point = point; this.normal = normal; }
	}

	public class Collision2D
	{
		public Collider2D collider;
		public ContactPoint2D[] contacts;

		public Collision2D(Collider2D collider, params ContactPoint2D[] contacts) { this.collider = collider; this.contacts = contacts; }
	}

	public struct LayerMask
	{
		private static Dictionary<string, int> s_layers = new Dictionary<string, int>();
		private int m_Mask;

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int mask) { return new LayerMask { m_Mask = mask }; }

		// each layer name gets its own number, after Unity's eight built-in layers
		public static int NameToLayer(string layerName)
		{
			int layer;
			if (!s_layers.TryGetValue(layerName, out layer)) s_layers.Add(layerName, layer = 8 + s_layers.Count);
			return layer;
		}
	}

	public static class Physics2D
	{
		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
		{
			return GameObject.s_scene.SelectMany(go => go.m_components.OfType<Collider2D>())
				.Where(col => col.enabled && (layerMask & 1 << col.gameObject.layer) != 0 && Vector2.Distance(point, col.transform.position) <= radius)
				.ToArray();
		}
	}
}
