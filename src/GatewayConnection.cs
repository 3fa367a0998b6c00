using System;
using System.Collections;
namespace g1client
{
	/// <summary>
	/// A MessageProcessor that also opens and closes one gateway link; Server forwards its
	/// properties to Connect.
	/// </summary>
	public interface GatewayConnection : MessageProcessor
	{
		/// <summary>
		/// Connect to the MIVANOR server
		/// </summary>
		void Connect(Hashtable connectProperty) ;

		/// <summary>
		/// Disconnect from the MIVANOR server.
		/// </summary>
		void Disconnect() ;
		
		void setProtocol(String protocol);

		String getProtocol();

		
	}
}
