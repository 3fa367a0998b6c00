namespace g1client
{
	/// <summary>
	/// Turns messages into bytes and back, with a serializer and, where there is one, an encoder.
	/// </summary>
	public class MessagePackager
	{
		/// <summary>
		/// the serializer.
		/// </summary>
		private Serializer serializer;

		/// <summary>
		/// the encoder, null for clear bytes.
		/// </summary>
		private Encoder encoder;

		/// <summary>
		/// Creates a packager that sends the serialized bytes in the clear.
		/// </summary>
		public MessagePackager(Serializer serializer) : this(serializer, null) {}

		/// <summary>
		/// Creates a packager that encodes the serialized bytes.
		/// </summary>
		public MessagePackager(Serializer serializer, Encoder encoder)
		{
			this.serializer = serializer;
			this.encoder = encoder;
		}

		/// <summary>
		/// Serializes a message, then encodes it where there is an encoder.
		/// </summary>
		public byte[] GetBytes(Message message)
		{
			byte[] bytes = serializer.GetBytes(message);
			return encoder == null ? bytes : encoder.Encode(bytes);
		}

		/// <summary>
		/// Decodes bytes where there is an encoder, then deserializes them.
		/// </summary>
		public Message GetMessage(byte[] bytes)
		{
			return serializer.GetMessage(encoder == null ? bytes : encoder.Decode(bytes));
		}

		/// <summary>
		/// Returns the serializer.
		/// </summary>
		public Serializer GetSerializer()
		{
			return serializer;
		}
	}
}
