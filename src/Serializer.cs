namespace g1client
{
  /// <summary>
  /// Implemented by UTF8Serializer and XMLSerializer; GetMessage reads back what GetBytes of the
  /// same implementation writes.
  /// </summary>
  public interface Serializer {

    /// <summary>
    /// Serialize message to byte array.
	/// </summary>
    /// <param name="message">message</param >
    /// <returns>serialized array</returns>
	byte [] GetBytes(Message message); // returns byte [] on the wire
	

    /// <summary>
    /// Supports non-interactive stream creation.
    /// </summary>
    /// <param name="bytes">byte array available from the data structure.</param>
	Message GetMessage(byte [] bytes);      // create message from bytes in socket version

  }
}
