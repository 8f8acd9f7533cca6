/*
 * MQTT QoS levels; their numeric values are sent when subscribing.
 */
namespace QualaTix.Mqtt {
    public enum QosLevel {
        Qos0 = 0,
        Qos1 = 1,
        Qos2 = 2
    }
}
