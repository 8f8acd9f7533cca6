/*
 * Defines a handler signature that carries the sender, a log level and the message text.
 */
using QualaTix.Models;

namespace QualaTix.Mqtt
{
    public delegate void BrideVexMqttLogEventHandler(object sender, LogLevel logLevel, string message);
}
