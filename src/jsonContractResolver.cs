using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

/// <summary>
/// Shared by jsonReader and jsonWriter: members without [attrJsonSerializerAttribute(true)] are
/// ignored, and lists are replaced when read, not appended to.
/// </summary>
public class jsonContractResolver : DefaultContractResolver
{
    public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
    {
        ContractResolver = new jsonContractResolver(),
        ObjectCreationHandling = ObjectCreationHandling.Replace
    };

    protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
    {
        JsonProperty property = base.CreateProperty(member, memberSerialization);
        attrJsonSerializerAttribute attr = member.GetCustomAttribute<attrJsonSerializerAttribute>();
        property.Ignored = attr == null || !attr.IsSerialize;
        return property;
    }
}
