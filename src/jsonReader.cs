using System.IO;
using System.Text;
using Newtonsoft.Json;

public class jsonReader
{
    /// <summary>
    /// A missing file leaves obj as it is.
    /// </summary>
    public static void Read<T>(string strPath, ref T obj)
    {
        if (File.Exists(strPath))
        {
            Read<T>(File.ReadAllBytes(strPath), ref obj);
        }
    }

    public static void Read<T>(byte[] aryBytes, ref T obj)
    {
        JsonConvert.PopulateObject(Encoding.UTF8.GetString(aryBytes), obj, jsonContractResolver.Settings);
    }
}
