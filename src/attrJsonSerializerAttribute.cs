using System;

/// <summary>
/// Only members marked with this attribute set to true are read by jsonReader and written by
/// jsonWriter.
/// </summary>
public class attrJsonSerializerAttribute : Attribute
{
    protected bool m_bSerialize;
    public bool IsSerialize
    {
        get { return m_bSerialize; }
    }

    public attrJsonSerializerAttribute(bool bSerialize)
    {
        m_bSerialize = bSerialize;
    }
}
