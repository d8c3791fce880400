using Newtonsoft.Json;

namespace ddNet.CoreModel
{
    /// <summary>
    /// Json settings for model state (saved and online games): interface-typed members such as
    /// NetworkGameInfos.AdditionalGameData keep their concrete type.
    /// </summary>
    public static class ModelJson
    {
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static string Serialize(object model)
        {
            return JsonConvert.SerializeObject(model, Settings);
        }

        public static T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, Settings);
        }
    }
}
