using System;
using System.Collections;
namespace g1client
{
	/// <summary>
	/// The Server class provides the methods you need to communicate with a Gateway.
	/// </summary>
	public class Server : Connection
	{

        /// <summary>
        /// the GatewayConnection instance
        /// </summary>
		private GatewayConnection gatewayConnection = null;
		/// <summary>
        /// connect properties
        /// </summary>
		private Hashtable connectProperty=new Hashtable();

		
		/// <summary>
        /// Creates a new instance of the Server.
        /// </summary>
		public Server()
		{
		}

		/// <summary>
		/// Connects to the MIVANOR server using the connect properties that have been set in the Server object
		/// </summary>
		public void Connect()
		{
			// The switch is case-sensitive, so "http" in lowercase reaches the default branch and
			// throws; a missing type means plain HTTP.
			String connectionType = (String) connectProperty[CONNECTION_TYPE];
			switch (connectionType) {
				case SocketProtocol.SOCKET:
					gatewayConnection = new SocketGatewayConnection();
					break;
				case "HTTP":
				case "HTTPS":
					gatewayConnection = new HttpGatewayConnection();
					// Only HTTP connections are told their protocol; the socket connection takes
					// none.
					gatewayConnection.setProtocol(connectionType);   
					break;
				case null:
					gatewayConnection = new HttpGatewayConnection();
					gatewayConnection.setProtocol("HTTP");    
					break;
				default:
					throw new Exception("Not support connection type:"+connectionType);
			}			
			// The whole property table is passed on each call, so later SetConnectionProperty
			// calls take effect only at the next Connect.
			gatewayConnection.Connect(connectProperty);
		}

        /// <summary>
        /// Disconnects from the MIVANOR server.
        /// </summary>
		public void Disconnect()
		{
			// Needs a prior Connect; otherwise gatewayConnection is null.
			gatewayConnection.Disconnect();
			// Clearing the field makes GetService throw until Connect runs again.
			gatewayConnection = null;
		}

        /// <summary>
        /// Set Connect properties.
        /// </summary>
		public void SetConnectionProperty(string name, string value)
		{
			connectProperty[name]=value;
		}

        /// <summary>
        /// Returns a RemoteService instance that can communicate with the specified service on the server.
        /// </summary>
		public Service GetService(string serviceName)
		{
			// Services can only be created while a connection exists.
			if (gatewayConnection == null) {
				throw new Exception("Failed to get Service");
			}
			// Every call wraps the same shared connection; nothing is kept per service name.
			return new RemoteService(gatewayConnection, serviceName);
		}

				
	}
		
}
