// Stand-in for Unity's engine loop: the scene's objects, Awake/OnEnable/Start/Update/OnDisable,
// coroutines, Destroy at the end of the frame and simulated time (30 frames a second).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal const double FrameTime = 1.0 / 30.0;

		private static readonly List<GameObject> s_listRoots = new List<GameObject>();
		private static readonly List<Coroutine> s_listCoroutines = new List<Coroutine>();
		private static readonly List<Object> s_listToDestroy = new List<Object>();
		private static readonly Dictionary<(Type, string), MethodInfo> s_mapMethods = new Dictionary<(Type, string), MethodInfo>();

		internal static int FrameCount;
		internal static double Time;
		internal static bool InFrame;
		internal static bool InEndOfFrame;

		internal static void AddRoot(GameObject gobj)
		{
			if (!gobj.m_bIsAsset && !gobj.m_bDestroyed && !s_listRoots.Contains(gobj)) s_listRoots.Add(gobj);
		}

		internal static void RemoveRoot(GameObject gobj) { s_listRoots.Remove(gobj); }

		internal static IReadOnlyList<GameObject> Roots { get { return s_listRoots; } }

		/// <summary>Every object of the scene, parents before their children.</summary>
		internal static List<GameObject> AllObjects()
		{
			List<GameObject> listAll = new List<GameObject>();
			foreach (GameObject gobj in s_listRoots.ToArray()) _AddTree(gobj, listAll);
			return listAll;
		}

		private static void _AddTree(GameObject gobj, List<GameObject> listAll)
		{
			listAll.Add(gobj);
			foreach (Transform trans in gobj.transform.m_listChildren.ToArray()) _AddTree(trans.gameObject, listAll);
		}

		/// <summary>Prints an exception as Unity's console does, and goes on.</summary>
		internal static void Invoke(Action action)
		{
			try { action(); }
			catch (TargetInvocationException ex) { Console.WriteLine("[Exception] " + ex.InnerException); }
			catch (Exception ex) { Console.WriteLine("[Exception] " + ex); }
		}

		internal static void Message(Behaviour beh, string strMethod)
		{
			Type type = beh.GetType();
			if (!s_mapMethods.TryGetValue((type, strMethod), out MethodInfo mi))
			{
				for (Type t = type; t != null && mi == null; t = t.BaseType)
					mi = t.GetMethod(strMethod, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				s_mapMethods[(type, strMethod)] = mi;
			}
			if (mi != null) Invoke(() => mi.Invoke(beh, null));
		}

		/// <summary>
		/// Brings the behaviours of gobj and its children in line with their active and enabled state:
		/// Awake the first time, then OnEnable or OnDisable; coroutines stop when the object goes inactive.
		/// </summary>
		internal static void Sync(GameObject gobj)
		{
			foreach (Component comp in gobj.m_listComponents.ToArray())
			{
				if (!(comp is Behaviour beh)) continue;
				bool bLive = beh.ShouldBeLive;
				if (bLive == beh.m_bLive) continue;
				if (bLive)
				{
					beh.m_bLive = true;
					// Awake runs here only once the behaviour is both enabled and in an active
					// hierarchy, unlike Unity, which also awakes a disabled behaviour as soon as
					// its GameObject is active.
					if (!beh.m_bAwoken)
					{
						beh.m_bAwoken = true;
						Message(beh, "Awake");
					}
					if (beh.m_bLive) Message(beh, "OnEnable");
				}
				else
				{
					beh.m_bLive = false;
					Message(beh, "OnDisable");
					if (beh is MonoBehaviour mb && (!gobj.activeInHierarchy || beh.m_bDestroyed)) mb.StopCoroutines();
				}
			}
			foreach (Transform trans in gobj.transform.m_listChildren.ToArray()) Sync(trans.gameObject);
		}

		internal static void StartCoroutine(Coroutine co)
		{
			s_listCoroutines.Add(co);
			co.Step();
		}

		internal static void QueueDestroy(Object obj)
		{
			if (!s_listToDestroy.Contains(obj)) s_listToDestroy.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			// No OnDestroy message is sent to destroyed behaviours here, unlike Unity, which calls
			// OnDestroy on them.
			if (obj is null || obj.m_bDestroyed) return;
			if (obj is GameObject gobj)
			{
				if (gobj.transform.m_parent is null) RemoveRoot(gobj);
				else gobj.transform.m_parent.m_listChildren.Remove(gobj.transform);
				_MarkDestroyed(gobj);
			}
			else if (obj is Component comp)
			{
				comp.m_bDestroyed = true;
				comp.gameObject.m_listComponents.Remove(comp);
				if (comp is Behaviour beh && beh.m_bLive)
				{
					beh.m_bLive = false;
					Message(beh, "OnDisable");
					if (beh is MonoBehaviour mb) mb.StopCoroutines();
				}
			}
			else obj.m_bDestroyed = true;
		}

		private static void _MarkDestroyed(GameObject gobj)
		{
			foreach (Transform trans in gobj.transform.m_listChildren.ToArray()) _MarkDestroyed(trans.gameObject);
			gobj.m_bDestroyed = true;
			foreach (Component comp in gobj.m_listComponents) comp.m_bDestroyed = true;
			Sync(gobj);
		}

		/// <summary>One frame: Start, Update, coroutines, animators, end-of-frame coroutines, Destroy.</summary>
		internal static void Frame()
		{
			FrameCount++;
			Time = FrameCount * FrameTime;
			InFrame = true;

			// A behaviour that a Start enables starts in the same frame.
			bool bStarted = true;
			while (bStarted)
			{
				bStarted = false;
				foreach (Behaviour beh in _LiveBehaviours())
				{
					if (beh.m_bLive && !beh.m_bStarted)
					{
						beh.m_bStarted = bStarted = true;
						Message(beh, "Start");
					}
				}
			}
			// Only Start and Update are sent each frame; unlike Unity, there is no FixedUpdate or
			// LateUpdate.
			foreach (Behaviour beh in _LiveBehaviours())
				if (beh.m_bLive && beh.m_bStarted) Message(beh, "Update");

			_ResumeCoroutines(false);
			foreach (Behaviour beh in _LiveBehaviours())
				if (beh is Animator anim) anim.Advance((float)FrameTime);
			InEndOfFrame = true;
			_ResumeCoroutines(true);
			InEndOfFrame = false;

			foreach (Object obj in s_listToDestroy.ToArray()) DestroyNow(obj);
			s_listToDestroy.Clear();
			InFrame = false;
		}

		private static List<Behaviour> _LiveBehaviours()
		{
			List<Behaviour> listLive = new List<Behaviour>();
			foreach (GameObject gobj in AllObjects())
				foreach (Component comp in gobj.m_listComponents)
					if (comp is Behaviour beh && beh.m_bLive) listLive.Add(beh);
			return listLive;
		}

		private static void _ResumeCoroutines(bool bEndOfFrame)
		{
			foreach (Coroutine co in s_listCoroutines.ToArray())
			{
				if (!co.m_bDone && co.IsReady(bEndOfFrame)) co.Step();
			}
			s_listCoroutines.RemoveAll(co => co.m_bDone);
		}
	}
}
