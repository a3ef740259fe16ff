// A stand-in for the Unity engine (not Unity itself): time, input, the console log, resources and the frame loop.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
	}

	/// <summary>
	/// This stub has only these four keys, while Unity's KeyCode has many more, so only Z, M, Space
	/// and K can be typed.
	/// </summary>
	public enum KeyCode { Space, K, M, Z }

	public static class Input
	{
		internal static HashSet<KeyCode> s_held = new HashSet<KeyCode>();
		private static HashSet<KeyCode> s_heldLastFrame = new HashSet<KeyCode>(), s_down = new HashSet<KeyCode>();

		public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }

		// the host's part: the player holds or releases a key
		public static void SetKey(KeyCode key, bool held)
		{
			if (held) s_held.Add(key);
			else s_held.Remove(key);
		}

		internal static void NextFrame()
		{
			s_down = new HashSet<KeyCode>(s_held.Except(s_heldLastFrame));
			s_heldLastFrame = new HashSet<KeyCode>(s_held);
		}
	}

	public static class Debug
	{
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class Resources
	{
		internal static Dictionary<string, Object> s_assets = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object
		{
			Object asset;
			return s_assets.TryGetValue(path, out asset) ? asset as T : null;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			string folder = path.TrimEnd('/') + "/";
			return s_assets.Where(asset => asset.Key.StartsWith(folder)).Select(asset => asset.Value).OfType<T>().ToArray();
		}

		// the host's part: an asset served under a path, as from a Resources folder; a game object becomes a prefab,
		// taken out of the scene
		public static void Register(string path, Object asset)
		{
			s_assets[path] = asset;
			GameObject prefab = asset as GameObject;
			if (prefab != null) GameObject.s_scene.RemoveAll(go => go.transform.root == prefab.transform);
		}
	}

	// The host's part that Unity has no public form of: running a frame, emptying the scene.
	public static class Host
	{
		internal static List<Object> s_destroyed = new List<Object>();
		internal static List<Tuple<MonoBehaviour, string, float>> s_invokes = new List<Tuple<MonoBehaviour, string, float>>();

		public static void RunFrame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Time.realtimeSinceStartup += deltaTime;
			Input.NextFrame();

			// Here Awake runs at the start of the next frame, whereas Unity calls it as soon as
			// the component is added.
			foreach (MonoBehaviour script in Components<MonoBehaviour>().Where(script => !script.m_awoken))
			{
				script.m_awoken = true;
				script.Message("Awake");
			}
			// Start is called here whether or not the script is enabled, whereas Unity calls Start
			// only for enabled scripts.
			foreach (MonoBehaviour script in Components<MonoBehaviour>().Where(script => script.m_awoken && !script.m_started))
			{
				script.m_started = true;
				script.Message("Start");
			}
			foreach (MonoBehaviour script in Components<MonoBehaviour>().Where(script => script.enabled)) script.Message("FixedUpdate");

			// Bodies only move by their velocity here: there is no gravity and no collision,
			// unlike Unity's 2D physics.
			foreach (Rigidbody2D body in Components<Rigidbody2D>())
			{
				body.transform.position += (Vector3)(body.velocity * deltaTime);
				if (!body.fixedAngle) body.transform.eulerAngles += new Vector3(0f, 0f, body.angularVelocity * deltaTime);
			}
			// a distance joint holds its connected body at its distance
			foreach (DistanceJoint2D joint in Components<DistanceJoint2D>().Where(joint => joint.enabled && joint.connectedBody != null))
			{
				Vector2 offset = joint.connectedBody.transform.position - joint.transform.position;
				if (offset.magnitude > 0f) joint.connectedBody.transform.position = joint.transform.position + (Vector3)(offset * (joint.distance / offset.magnitude));
			}

			foreach (MonoBehaviour script in Components<MonoBehaviour>().Where(script => script.enabled)) script.Message("Update");

			foreach (Tuple<MonoBehaviour, string, float> invoke in s_invokes.Where(invoke => invoke.Item3 <= Time.time).ToArray())
			{
				s_invokes.Remove(invoke);
				if (invoke.Item1 != null) invoke.Item1.Message(invoke.Item2);
			}

			foreach (Object obj in s_destroyed.ToArray()) Remove(obj);
			s_destroyed.Clear();
		}

		// empties the scene and the assets, and releases the keys
		public static void Clear()
		{
			foreach (GameObject go in GameObject.s_scene.ToArray()) Remove(go);
			foreach (Object asset in Resources.s_assets.Values) asset.m_destroyed = true;
			Resources.s_assets.Clear();
			s_destroyed.Clear();
			s_invokes.Clear();
			Input.s_held.Clear();
		}

		private static List<T> Components<T>()
		{
			return GameObject.s_scene.ToArray().SelectMany(go => go.m_components.OfType<T>()).ToList();
		}

		private static void Remove(Object obj)
		{
			obj.m_destroyed = true;
			GameObject go = obj as GameObject;
			if ((object)go == null) return;
			foreach (Transform child in go.transform.m_children.ToArray()) Remove(child.gameObject);
			foreach (Component component in go.m_components) component.m_destroyed = true;
			if ((object)go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
			GameObject.s_scene.Remove(go);
		}
	}
}
