// Stand-in for UnityEngine.Transform: local position, rotation and scale, the parent and the children.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal List<Transform> m_listChildren = new List<Transform>();

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return m_parent; }
			set
			{
				if (m_parent != null) m_parent.m_listChildren.Remove(this);
				else Engine.RemoveRoot(gameObject);
				m_parent = value;
				if (value != null) value.m_listChildren.Add(this);
				else Engine.AddRoot(gameObject);
				Engine.Sync(gameObject);
			}
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value.x, value.y, value.z); }
		}

		/// <summary>The sum of the local positions up the parents.</summary>
		public Vector3 position
		{
			// Unity also applies parents' rotation and scale; this stub ignores them.
			get { return m_parent is null ? localPosition : m_parent.position + localPosition; }
		}

		public void Translate(Vector3 v3) { localPosition += v3; }

		public Transform Find(string strName)
		{
			// Unity's Find also follows slash-separated paths; here only direct children match.
			foreach (Transform trans in m_listChildren)
				if (trans.name == strName) return trans;
			return null;
		}

		public IEnumerator GetEnumerator() { return new List<Transform>(m_listChildren).GetEnumerator(); }
	}
}
