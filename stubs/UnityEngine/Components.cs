// A stand-in for the Unity engine (not Unity itself): cameras, renderers, particles, animator, audio and UI.
// Nothing is drawn or heard: each keeps the values set on it.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		private const float PIXEL_WIDTH = 1280f, PIXEL_HEIGHT = 720f;

		public bool orthographic;
		public float orthographicSize = 5f;

		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindWithTag("MainCamera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		// orthographic: the screen of PIXEL_WIDTH x PIXEL_HEIGHT spans orthographicSize above and below the camera
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float height = orthographicSize * 2f, width = height * PIXEL_WIDTH / PIXEL_HEIGHT;
			return transform.position + new Vector3((position.x / PIXEL_WIDTH - 0.5f) * width, (position.y / PIXEL_HEIGHT - 0.5f) * height, position.z);
		}
	}

	public class AudioListener : Behaviour { }

	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;

		// a sprite one unit across, scaled by its transform
		public Bounds bounds { get { return new Bounds { size = transform.lossyScale }; } }
	}

	public class SpriteRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		private Vector3[] m_positions = new Vector3[2];

		public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
	}

	public class Animator : Behaviour
	{
		private Dictionary<string, object> m_parameters = new Dictionary<string, object>();

		public int GetInteger(string name) { object value; return m_parameters.TryGetValue(name, out value) ? (int)value : 0; }
		public void SetInteger(string name, int value) { m_parameters[name] = value; }
		public void SetBool(string name, bool value) { m_parameters[name] = value; }
		public void SetTrigger(string name) { m_parameters[name] = true; }
	}

	public enum RenderMode { ScreenSpaceOverlay }

	[RequireComponent(typeof(RectTransform))]
	public class Canvas : Behaviour
	{
		public RenderMode renderMode;
	}

	public class AudioClip : Object
	{
		public readonly float length;

		// a blank clip: a name and a length, no samples
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pan, volume = 1f, pitch = 1f;
		public bool loop;

		// nothing is heard
		public void Play() { }
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = string.Empty;
	}

	public class GraphicRaycaster : Behaviour { }
}
