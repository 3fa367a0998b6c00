using System;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace g1client
{
	/// <summary>
	/// This class has methods that we can call to read and write from binary stream.
	/// </summary>
	public class  UtilForReadAndWrite
	{
		public UtilForReadAndWrite()
		{
		}
		
		
		//write a number to binary writer
		public static void WriteInt(int value, BinaryWriter binWriter)
		{

			// Big-endian: 258 is written as 00 00 01 02, and -1 as FF FF FF FF.
			byte[] intBytes = new byte[UTF8Serializer.INT_SIZE];
			intBytes[0] = (byte) ((value >> 24) & 0xff);
			intBytes[1] = (byte) ((value >> 16) & 0xff);
			intBytes[2] = (byte) ((value >> 8) & 0xff);
			intBytes[3] = (byte) ((value >> 0) & 0xff);
			binWriter.Write(intBytes,0,intBytes.Length);
		}

		//write utf to binary writer
		public static void WriteUTF(string str, BinaryWriter binWriter)
		{
			// Null is written as a zero-length string, so a reader cannot tell null from empty.
			if (str==null){
				str="";
			}
			UTF8Encoding converter = new UTF8Encoding();
			byte[] strBytes =converter.GetBytes(str);
			//the length prefix holds at most 65535 bytes
			if (strBytes.Length > 0xffff)
			{
				throw new SerializationException("String too long to write: " + strBytes.Length + " bytes");
			}
			
			// In the default unchecked context lengths over 32767 wrap negative, yet the two bytes
			// taken are still correct: 40000 is sent as 9C 40.
			Int16 strBytesLength =(Int16) strBytes.Length;
			byte[] strBytesLengthBytes =  new byte[2];
			strBytesLengthBytes[0]= (byte) ((strBytesLength >> 8) & 0xff);
			strBytesLengthBytes[1]= (byte) ((strBytesLength >> 0) & 0xff);
			binWriter.Write(strBytesLengthBytes,0,strBytesLengthBytes.Length);
			binWriter.Write(strBytes,0,strBytes.Length);
		}

		//read an int from a input stream
		public static int ReadInt(byte[] bytes)  
		{
			// Combines the bytes big-endian; with four bytes, a first byte of 0x80 or more gives a
			// negative result.
			int len = bytes.Length;
			int[] v = new int[len];
			int oredv = 0xff;
			for (int i = 0; i < len; i++) 
			{
				v[i] = bytes[i];
				oredv |= v[i];
			}
			if (oredv < 0) 
			{
				throw new Exception("Error occured in readInt");
			}
			int ret = 0;
			for (int i = 0; i < len; i++) 
			{
				// Example: bytes 01 02 give 1 shifted by 8 plus 2, which is 258.
				int size = 8 * (len - i - 1);
				ret += (v[i] << size);
			}

			return ret;
		}

		//read a number of bytes from a input stream
		public static int ReadInt(Stream networkStream, int nLen)  
		{
			int[] v = new int[nLen];
			int oredv = 0xff;
			for (int i = 0; i < nLen; i++) 
			{
				v[i] = ReadByteFromSocket(networkStream);
				oredv |= v[i];
			}
			if (oredv < 0) 
			{
				throw new Exception("Error occured in ReadInt() when reading invalid byte from socket");
			}
			int ret = 0;
			for (int i = 0; i < nLen; i++) 
			{
				int size = 8 * (nLen - i - 1);
				ret += (v[i] << size);
			}

			return ret;
		}

		//read an UTF string from input stream
		public static string ReadUTF(Stream networkStream) 
		{
			// The 2-byte prefix reads unsigned, 0 to 65535, matching WriteUTF.
			int nStrLen = ReadInt(networkStream,2);
			byte[] byteArray = new byte[nStrLen];
			for (int i=0 ;i<nStrLen ;i++) 
			{
				byteArray[i]=ReadByteFromSocket(networkStream);
			}
			UTF8Encoding converter = new UTF8Encoding();
			// Invalid UTF-8 decodes to replacement characters instead of throwing.
			char[] charArray =converter.GetChars(byteArray,0,nStrLen);        
			return new String(charArray);
		}

    /// <summary>
    /// Reads one byte from a stream.
    /// </summary>
		private static byte ReadByteFromSocket(Stream networkStream) 
		{ 
			// The limit is a fixed 10000 ms whatever timeout is configured; a Read returning 0, as
			// at end of stream, is retried until it runs out.
			long nLongTimeout=System.Environment.TickCount64 + 10000;
			byte[] byteArray = new byte [1];
			int nReadCount = 0;
			do 
			{
				nReadCount = networkStream.Read(byteArray,0,1);
			} while ( (nReadCount != 1) && ( (nLongTimeout - System.Environment.TickCount64) > 0) );
			if (1!=nReadCount) 
			{
				// A plain Exception, not IOException, so IOException handlers further up do not
				// catch it.
				throw new Exception("Error occured in ReadByteFromSocket, no data in after 10 seconds. ");
			}

			return byteArray[0];
		}
	}
}
