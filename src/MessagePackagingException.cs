using System;
namespace g1client
{
	/// <summary>
	/// The exception thrown when a message cannot be packaged or unpackaged.
	/// </summary>
	public class MessagePackagingException : Exception
	{
		/// <summary>
		/// Creates a new instance of the MessagePackagingException.
		/// </summary>
		public MessagePackagingException() : base() {}

		/// <summary>
		/// Creates a new instance of the MessagePackagingException.
		/// </summary>
		public MessagePackagingException(string msg) : base(msg) {}
	}
}
