/*
 * Plain data holder for client version details and an update location.
 */
namespace QualaTix.Models
{
    public class ClientVersionInfo
    {
        public string ClientVersionMemo { get; set; }
        public string ClientApiType { get; set; }
        public string ClientVersion { get; set; }
        public string ClientVersionUpdateUrl { get; set; }
    }
}
