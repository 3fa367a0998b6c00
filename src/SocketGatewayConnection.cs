using System;
using System.Net.Sockets;
using System.Text;
using System.Data;
using System.Collections;
using System.IO;

namespace g1client
{
		/// <summary>
		/// This class is a communication channel from client to server.
		/// </summary>
		public class SocketGatewayConnection:Connection,GatewayConnection,MessageProcessor
		{
			/// <summary>
			/// default server host.
			/// </summary>
			private const string DEFAULT_SERVER_HOST="localhost";
			/// <summary>
			/// default server path.
			/// </summary>
			private const string DEFAULT_SERVER_PATH="dcg/gateway";
			/// <summary>
			/// server url.
			/// </summary>
			private string serverURL;
			/// <summary>
			/// client sidde socket.
			/// </summary>
			private TcpClient socket;
      
			/// <summary>
			/// socket network steream.
			/// </summary>
			private NetworkStream networkStream;
      /// <summary>
      /// error message.
      /// </summary>
			private string error;
      
      /// <summary>
      /// protocol.
      /// </summary>
      private string protocol;

			
			/// <summary>
			/// server host.
			/// </summary>
			private string serverHost=DEFAULT_SERVER_HOST;
			
			/// <summary>
			/// server port.
			/// </summary>
			private int serverPort=10119;
		
			/// <summary>
			/// relative URL.
			/// </summary>
			private string relativeURL=DEFAULT_SERVER_PATH;
						
			/// <summary>
			/// account ID.
			/// </summary>
			private string accountID=null;
			
			/// <summary>
			/// the password.
			/// </summary>
			private string password=null;
			
			/// <summary>
			/// the timeout value.
			/// </summary>
			private int timeoutMS=10000;

			/// <summary>
			/// the serialization type.
			/// </summary>
			private string serialization=SocketProtocol.UTF8_SERIALIZATION;

			/// <summary>
			/// the encoding type.
			/// </summary>
			private string encoding=SocketProtocol.CLEAR_ENCODING;


			/// <summary>
			/// Created in Connect; Process needs it. Serialization and encoding are assigned only
			/// at their declarations, so this is always UTF-8 with clear encoding.
			/// </summary>
			private MessagePackager messagePackager = null;

      /// <summary>
      /// creates a new instance of SocketGateway.
      /// </summary>
			public SocketGatewayConnection():base()
			{
				
			}

			/// <summary>
			/// connect to the server.
			/// </summary>
			/// <param name="connectProperty">configuration</param>
			public void Connect(Hashtable connectProperty)  
			{
				// Only IO and packaging errors are rewrapped as MessageProcessingException;
				// SocketException from TcpClient and parse or cast errors from LoadConfig pass
				// through unchanged.
				try{    
					//use the hashtable to get the relevant config values
					LoadConfig(connectProperty);
					//get an instance of message packager to help convert from message to
					//bytes that can be sent over the wire
					messagePackager=SocketProtocol.getMessagePackager(serialization,encoding);
					//we open the connection to the server
					

					socket = new TcpClient(serverHost, serverPort);
					// Any failure after the socket opens closes it, then the rethrow reaches the
					// outer handlers below.
					try
					{
						// A read that waits longer than timeoutMS throws IOException.
						socket.ReceiveTimeout = timeoutMS;
						// Linger on with zero seconds makes Close reset the connection at once,
						// dropping unsent data.
						LingerOption lingerOption = new LingerOption(true,0);
						socket.LingerState  = lingerOption;
						
						networkStream = socket.GetStream(); 
					
						//we send the header
						SendHeader(accountID,password);	

						//we check if we are ok with server
						if (!CheckOK())
						{
							// error holds the server's reply text, set by CheckOK.
							throw new MessageProcessingException("Connection error: " + error);
						}
					}
					catch
					{
						//a refused or failed header leaves no socket open
						socket.Close();
						throw;
					}
					
				}						
				catch (IOException ioException)
				{
					// Only the message is kept; the original exception type is lost.
					throw new MessageProcessingException(ioException.Message);
				}
				catch (MessagePackagingException messagingException)
				{
					throw new MessageProcessingException(messagingException.Message);
				}
			}
      /// <summary>
      /// set network protocol
      /// </summary>
      /// <param name="newProtocol"> HTTP HTTPS SOCKET</param>
          public void setProtocol(String newProtocol) 
          {
              // Stored only; connecting does not read it.
              this.protocol = newProtocol;
          }
      /// <summary>
      /// get network protocol
      /// </summary>
          public String getProtocol() {
              return this.protocol;
          }


            

