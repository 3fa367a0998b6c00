using System;
namespace g1client
{
	/// <summary>
	/// The exception thrown when a message cannot be processed, or when the reply carries an error.
	/// </summary>
	public class MessageProcessingException : Exception
	{
		/// <summary>
		/// Creates a new instance of the MessageProcessingException.
		/// </summary>
		public MessageProcessingException(string msg) : base(msg) {}

		/// <summary>
		/// Creates a new instance of the MessageProcessingException from a reply that carries an error.
		/// </summary>
		public MessageProcessingException(Message message) : base(message.GetError()) {}

		/// <summary>
		/// Tells whether a message carries an error.
		/// </summary>
		public static bool isErrorMessage(Message message)
		{
			return !String.IsNullOrEmpty(message.GetError());
		}
	}
}
