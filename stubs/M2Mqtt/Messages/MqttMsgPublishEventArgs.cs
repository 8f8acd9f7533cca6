// Part of the M2Mqtt stand-in (see ../MqttClient.cs): the arguments of MqttClient.MqttMsgPublishReceived.
namespace uPLibrary.Networking.M2Mqtt.Messages {
    using System;

    /// <summary>
    /// One PUBLISH received from the broker: its topic and raw payload.
    /// </summary>
    public class MqttMsgPublishEventArgs : EventArgs {
        /// <summary>
        /// M2Mqtt's constructor also takes dupFlag, qosLevel and retain.
        /// </summary>
        public MqttMsgPublishEventArgs(string topic, byte[] message) {
            Topic = topic;
            Message = message;
        }

        public string Topic { get; }
        public byte[] Message { get; }
    }
}
