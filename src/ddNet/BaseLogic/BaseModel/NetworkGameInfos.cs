using Newtonsoft.Json;

namespace ddNet.BaseLogic.BaseModel
{
    /// <summary>
    /// What an online or stored game carries beside its state: the client version that made it and
    /// the setup data it was created from (stored with its concrete type).
    /// </summary>
    public class NetworkGameInfos
    {
        public int Version { get; set; }
        [JsonProperty(TypeNameHandling = TypeNameHandling.Auto)]
        public IAdditionalGameData AdditionalGameData { get; set; }

        public NetworkGameInfos() { }

        public NetworkGameInfos(NetworkGameInfos other)
        {
            Version = other.Version;
            AdditionalGameData = other.AdditionalGameData;
        }
    }
}
