// Stand-in for UnityEngine's Object, GameObject, Component, Behaviour and MonoBehaviour: the scene's
// objects, their components, their life cycle and Unity's "destroyed equals null".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_bDestroyed;
		private string m_strName = string.Empty;

		public virtual string name { get { return m_strName; } set { m_strName = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool bNullA = a is null || a.m_bDestroyed;
			bool bNullB = b is null || b.m_bDestroyed;
			if (bNullA || bNullB) return bNullA && bNullB;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return o is Object obj ? this == obj : o is null && m_bDestroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>A deep copy of a GameObject and its children and components, into the scene.</summary>
		public static Object Instantiate(Object original)
		{
			if (original is Component comp)
			{
				GameObject gobjCopy = (GameObject)Instantiate(comp.gameObject);
				return gobjCopy.GetComponent(comp.GetType());
			}
			GameObject gobjRoot = _Copy((GameObject)original, null);
			gobjRoot.name = original.name + "(Clone)";
			Engine.Sync(gobjRoot);
			return gobjRoot;
		}

		private static GameObject _Copy(GameObject gobjFrom, Transform transParent)
		{
			GameObject gobjTo = new GameObject(gobjFrom.name, false);
			gobjTo.m_bActiveSelf = gobjFrom.m_bActiveSelf;
			gobjTo.layer = gobjFrom.layer;
			gobjTo.tag = gobjFrom.tag;
			gobjTo.transform.m_parent = transParent;
			if (transParent != null) transParent.m_listChildren.Add(gobjTo.transform);
			else Engine.AddRoot(gobjTo);
			gobjTo.transform.localPosition = gobjFrom.transform.localPosition;
			gobjTo.transform.localRotation = gobjFrom.transform.localRotation;
			gobjTo.transform.localScale = gobjFrom.transform.localScale;
			foreach (Component compFrom in gobjFrom.m_listComponents)
			{
				if (compFrom is Transform) continue;
				Component compTo = (Component)Activator.CreateInstance(compFrom.GetType());
				for (Type t = compFrom.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				{
					// Every instance field is copied, private and non-serialised ones included,
					// and references are kept as they are, unlike Unity, which copies only
					// serialised fields and points references into the copied hierarchy at the
					// copy.
					foreach (FieldInfo fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object value = fi.GetValue(compFrom);
						// Lists and sets are serialised data in Unity: the copy gets one of its own.
						if ((value is IList || value is IEnumerable && fi.FieldType.Name.StartsWith("HashSet")) && fi.FieldType.IsGenericType)
							value = Activator.CreateInstance(value.GetType(), value);
						fi.SetValue(compTo, value);
					}
				}
				if (compFrom is Behaviour behFrom) ((Behaviour)compTo).m_bEnabled = behFrom.m_bEnabled;
				compTo.m_gameObject = gobjTo;
				gobjTo.m_listComponents.Add(compTo);
			}
			foreach (Transform transChild in gobjFrom.transform.m_listChildren)
				_Copy(transChild.gameObject, gobjTo.transform);
			return gobjTo;
		}

		/// <summary>Destroyed at the end of the frame.</summary>
		public static void Destroy(Object obj) { Engine.QueueDestroy(obj); }

		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		/// <summary>There is one scene: nothing is unloaded.</summary>
		public static void DontDestroyOnLoad(Object obj) { }

		public static T FindObjectOfType<T>() where T : Object
		{
			// Only components are searched, so asking for a GameObject gives null here, while
			// Unity can return a GameObject.
			foreach (GameObject gobj in Engine.AllObjects())
			{
				if (!gobj.activeInHierarchy) continue;
				foreach (Component comp in gobj.m_listComponents)
					if (comp is T found) return found;
			}
			return null;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> m_listComponents = new List<Component>();
		internal bool m_bActiveSelf = true;
		/// <summary>Loaded from Resources or an AssetBundle: not in the scene, never updated.</summary>
		internal bool m_bIsAsset;

		public Transform transform;
		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string strName) : this(strName, true) { }

		internal GameObject(string strName, bool bJoinScene)
		{
			name = strName;
			transform = new Transform();
			transform.m_gameObject = this;
			m_listComponents.Add(transform);
			if (bJoinScene) Engine.AddRoot(this);
		}

		public bool activeSelf { get { return m_bActiveSelf; } }

		public bool activeInHierarchy
		{
			get { return m_bActiveSelf && !m_bDestroyed && (transform.m_parent is null || transform.m_parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool bActive)
		{
			if (m_bActiveSelf == bActive) return;
			m_bActiveSelf = bActive;
			Engine.Sync(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			Component comp = (Component)Activator.CreateInstance(type);
			comp.m_gameObject = this;
			m_listComponents.Add(comp);
			Engine.Sync(this);
			return comp;
		}

		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }

		public Component GetComponent(Type type)
		{
			foreach (Component comp in m_listComponents)
				if (type.IsInstanceOfType(comp)) return comp;
			return null;
		}

		public T GetComponentInChildren<T>() where T : class
		{
			T[] aFound = GetComponentsInChildren<T>();
			return aFound.Length > 0 ? aFound[0] : null;
		}

		/// <summary>The components of the active objects, this one first, then its children in order.</summary>
		public T[] GetComponentsInChildren<T>() where T : class
		{
			List<T> listFound = new List<T>();
			_Collect(this, listFound);
			return listFound.ToArray();
		}

		private static void _Collect<T>(GameObject gobj, List<T> listFound) where T : class
		{
			if (!gobj.m_bActiveSelf) return;
			foreach (Component comp in gobj.m_listComponents)
				if (comp is T found) listFound.Add(found);
			foreach (Transform transChild in gobj.transform.m_listChildren)
				_Collect(transChild.gameObject, listFound);
		}

		/// <summary>Calls the public method of that name on every component that has one.</summary>
		public void SendMessage(string strMethod)
		{
			foreach (Component comp in m_listComponents.ToArray())
			{
				// Only public methods are found, and a message with no receiver passes silently,
				// unlike Unity, which also calls non-public methods and by default logs an error
				// when nothing receives the message.
				MethodInfo mi = comp.GetType().GetMethod(strMethod, BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes);
				if (mi != null) Engine.Invoke(() => mi.Invoke(comp, null));
			}
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }

		public T GetComponent<T>() where T : class { return m_gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : class { return m_gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : class { return m_gameObject.GetComponentsInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		internal bool m_bEnabled = true;
		internal bool m_bAwoken;
		internal bool m_bLive;
		internal bool m_bStarted;

		public bool enabled
		{
			get { return m_bEnabled; }
			set { if (m_bEnabled == value) return; m_bEnabled = value; Engine.Sync(m_gameObject); }
		}

		internal bool ShouldBeLive { get { return m_bEnabled && !m_bDestroyed && !m_gameObject.m_bIsAsset && m_gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal List<Coroutine> m_listCoroutines = new List<Coroutine>();

		/// <summary>Runs at once up to the first yield.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine(this, routine);
			m_listCoroutines.Add(co);
			Engine.StartCoroutine(co);
			return co;
		}

		internal void StopCoroutines()
		{
			foreach (Coroutine co in m_listCoroutines) co.m_bDone = true;
			m_listCoroutines.Clear();
		}
	}
}
