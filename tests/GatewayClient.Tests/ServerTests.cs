using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace g1client.Tests
{
	/// <summary>
	/// Server against the gateway stand-in, started once in this process on free ports.
	/// </summary>
	public class ServerTests
	{
		private static readonly int socketPort = FreePort();
		private static readonly int httpPort = FreePort();

		static ServerTests()
		{
			// HTTPS port 0 lets Kestrel take any free port, since no test uses HTTPS.
			new GatewayStub("demo", "secret").Start(socketPort, httpPort, 0, Path.GetTempFileName());
		}

		private static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint) listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		/// <summary>
		/// Connects to the stand-in and sends the sample message to a service.
		/// </summary>
		private static Message Send(string type, string password, string service)
		{
			Server server = new Server();
			server.SetConnectionProperty(Server.CONNECTION_TYPE, type);
			server.SetConnectionProperty(Server.HOST, "localhost");
			// SOCKET goes to the socket port; every other type goes to the HTTP port.
			server.SetConnectionProperty(Server.PORT, (type == "SOCKET" ? socketPort : httpPort).ToString());
			server.SetConnectionProperty(Server.ACCOUNT_ID, "demo");
			server.SetConnectionProperty(Server.ACCOUNT_PASSWORD, password);
			server.Connect();
			Message reply = server.GetService(service).Process(PackagingTests.Sample());
			server.Disconnect();
			return reply;
		}

		[Fact]
		public void SocketEchoesTheTableWithItsChildren()
		{
			Message reply = Send("SOCKET", "secret", "echo");
			Assert.Equal("test", reply.GetOptions()["mode"]);
			Assert.Equal("apple,3;pear,5", PackagingTests.Rows(reply.GetEnhancedDataTable()));
			PackagingTests.AssertChildren(reply.GetEnhancedDataTable());
		}

		[Fact]
		public void HttpEchoesTheTable()
		{
			Message reply = Send("HTTP", "secret", "echo");
			Assert.Equal("test", reply.GetOptions()["mode"]);
			Assert.Equal("apple,3;pear,5", PackagingTests.Rows(reply.GetEnhancedDataTable()));
		}

		[Fact]
		public void UnknownServiceThrows()
		{
			MessageProcessingException exception = Assert.Throws<MessageProcessingException>(() => Send("SOCKET", "secret", "nosuch"));
			Assert.Equal("Unknown service: nosuch", exception.Message);
		}

		[Theory]
		[InlineData("SOCKET")]
		[InlineData("HTTP")]
		public void WrongPasswordThrows(string type)
		{
			Assert.Throws<MessageProcessingException>(() => Send(type, "wrong", "echo"));
		}

		[Fact]
		public void ServerRefusesGetServiceBeforeConnectAndAnUnknownType()
		{
			Server server = new Server();
			// Assert.Throws<Exception> passes only for an exception of exactly type Exception, not
			// a subclass.
			Assert.Throws<Exception>(() => server.GetService("echo"));
			server.SetConnectionProperty(Server.CONNECTION_TYPE, "FTP");
			Assert.Throws<Exception>(() => server.Connect());
		}
	}
}
