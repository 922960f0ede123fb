using Newtonsoft.Json;

namespace MuLauncher.Models
{
    public class ApiBaseResponse<T>
    {
        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("data")]
        public T Data { get; set; }
    }

    public class StatusData
    {
        [JsonProperty("server")]
        public ServerData Server { get; set; }

        [JsonProperty("castle_siege")]
        public CastleSiegeData CastleSiege { get; set; }
    }

    public class ServerData
    {
        [JsonProperty("online")]
        public bool Online { get; set; }

        [JsonProperty("players")]
        public int Players { get; set; }
    }

    public class CastleSiegeData
    {
        [JsonProperty("owner")]
        public string Owner { get; set; }

        [JsonProperty("date")]
        public string Date { get; set; }

        [JsonProperty("logo_url")]
        public string LogoUrl { get; set; }
    }

    public class RankingData
    {
        [JsonProperty("rank")]
        public int Rank { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("class_name")]
        public string ClassName { get; set; }

        [JsonProperty("level")]
        public int Level { get; set; }

        [JsonProperty("resets")]
        public int Resets { get; set; }

        [JsonProperty("master_resets")]
        public int MasterResets { get; set; }

        [JsonProperty("pk_count", NullValueHandling = NullValueHandling.Ignore)]
        public string PkCount { get; set; }

        [JsonProperty("score", NullValueHandling = NullValueHandling.Ignore)]
        public string Score { get; set; }

        [JsonProperty("logo_url", NullValueHandling = NullValueHandling.Ignore)]
        public string LogoUrl { get; set; }
    }
}
