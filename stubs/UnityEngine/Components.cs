// Stand-in for the Unity engine: the cameras, colliders, texts, renderers and sound components the screens use.
using System;
using System.Linq;

namespace UnityEngine
{
	// A GUI camera looking along z: one screen pixel is one unit of the world.
	public class Camera : Component
	{
		public static Camera[] allCameras {
			get { return Engine._objects.Where (o => o.activeInHierarchy).Select (o => o.GetComponent<Camera> ()).Where (c => c != null).ToArray (); }
		}

		public Ray ScreenPointToRay (Vector3 pPosition)
		{
			return new Ray { origin = transform.position + new Vector3 (pPosition.x - Screen.width / 2f, pPosition.y - Screen.height / 2f, 0) };
		}
	}

	// The stand-in's own box collider, set by the host: a box of this size around the object's position.
	public class BoxCollider : Component
	{
		public Vector3 size = new Vector3 (1, 1, 0);
	}

	public static class Physics
	{
		public static bool Raycast (Ray pRay, out RaycastHit pHit, float pDistance)
		{
			return Raycast (pRay, out pHit, pDistance, -1);
		}

		// Hits the nearest active box in front of the ray's origin, within the distance, on a layer in the mask.
		public static bool Raycast (Ray pRay, out RaycastHit pHit, float pDistance, int pLayerMask)
		{
			pHit = new RaycastHit ();
			float nearest = float.MaxValue;
			foreach (GameObject o in Engine._objects) {
				BoxCollider box = o.GetComponent<BoxCollider> ();
				if (box == null || !o.activeInHierarchy || (pLayerMask & (1 << o.layer)) == 0) {
					continue;
				}
				Vector3 center = o.transform.position;
				Vector3 size = Vector3.scale (o.transform.lossyScale, box.size);
				float depth = center.z - pRay.origin.z;
				if (Math.Abs (pRay.origin.x - center.x) <= size.x / 2 && Math.Abs (pRay.origin.y - center.y) <= size.y / 2
				    && depth >= 0 && depth <= pDistance && depth < nearest) {
					nearest = depth;
					pHit.transform = o.transform;
				}
			}
			return pHit.transform != null;
		}
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Material
	{
		public Color color;
	}

	public class Renderer : Component
	{
		public Material material = new Material ();
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
	}

	public class AudioListener : Component
	{
		public static float volume = 1;
	}

	public class AudioSource : Component
	{
		public float volume = 1;
	}
}
