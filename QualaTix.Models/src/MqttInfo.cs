/*
 * Connection settings for an MQTT client: credentials and a list of broker URLs.
 */
using System.Collections.Generic;

namespace QualaTix.Models
{
    public class MqttInfo
    {
        public string User { get; set; }
        public string Password { get; set; }
        public List<string> BrokerUrls { get; set; }
    }
}
