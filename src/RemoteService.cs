namespace g1client
{
  /// <summary>
  /// The wrapper of a server-side service, which handles the client-side details of communication with the server.
  /// </summary>
  public class RemoteService : Service, MessageProcessor {
    /// <summary>
    /// Message processor to which to send the message as well as the service name
    /// </summary>
    private MessageProcessor target;
    /// <summary>
    /// Name of the server-side service
    /// </summary>
    private string serviceName;
    
    /// <summary>
    /// Creates a RemoteService instance.
    /// </summary>
    public RemoteService() : base() {}

    /// <summary>
    /// Creates a RemoteService instance for the specified target processor and service name.
    /// </summary>
    public RemoteService(MessageProcessor target, string serviceName) : base() {
      // target is not checked here; the parameterless constructor leaves it null.
      this.target = target;
      this.serviceName = serviceName;
    }

    /// <summary>
    /// Process a message.
    /// </summary>
    public Message Process(Message message) {
      // Checked before the context is modified.
      if (message == null) {
				throw new MessageProcessingException("Input Message is null.");
      }

      // The service name travels in the message context, so whichever processor receives the
      // message can read it.
      message.PutContext("service.name", serviceName);

      return target.Process(message);
    }
  }
}
