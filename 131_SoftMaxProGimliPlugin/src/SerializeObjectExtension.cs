using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace SoftMaxPro.GimliPlugin
{
    /// <summary>
    /// JSON text of the messages sent to the instrument, with camel-case property names.
    /// </summary>
    internal static class SerializeObjectExtension
    {
        internal static string JsonSerializeToCamelCase(this object value)
        {
            return JsonConvert.SerializeObject(value, new JsonSerializerSettings { ContractResolver = new CamelCasePropertyNamesContractResolver() });
        }
    }
}
