using System;
using System.Text;
namespace g1client
{
	/// <summary>
	/// Encodes bytes as the bytes of their Base64 text.
	/// </summary>
	public class Base64Encoder : Encoder
	{
		/// <summary>
		/// Returns the bytes of the Base64 text of the bytes.
		/// </summary>
		public byte[] Encode(byte[] bytes)
		{
			return Encoding.ASCII.GetBytes(Convert.ToBase64String(bytes));
		}

		/// <summary>
		/// Returns the bytes that a Base64 text stands for.
		/// </summary>
		public byte[] Decode(byte[] bytes)
		{
			return Convert.FromBase64String(Encoding.ASCII.GetString(bytes));
		}
	}
}
