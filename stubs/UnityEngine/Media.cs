// Stand-in for Unity's AudioSource, AudioClip, Camera, Renderer, Collider, Physics, Ray, RaycastHit and
// LayerMask: nothing is heard or drawn; a played clip is printed, and every collider is hit.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool playOnAwake = true;

		public void Play() { Console.WriteLine("[Sound] " + (clip == null ? "" : clip.name)); }

		public void Stop() { }
	}

	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		/// <summary>The camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject gobj in Engine.AllObjects())
					if (gobj.tag == "MainCamera" && gobj.GetComponent<Camera>() is Camera cam && cam.m_bLive) return cam;
				return null;
			}
		}

		public Ray ScreenPointToRay(Vector3 position) { return new Ray(position, new Vector3(0f, 0f, 1f)); }
	}

	public class Renderer : Component
	{
		public bool receiveShadows = true;
	}

	public class Collider : Behaviour
	{
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Collider collider;
	}

	public static class Physics
	{
		/// <summary>There is no geometry: a hit for every active, enabled Collider.</summary>
		public static RaycastHit[] RaycastAll(Ray ray)
		{
			List<RaycastHit> listHits = new List<RaycastHit>();
			foreach (GameObject gobj in Engine.AllObjects())
				foreach (Component comp in gobj.m_listComponents)
					if (comp is Collider col && col.m_bLive) listHits.Add(new RaycastHit { collider = col });
			return listHits.ToArray();
		}
	}

	public static class LayerMask
	{
		private static readonly Dictionary<string, int> s_mapLayers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
		};

		/// <summary>The host's call: names a user layer.</summary>
		public static void SetLayerName(int layer, string name) { s_mapLayers[name] = layer; }

		public static int NameToLayer(string layerName) { return s_mapLayers.TryGetValue(layerName, out int i) ? i : -1; }
	}
}