			/// <summary>
			/// a helper method that loads the configration.
			/// </summary>
			/// <param name="config">configration</param>
			private void LoadConfig(Hashtable config)
			{
				// With a null table every setting keeps its current value.
				if (config != null)
				{
					// Each absent key falls back to its default; a present value that is not a
					// string fails the cast.
					serverHost=GetConfigValue((string) config[HOST], DEFAULT_SERVER_HOST);
					// Int32.Parse throws FormatException on a non-numeric port or timeout.
					serverPort= Int32.Parse(GetConfigValue((string) config[PORT],SocketProtocol.DEFAULT_PORT));
					relativeURL=GetConfigValue((string) config[PATH], DEFAULT_SERVER_PATH);
					// Absent credentials stay null; SendHeader then sends empty strings for them.
					accountID=GetConfigValue((string) config[ACCOUNT_ID],null);
					password=GetConfigValue((string) config[ACCOUNT_PASSWORD],null);
					// Milliseconds: "10000" gives ten seconds.
					timeoutMS= Int32.Parse(GetConfigValue((string) config[CONNECTION_TIMEOUT],"10000"));

				}
				this.serverURL="http://" + serverHost +(serverPort>0?":"+ serverPort:"")+"/"+ relativeURL ;
			}
			private string GetConfigValue(string value, string defaultValue)
			{
				// Only null takes the default; any other value is returned as given.
				if(value==null)
				{	
					return defaultValue;
				}
				else
				{
					return value;
				}
			}
			/// <summary>
			/// a helper method that sends the connection header to the server.
			/// </summary>
			/// <param name="username">user name</param>
			/// <param name="password">password</param>
			private void SendHeader(string username, string password)
			{
				// The header is built in memory so it goes out in a single write.
				MemoryStream memoryStream = new MemoryStream();
				BinaryWriter outWriter = new BinaryWriter(memoryStream,Encoding.UTF8);
				outWriter.Flush();
				
				// Label and value pairs in fixed order: encoder, version, user, password, each a
				// length-prefixed UTF-8 string.
				UtilForReadAndWrite.WriteUTF("ENCODER:",outWriter);
				UtilForReadAndWrite.WriteUTF(encoding,outWriter);
				UtilForReadAndWrite.WriteUTF("VERSION:",outWriter);
				// Header version "2.0" is a separate value from SocketProtocol.SUPPORTED_VERSION.
				UtilForReadAndWrite.WriteUTF("2.0",outWriter);
				UtilForReadAndWrite.WriteUTF("USER:",outWriter);
				// WriteUTF also turns null into an empty string, so both branches send the same
				// bytes for a missing user.
				if(username!=null)
				{
					UtilForReadAndWrite.WriteUTF(username,outWriter);
				}
				else
				{
					UtilForReadAndWrite.WriteUTF("",outWriter);
				}
				UtilForReadAndWrite.WriteUTF("PASSWORD:",outWriter);
				if(password!=null)
				{
					UtilForReadAndWrite.WriteUTF(password,outWriter);
				}
				else
				{
					UtilForReadAndWrite.WriteUTF("",outWriter);
				}
				
				BinaryReader bytesReader = new BinaryReader(memoryStream);
				// Rewinds so every byte written is copied out.
				memoryStream.Position=0;
				int bytesNum =(int)(memoryStream.Length-memoryStream.Position);
				byte[] bytes= new byte[bytesNum];
				bytesReader.Read(bytes,0,bytesNum);
				networkStream.Flush();
				//we get the bytes and write it out on the stream
				networkStream.Write(bytes,0,bytes.Length);
			}
						
			/// <summary>
			/// a check on the response from the server.
			/// </summary>
			/// <returns>OK or not OK</returns>
			private bool CheckOK()
			{
				
				bool returnVal = false;
				// read the String from server
				string responseString=UtilForReadAndWrite.ReadUTF(networkStream);
				// Any reply other than exactly "OK" fails the connection, and the reply is kept as
				// the error text.
				returnVal=responseString.Equals("OK");

				if (!returnVal) 
				{
					SetError(responseString);
				}
				return returnVal;				
			}
			
			/// <summary>
			/// sets the error.
			/// </summary>
			/// <param name="error">error</param>
			private void SetError(string error)
			{
				this.error = error;
			}

			/// <summary>
			/// disconnect from the server.
			/// </summary>
			public void Disconnect()
			{
				try
				{
					// The stream is closed before its socket. Before Connect both are null.
					networkStream.Close();
					socket.Close();
				}
				catch (IOException ioException)
				{
					throw (new MessageProcessingException(ioException.Message));
				}
            
			}
			/// <summary>
			/// sends message to server and gets ready to receive server's answer.	
			/// </summary>
			/// <param name="message">client's message</param>
			/// <returns>server's response</returns>
			public Message Process(Message message)
			{
				try
				{           
					// Credentials are written into the caller's message context on every request.
					message.PutContext(ACCOUNT_ID, accountID);
					message.PutContext(ACCOUNT_PASSWORD, password);

					//get the serialized bytes from the client's message
					byte[] bytesIn=messagePackager.GetBytes(message);

					//send them to server
					Message responseMessage = ProcessBytes(bytesIn);
					//check response from the server
					if (MessageProcessingException.isErrorMessage(responseMessage))
					{
						// An error response is thrown rather than returned.
						throw (new MessageProcessingException(responseMessage));
					}

					// The request context, credentials included, is put onto the response.
					responseMessage.PutContext(message.GetContext());
					return responseMessage;

				}
				catch (IOException ioException)
				{
					throw (new MessageProcessingException(ioException.Message));
				}
			}

			/// <summary>
			/// sends message to server bytes for server to be able to create a message.	
			/// </summary>
			/// <param name="bytesIn">client's message bytes</param>
			/// <returns>a server response message</returns>
			private Message ProcessBytes(Byte[] bytesIn)   
			{
        
				networkStream.Flush();
				// Requests carry no overall length; the response is read field by field until a
				// whole message has been consumed.
				networkStream.Write(bytesIn,0,bytesIn.Length);
						
				try
				{          

					// The cast relies on the packager always being UTF-8 here; XMLSerializer would
					// fail it.
					UTF8Serializer responseSerializer = (UTF8Serializer)messagePackager.GetSerializer();
					return responseSerializer.GetMessage(networkStream);
                    

				}
				catch(IOException ioException)
				{
					throw (new MessageProcessingException(ioException.Message));
				}
			}

    }
}
