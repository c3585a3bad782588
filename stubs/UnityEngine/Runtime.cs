// Stand-in for the Unity engine: input, time, levels, settings, and the frame loop that the host drives.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage (AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	public enum KeyCode
	{
		Escape
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Ended
	}

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		internal static KeyCode[] _keys = new KeyCode[0];

		public static Touch[] touches { get; internal set; } = new Touch[0];

		public static bool GetKeyDown (KeyCode pKey)
		{
			return _keys.Contains (pKey);
		}
	}

	public static class Time
	{
		/// <summary>
		/// Every frame here lasts a fixed 1/30 s times timeScale, as Engine.frame sets it, while in
		/// Unity it is the measured length of the last frame.
		/// </summary>
		public static float deltaTime { get; internal set; }
		public static float timeScale = 1;
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 800;
		public static int height { get; internal set; } = 480;
	}

	public static class Debug
	{
		public static void Log (object pMessage)
		{
			Console.WriteLine (pMessage);
		}
	}

	public static class Application
	{
		public static void LoadLevel (string pName)
		{
			Engine._levelToLoad = pName;
		}

		/// <summary>
		/// Unity ends the player here; this stub only prints and raises Engine.quit for the host to
		/// read.
		/// </summary>
		public static void Quit ()
		{
			Console.WriteLine ("application quits");
			Engine.quit = true;
		}

		/// <summary>
		/// Only prints the address, while Unity opens it.
		/// </summary>
		public static void OpenURL (string pUrl)
		{
			Console.WriteLine ("open url " + pUrl);
		}
	}

	// Settings kept in memory for as long as the program runs.
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> _values = new Dictionary<string, object> ();

		public static int GetInt (string pKey, int pDefault)
		{
			return _values.TryGetValue (pKey, out object value) ? (int) value : pDefault;
		}

		public static void SetInt (string pKey, int pValue)
		{
			_values[pKey] = pValue;
		}

		public static float GetFloat (string pKey, float pDefault)
		{
			return _values.TryGetValue (pKey, out object value) ? (float) value : pDefault;
		}

		public static void SetFloat (string pKey, float pValue)
		{
			_values[pKey] = pValue;
		}

		public static void DeleteAll ()
		{
			_values.Clear ();
		}
	}

	// The engine's part that the host drives: the scene's objects, one frame at a time, and level loading.
	public static class Engine
	{
		internal class Call
		{
			public MonoBehaviour target;
			public string method;
			public float time;
		}

		private const float FRAME_TIME = 1 / 30f;

		internal static readonly List<GameObject> _objects = new List<GameObject> ();
		internal static readonly List<Object> _toDestroy = new List<Object> ();
		internal static readonly List<Call> _invokes = new List<Call> ();
		internal static float _time;
		internal static string _levelToLoad;
		private static Action<string> _sceneBuilder;

		public static bool quit;

		public static IEnumerable<GameObject> objects { get { return _objects; } }

		// Starts the game anew at this screen size, with the host's builder for each level that is loaded.
		public static void start (int pWidth, int pHeight, Action<string> pSceneBuilder, string pFirstLevel)
		{
			destroyAll ();
			Screen.width = pWidth;
			Screen.height = pHeight;
			Time.timeScale = 1;
			quit = false;
			_sceneBuilder = pSceneBuilder;
			pSceneBuilder (pFirstLevel);
		}

		// Holds an object outside the scene, as a prefab: it is not found or hit until it is instantiated.
		public static void makePrefab (GameObject pObject)
		{
			_objects.Remove (pObject);
			foreach (Transform child in pObject.transform._children) {
				makePrefab (child.gameObject);
			}
		}

		// The touches and keys of the next frame.
		public static void setInput (Touch[] pTouches, params KeyCode[] pKeys)
		{
			Input.touches = pTouches;
			Input._keys = pKeys;
		}

		public static void frame ()
		{
			Time.deltaTime = FRAME_TIME * Time.timeScale;
			List<MonoBehaviour> behaviours = _objects.Where (o => o.activeInHierarchy).SelectMany (o => o._components.OfType<MonoBehaviour> ()).ToList ();
			foreach (MonoBehaviour b in behaviours.Where (b => !b._started && b != null)) {
				b._started = true;
				call (b, "Start");
			}
			foreach (MonoBehaviour b in behaviours.Where (b => b != null && b.gameObject.activeInHierarchy)) {
				call (b, "Update");
			}
			_time += Time.deltaTime;
			foreach (Call c in _invokes.Where (c => c.time <= _time).ToList ()) {
				_invokes.Remove (c);
				if (c.target != null) {
					call (c.target, c.method);
				}
			}
			setInput (new Touch[0]);
			foreach (Object o in _toDestroy.ToList ()) {
				destroy (o);
			}
			_toDestroy.Clear ();
			if (_levelToLoad != null) {
				string level = _levelToLoad;
				_levelToLoad = null;
				destroyAll ();
				_sceneBuilder (level);
			}
		}

		private static void call (MonoBehaviour pTarget, string pMethod)
		{
			MethodInfo method = pTarget.GetType ().GetMethod (pMethod, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null) {
				method.Invoke (pTarget, null);
			}
		}

		private static void destroyAll ()
		{
			foreach (GameObject o in _objects.Where (o => o.transform.parent == null).ToList ()) {
				destroy (o);
			}
			_objects.Clear ();
			_toDestroy.Clear ();
			_invokes.Clear ();
			_levelToLoad = null;
		}

		private static void destroy (Object pObject)
		{
			if (pObject._destroyed) {
				return;
			}
			GameObject gameObject = pObject as GameObject;
			if (gameObject == null) {
				Component component = (Component) pObject;
				component.gameObject._components.Remove (component);
				component._destroyed = true;
				if (component is MonoBehaviour) {
					call ((MonoBehaviour) component, "OnDestroy");
				}
				return;
			}
			foreach (Transform child in gameObject.transform._children.ToList ()) {
				destroy (child.gameObject);
			}
			if (gameObject.transform.parent != null) {
				gameObject.transform.parent._children.Remove (gameObject.transform);
			}
			_objects.Remove (gameObject);
			gameObject._destroyed = true;
			foreach (Component c in gameObject._components) {
				c._destroyed = true;
				if (c is MonoBehaviour) {
					call ((MonoBehaviour) c, "OnDestroy");
				}
			}
		}
	}
}
