/// <summary>
/// Instance creates T on its first read and then returns that same object; right after creation it
/// calls _InitConstructor on it.
/// </summary>
public class ptnSingleton<T> where T : class, new()
{
    protected static T m_Instance = null;

    public static T Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new T();
                (m_Instance as ptnSingleton<T>)._InitConstructor();
            }
            return m_Instance;
        }
    }

    protected virtual void _InitConstructor()
    {
    }
}
