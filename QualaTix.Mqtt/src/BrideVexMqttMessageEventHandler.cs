/*
 * Defines a handler signature that carries the sender and a single message string.
 */
namespace QualaTix.Mqtt
{
    public delegate void BrideVexMqttMessageEventHandler(object sender, string message);
}
