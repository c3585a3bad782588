// Stand-in for the Unity engine: objects, game objects and components, as the screens use them.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool _destroyed;

		public virtual string name { get; set; }

		/// <summary>
		/// Anything other than a GameObject fails the cast here, unlike Unity, whose Instantiate
		/// also accepts a component and copies it with its game object.
		/// </summary>
		public static Object Instantiate (Object pOriginal)
		{
			return ((GameObject) pOriginal).copy ();
		}

		public static Object Instantiate (Object pOriginal, Vector3 pPosition, Quaternion pRotation)
		{
			GameObject copy = ((GameObject) pOriginal).copy ();
			copy.transform.position = pPosition;
			copy.transform.rotation = pRotation;
			return copy;
		}

		public static void Destroy (Object pObject)
		{
			if (pObject != null) {
				Engine._toDestroy.Add (pObject);
			}
		}

		internal Object clone ()
		{
			return (Object) MemberwiseClone ();
		}

		// As in the engine, a destroyed object compares equal to null.
		public static bool operator == (Object pA, Object pB)
		{
			bool aNull = (object) pA == null || pA._destroyed;
			bool bNull = (object) pB == null || pB._destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals (pA, pB);
		}

		public static bool operator != (Object pA, Object pB)
		{
			return !(pA == pB);
		}

		public override bool Equals (object pOther)
		{
			return base.Equals (pOther);
		}

		public override int GetHashCode ()
		{
			return base.GetHashCode ();
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component> ();
		private bool _active = true;

		public string tag = "Untagged";
		public int layer;

		public GameObject (string pName)
		{
			name = pName;
			AddComponent<Transform> ();
			Engine._objects.Add (this);
		}

		public static GameObject Find (string pName)
		{
			return Engine._objects.FirstOrDefault (o => o.name == pName && o.activeInHierarchy);
		}

		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindWithTag (string pTag)
		{
			return Engine._objects.FirstOrDefault (o => o.tag == pTag && o.activeInHierarchy);
		}

		public Transform transform { get { return (Transform) _components[0]; } }
		public Renderer renderer { get { return GetComponent<Renderer> (); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody> (); } }
		public AudioSource audio { get { return GetComponent<AudioSource> (); } }

		public bool activeInHierarchy {
			get { return _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool pValue)
		{
			if (_destroyed) {
				throw new System.InvalidOperationException ("The object " + name + " has been destroyed.");
			}
			_active = pValue;
		}

		public T GetComponent<T> () where T : Component
		{
			return _components.OfType<T> ().FirstOrDefault ();
		}

		/// <summary>
		/// No Awake runs here when a MonoBehaviour is added, while Unity calls it at once on an
		/// active object.
		/// </summary>
		public T AddComponent<T> () where T : Component, new()
		{
			T component = new T ();
			component.gameObject = this;
			_components.Add (component);
			return component;
		}

		// Copies the object with its children and components; references among them point into the copy.
		internal GameObject copy ()
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object> ();
			GameObject root = copyTree (map, null);
			root.name = name + "(Clone)";
			foreach (Component c in map.Values.OfType<Component> ()) {
				for (System.Type t = c.GetType (); t != typeof(Component); t = t.BaseType) {
					foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						Object value = f.GetValue (c) as Object;
						if ((object) value != null && map.ContainsKey (value)) {
							f.SetValue (c, map[value]);
						}
					}
				}
			}
			return root;
		}

		private GameObject copyTree (Dictionary<Object, Object> pMap, Transform pParent)
		{
			GameObject copy = new GameObject (name);
			copy.tag = tag;
			copy.layer = layer;
			copy._active = _active;
			copy._components.Clear ();
			pMap[this] = copy;
			foreach (Component c in _components) {
				Component clone = (Component) c.clone ();
				clone.gameObject = copy;
				copy._components.Add (clone);
				pMap[c] = clone;
			}
			Transform copyTransform = copy.transform;
			copyTransform._children = new List<Transform> ();
			copyTransform._parent = pParent;
			if (pParent != null) {
				pParent._children.Add (copyTransform);
			}
			if (copy.renderer != null) {
				copy.renderer.material = new Material { color = renderer.material.color };
			}
			foreach (Transform child in transform._children) {
				child.gameObject.copyTree (pMap, copyTransform);
			}
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T> () where T : Component
		{
			return gameObject.GetComponent<T> ();
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool _started;

		public void Invoke (string pMethodName, float pTime)
		{
			Engine._invokes.Add (new Engine.Call { target = this, method = pMethodName, time = Engine._time + pTime });
		}
	}

	public class Transform : Component
	{
		internal Transform _parent;
		internal List<Transform> _children = new List<Transform> ();
		private Vector3 _localPosition;

		/// <summary>
		/// Starts as all zeros here, not the identity rotation Unity gives a new object, and is
		/// never combined with a parent's rotation.
		/// </summary>
		public Quaternion rotation;
		public Vector3 localScale = new Vector3 (1, 1, 1);

		internal Vector3 lossyScale {
			get { return _parent == null ? localScale : Vector3.scale (_parent.lossyScale, localScale); }
		}

		// A child's position follows its parent's position and scale; rotation is left out.
		public Vector3 position {
			get { return _parent == null ? _localPosition : _parent.position + Vector3.scale (_parent.lossyScale, _localPosition); }
			set {
				if (_parent == null) {
					_localPosition = value;
				} else {
					Vector3 scale = _parent.lossyScale;
					Vector3 offset = value - _parent.position;
					_localPosition = new Vector3 (offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
				}
			}
		}

		public Transform parent {
			get { return _parent; }
			set {
				Vector3 world = position;
				if (_parent != null) {
					_parent._children.Remove (this);
				}
				_parent = value;
				if (value != null) {
					value._children.Add (this);
				}
				position = world;
			}
		}
	}
}
