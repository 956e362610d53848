using System.Collections;

namespace uPLibrary.Networking.M2Mqtt.Session
{
	using Utility;

	/// <summary>
	/// Represent a storable session state
	/// </summary>
	public abstract class MqttSession
	{

		public string ClientId { get; set; }
		public Hashtable InflightMessages { get; set; }

		/// <summary>
		/// Constructor
		/// </summary>
		public MqttSession()
			: this(null)
		{			
		}

		public MqttSession(string clientId)
		{
			this.ClientId = clientId;
			this.InflightMessages = new Hashtable();
		}		

		/// <summary>
		/// Clear session
		/// </summary>
		public virtual void Clear()
		{			
			this.ClientId = null;
			this.InflightMessages.Clear();			
		}
	}
}
