namespace g1client
{
	/// <summary>
	/// A server-side service, to which a client sends messages to be processed.
	/// </summary>
	public interface Service : MessageProcessor
	{
	}
}
