namespace g1client
{
	/// <summary>
	/// Clients and server use this class to get a message packager instance.
	/// The message packager helps to convert message to binary bytes that we can
	/// send over to the other party.
	/// </summary>
	public class SocketProtocol
	{

		/// <summary>
		///clear encoding.
		/// </summary>
		public const string CLEAR_ENCODING = "clear";
		
		/// <summary>
		/// BASE64 encoding. 
		/// </summary>
		public const string BASE64_ENCODING = "base64";
		
		/// <summary>
		/// compressed encoding.
		/// </summary>
		public const string COMPRESSED_ENCODING = "compressed";
		
		/// <summary>
		/// encrypted encoding.
		/// </summary>
		public const string ENCRYPTED_ENCODING = "encrypted";
		
		/// <summary>
		/// default encoding.
		/// </summary>
		public const string DEFAULT_ENCODING  = CLEAR_ENCODING;
		
		/// <summary>
		/// the default port.
		/// </summary>
		public const string DEFAULT_PORT ="10119";
		
		/// <summary>
		/// G1_XML serialization.
		/// </summary>
		public const string G1_XML_SERIALIZATION ="g1-xml";
		
		/// <summary>
		/// UTF-8 serialization.
		/// </summary>
		public const string UTF8_SERIALIZATION = "utf-8";
		
		/// <summary>
		/// default serialization.
		/// </summary>
		public const string DEFAULT_SERIALIZATION = UTF8_SERIALIZATION;

		/// <summary>
		/// version suppoted by the server.
		/// </summary>
		public const string SUPPORTED_VERSION = "1.0";
            
		/// <summary>
		/// the socket.
		/// </summary>
		public const string SOCKET = "SOCKET";

		/// <summary>
		/// Clients and server use this class to get a message packager instance.
		/// The message packager helps to convert message to binary bytes that we can
		/// send over to the other party.
		/// </summary>
		public SocketProtocol()
		{
		}

		/// <summary>
		/// get a message packager instance.
		/// </summary>
		/// <param name="serialization">
		/// can be UTF-8 or MIVANOR
		/// </param>
		/// <param name="encoding">clear</param>
		/// <returns>encoded message packager</returns>
		public static MessagePackager getMessagePackager(string serialization, string encoding) 
		{
			// Null or empty arguments take the defaults, UTF-8 and clear.
			MessagePackager returnVal=null;
			if(serialization==null||serialization.Length==0)
			{       
				serialization = DEFAULT_SERIALIZATION;
			}
			if(encoding==null||encoding.Length==0)
			{       
				encoding = DEFAULT_ENCODING;
			}
			// == compares string contents in C#, so values read from configuration match; the
			// comparison is case-sensitive.
			if (serialization == G1_XML_SERIALIZATION)
			{
				// XML serialization accepts only clear encoding.
				if (encoding == CLEAR_ENCODING)
				{
					returnVal = new MessagePackager(new XMLSerializer());
				} else {
					throw new MessagePackagingException("Unknown encoding type: " + encoding);
				}
			} else if (serialization == UTF8_SERIALIZATION) {
				// UTF-8 accepts base64 or clear; the compressed and encrypted names are not
				// accepted by this method.
				if (encoding == BASE64_ENCODING)
				{
					returnVal = new MessagePackager(new UTF8Serializer(), new Base64Encoder());
				} else if (encoding == CLEAR_ENCODING) {
					returnVal = new MessagePackager(new UTF8Serializer());
				} else {
					throw new MessagePackagingException("Unknown encoding type: " + encoding);
				}
			} else {
				// Connect turns this MessagePackagingException into a MessageProcessingException.
				throw new MessagePackagingException("Unknown serialization type: " + serialization);
			}
			return returnVal;
		}
	}
}
