/*
 * Keeps reusable objects in a list and marks each one handed out with IsInUse; GetFreeObject takes
 * the first free one in list order, and Recycle only clears the flag without removing the object.
 */
using System.Collections.Generic;

public class poolContainer<T> where T : objInPool, new()
{
    protected List<T> m_listObjects = new List<T>();
    protected bool m_bCanGrow;

    public poolContainer(int iCount, bool bCanGrow)
    {
        m_bCanGrow = bCanGrow;
        for (int i = 0; i < iCount; i++)
        {
            m_listObjects.Add(new T());
        }
    }

    /// <summary>
    /// A free object, else a new one when the pool may grow, else null.
    /// </summary>
    public T GetFreeObject()
    {
        foreach (T obj in m_listObjects)
        {
            if (!obj.IsInUse)
            {
                obj.IsInUse = true;
                return obj;
            }
        }
        // With growth off, a pool of 2 with both objects in use answers a third call with null.
        if (!m_bCanGrow)
        {
            return null;
        }
        T objNew = new T();
        objNew.IsInUse = true;
        m_listObjects.Add(objNew);
        return objNew;
    }

    public void Recycle(T obj)
    {
        obj.IsInUse = false;
    }
}
