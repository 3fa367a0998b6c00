using System;
using System.Collections;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace g1client
{
	/// <summary>
	/// This class is a communication channel from client to server over HTTP or HTTPS.
	/// </summary>
	public class HttpGatewayConnection : Connection, GatewayConnection
	{
		/// <summary>
		/// default server host.
		/// </summary>
		private const string DEFAULT_SERVER_HOST = "localhost";

		/// <summary>
		/// default server path.
		/// </summary>
		private const string DEFAULT_SERVER_PATH = "dcg/gateway";

		/// <summary>
		/// server url.
		/// </summary>
		private string serverURL;

		/// <summary>
		/// protocol: HTTP or HTTPS.
		/// </summary>
		private string protocol;

		/// <summary>
		/// account ID.
		/// </summary>
		private string accountID;

		/// <summary>
		/// the password.
		/// </summary>
		private string password;

		/// <summary>
		/// the HTTP client.
		/// </summary>
		private HttpClient httpClient;

		/// <summary>
		/// the packager of the g1-xml form.
		/// </summary>
		private MessagePackager messagePackager;

		/// <summary>
		/// set network protocol
		/// </summary>
		/// <param name="newProtocol">HTTP HTTPS</param>
		public void setProtocol(String newProtocol)
		{
			this.protocol = newProtocol;
		}

		/// <summary>
		/// get network protocol
		/// </summary>
		public String getProtocol()
		{
			return this.protocol;
		}

		/// <summary>
		/// connect to the server.
		/// </summary>
		/// <param name="connectProperty">configuration</param>
		public void Connect(Hashtable connectProperty)
		{
			string port = (string) connectProperty[PORT];
			string path = (string) connectProperty[PATH] ?? DEFAULT_SERVER_PATH;
			serverURL = protocol.ToLower() + "://" + ((string) connectProperty[HOST] ?? DEFAULT_SERVER_HOST)
				+ (port != null ? ":" + port : "") + "/" + path;
			accountID = (string) connectProperty[ACCOUNT_ID];
			password = (string) connectProperty[ACCOUNT_PASSWORD];
			messagePackager = SocketProtocol.getMessagePackager(SocketProtocol.G1_XML_SERIALIZATION, SocketProtocol.CLEAR_ENCODING);
			httpClient = new HttpClient();
			httpClient.Timeout = TimeSpan.FromMilliseconds(Int32.Parse((string) connectProperty[CONNECTION_TIMEOUT] ?? "10000"));
		}

		/// <summary>
		/// disconnect from the server.
		/// </summary>
		public void Disconnect()
		{
			httpClient.Dispose();
		}

		/// <summary>
		/// posts the message to the server and reads the server's answer.
		/// </summary>
		/// <param name="message">client's message</param>
		/// <returns>server's response</returns>
		public Message Process(Message message)
		{
			message.PutContext(ACCOUNT_ID, accountID);
			message.PutContext(ACCOUNT_PASSWORD, password);
			Message responseMessage;
			try
			{
				HttpResponseMessage response = httpClient.Send(new HttpRequestMessage(HttpMethod.Post, serverURL)
				{
					Content = new ByteArrayContent(messagePackager.GetBytes(message))
				});
				response.EnsureSuccessStatusCode();
				MemoryStream body = new MemoryStream();
				response.Content.ReadAsStream().CopyTo(body);
				responseMessage = messagePackager.GetMessage(body.ToArray());
			}
			catch (HttpRequestException requestException)
			{
				throw new MessageProcessingException(requestException.Message);
			}
			catch (TaskCanceledException canceledException)
			{
				throw new MessageProcessingException(canceledException.Message);
			}
			if (MessageProcessingException.isErrorMessage(responseMessage))
			{
				throw new MessageProcessingException(responseMessage);
			}
			responseMessage.PutContext(message.GetContext());
			return responseMessage;
		}
	}
}
