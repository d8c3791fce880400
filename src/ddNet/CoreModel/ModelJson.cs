using ddNet.BaseLogic.Messaging;

namespace ddNet.CoreModel
{
    /// <summary>
    /// Json of model state (saved and online games), in the wire form: interface-typed members such
    /// as NetworkGameInfos.AdditionalGameData keep their concrete type.
    /// </summary>
    public static class ModelJson
    {
        public static string Serialize(object model)
        {
            return MessageJson.Serialize(model);
        }

        public static T Deserialize<T>(string json)
        {
            return MessageJson.Deserialize<T>(json);
        }
    }
}
