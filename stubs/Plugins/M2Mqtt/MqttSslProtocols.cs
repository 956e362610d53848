// Stand-in for the M2Mqtt client library (written from its callers in src): SSL/TLS versions.
namespace uPLibrary.Networking.M2Mqtt
{
    public enum MqttSslProtocols
    {
        None,
        SSLv3,
        TLSv1_0,
        TLSv1_1,
        TLSv1_2
    }
}
