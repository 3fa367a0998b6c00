using System;
namespace g1client
{
     /// <summary>
    /// This interface is the generic class for the different encoding mechanisms being plugged in 
    /// </summary>
	public interface Encoder 
	{
		/// <summary>
		/// encodes an array of bytes
		/// </summary>
		/// <param name="bytes">
	        /// the array of bytes that need to be encoded
		/// </param>
		/// <returns>
        /// Array of bytes after encoding
		/// </returns>
		
		
		byte[] Encode(byte[] bytes);
		/// <summary>
		/// decodes an array of bytes
		/// </summary>
		/// <param name="bytes">
		/// the array of bytes that need to be decoded
		/// </param>
		/// <returns>
        /// Array of bytes after decoding
		/// </returns>
		byte[] Decode(byte[] bytes);
		

		
	}

	
}
