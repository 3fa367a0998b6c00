namespace g1client
{
	/// <summary>
	/// Derives from MessagePackagingException, so handlers for that type also catch serialization
	/// failures.
	/// </summary>
	public class SerializationException : MessagePackagingException
	{
        /// <summary>
        /// Creates a new instance of the SerializationException.
        /// </summary>
		public SerializationException() : base() {}
        
        /// <summary>
        /// Creates a new instance of the SerializationException.
        /// </summary>
        public SerializationException(string msg) : base(msg) {}	
    }
}
