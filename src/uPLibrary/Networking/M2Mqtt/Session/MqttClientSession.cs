/*
 * Client-side session that only forwards its client id to the base class.
 */
namespace uPLibrary.Networking.M2Mqtt.Session
{
	public class MqttClientSession : MqttSession
	{
		public MqttClientSession(string clientId) : base(clientId)
		{
		}
	}
}
