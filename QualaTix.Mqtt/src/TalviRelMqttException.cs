/*
 * Exception the MQTT client throws on connection failures, optionally wrapping the underlying
 * cause.
 */
namespace QualaTix.Mqtt {
    using System;


    public class TalviRelMqttException : Exception {
        public TalviRelMqttException(string message) : base(message) {

        }

        public TalviRelMqttException(string message, Exception e) : base(message, e) {

        }
    }
}
