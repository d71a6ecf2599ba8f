/*
 * Saves an object as JSON text, with only the members that jsonContractResolver lets through.
 */
using System.IO;
using Newtonsoft.Json;

public class jsonWriter
{
    public static void Write(string strPath, object obj)
    {
        File.WriteAllText(strPath, JsonConvert.SerializeObject(obj, jsonContractResolver.Settings));
    }
}
