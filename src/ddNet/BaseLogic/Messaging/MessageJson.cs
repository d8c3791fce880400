using Newtonsoft.Json;

namespace ddNet.BaseLogic.Messaging
{
    /// <summary>
    /// The JSON form of everything that goes over the wire. Values typed as a base class or an
    /// interface (queued move signals, notifications, statistics, additional game data) carry their
    /// type name, so both sides get the concrete objects back.
    /// </summary>
    public static class MessageJson
    {
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value, Settings);
        }

        public static T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, Settings);
        }

        public static object Deserialize(string json, System.Type type)
        {
            return JsonConvert.DeserializeObject(json, type, Settings);
        }
    }
}
