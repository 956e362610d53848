// Stand-in for the M2Mqtt client library (written from its callers in src): a received PUBLISH.
using System;

namespace uPLibrary.Networking.M2Mqtt.Messages
{
    public class MqttMsgPublishEventArgs : EventArgs
    {
        private readonly string topic;
        private readonly byte[] message;

        public MqttMsgPublishEventArgs(string topic, byte[] message)
        {
            this.topic = topic;
            this.message = message;
        }

        public string Topic
        {
            get { return topic; }
        }

        public byte[] Message
        {
            get { return message; }
        }
    }
}
