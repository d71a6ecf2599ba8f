using UnityEngine;

public class ptnSingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T m_Instance = null;
    protected bool m_bInited = false;

    /// <summary>
    /// The scene's T, or a new GameObject holding one; _InitStart runs once per instance on first use.
    /// </summary>
    public static T Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType<T>();
                if (m_Instance == null)
                {
                    m_Instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            ptnSingletonMono<T> singleton = m_Instance as ptnSingletonMono<T>;
            if (!singleton.m_bInited)
            {
                singleton.m_bInited = true;
                singleton._InitStart();
            }
            return m_Instance;
        }
    }

    protected virtual void _InitStart()
    {
    }
}
