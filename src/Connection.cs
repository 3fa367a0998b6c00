namespace g1client
{
	/// <summary>
	/// The base class of the connections, which holds the names of the connection properties.
	/// </summary>
	public abstract class Connection
	{
		/// <summary>
		/// connection type: SOCKET, HTTP or HTTPS.
		/// </summary>
		public const string CONNECTION_TYPE = "connection.type";

		/// <summary>
		/// server host.
		/// </summary>
		public const string HOST = "connection.host";

		/// <summary>
		/// server port.
		/// </summary>
		public const string PORT = "connection.port";

		/// <summary>
		/// server path.
		/// </summary>
		public const string PATH = "connection.path";

		/// <summary>
		/// account ID.
		/// </summary>
		public const string ACCOUNT_ID = "account.id";

		/// <summary>
		/// account password.
		/// </summary>
		public const string ACCOUNT_PASSWORD = "account.password";

		/// <summary>
		/// connection timeout in milliseconds.
		/// </summary>
		public const string CONNECTION_TIMEOUT = "connection.timeout";
	}
}
