namespace QualaTix.Mqtt {
    /// <summary>
    /// One broker from the login's broker URL list ("scheme://host[:port]"). ConnectionCount counts
    /// failed connects and drops.
    /// </summary>
    public class BrokerServer {
        public string BrokerServerName { get; set; }
        /// <summary>
        /// The host alone, for the shorter log lines; split the same way TalviRelMqttClient splits the URL.
        /// </summary>
        public string BrokerServerShrotName {
            get {
                // A null name splits to one empty part, so the getter then returns null.
                string[] brokerArry = (BrokerServerName ?? "").Split(':');
                return brokerArry.Length > 1 ? brokerArry[1].Replace("//", "") : BrokerServerName;
            }
        }
        public int ConnectionCount { get; set; }
    }
}
