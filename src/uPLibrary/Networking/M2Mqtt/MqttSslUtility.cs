/*
 * Maps the library's SSL/TLS setting to the .NET SslProtocols value. Only None, SSLv3 and TLSv1_0
 * are mapped; any other value throws ArgumentException.
 */
using System;
using System.Security.Authentication;

namespace uPLibrary.Networking.M2Mqtt
{
	public static class MqttSslUtility
	{
		public static SslProtocols ToSslPlatformEnum(MqttSslProtocols mqttSslProtocol)
		{
			switch (mqttSslProtocol)
			{
				case MqttSslProtocols.None:
					return SslProtocols.None;
				case MqttSslProtocols.SSLv3:
					return SslProtocols.Ssl3;
				case MqttSslProtocols.TLSv1_0:
					return SslProtocols.Tls;
				default:
					throw new ArgumentException("SSL/TLS protocol version not supported");
			}
		}
	}
}
