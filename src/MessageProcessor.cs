namespace g1client
{
	/// <summary>
	/// Implemented by the gateway connections and by RemoteService, which forwards to another
	/// processor.
	/// </summary>
	public interface MessageProcessor
	{
		/// <summary>
		/// Process a message
		/// </summary>
		/// <param name="message">The message to be processed</param>
		Message Process(Message message) ;
	}
}
