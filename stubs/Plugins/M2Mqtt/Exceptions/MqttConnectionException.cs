// Stand-in for the M2Mqtt client library (written from its callers in src): the broker could not be
// reached, or the connection failed while sending.
using System;

namespace uPLibrary.Networking.M2Mqtt.Exceptions
{
    public class MqttConnectionException : Exception
    {
        public MqttConnectionException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
