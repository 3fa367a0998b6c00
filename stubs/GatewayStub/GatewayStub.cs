// A stand-in for the gateway server, which can't be had here: it lets the library, its example
// and its tests run on this machine. It listens on loopback only, speaks the socket form (a header,
// then messages in the UTF-8 form) and the HTTP and HTTPS form (g1-xml posted to /dcg/gateway),
// checks the account, and answers service "echo" with the request's options and data table.
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace g1client
{
	/// <summary>
	/// A stand-in for the gateway server.
	/// </summary>
	public class GatewayStub
	{
		/// <summary>
		/// the user that the stand-in accepts.
		/// </summary>
		private string user;

		/// <summary>
		/// the password that the stand-in accepts.
		/// </summary>
		private string password;

		/// <summary>
		/// Starts the stand-in: SOCKET_PORT HTTP_PORT HTTPS_PORT USER PASSWORD CERT_FILE.
		/// </summary>
		public static void Main(string[] args)
		{
			WebApplication web = new GatewayStub(args[3], args[4]).Start(Int32.Parse(args[0]), Int32.Parse(args[1]), Int32.Parse(args[2]), args[5]);
			Console.WriteLine("Gateway stand-in on 127.0.0.1: socket " + args[0] + ", http " + args[1] + ", https " + args[2] + "; certificate in " + args[5]);
			web.WaitForShutdown();
		}

		/// <summary>
		/// Creates a stand-in that accepts one account.
		/// </summary>
		public GatewayStub(string user, string password)
		{
			this.user = user;
			this.password = password;
		}

		/// <summary>
		/// Listens on the socket, HTTP and HTTPS ports, and writes the HTTPS certificate as PEM to certFile.
		/// </summary>
		public WebApplication Start(int socketPort, int httpPort, int httpsPort, string certFile)
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, socketPort);
			listener.Start();
			new Thread(() => {
				while (true)
				{
					TcpClient client = listener.AcceptTcpClient();
					new Thread(() => Serve(client)) { IsBackground = true }.Start();
				}
			}) { IsBackground = true }.Start();

			CertificateRequest request = new CertificateRequest("CN=localhost", RSA.Create(2048), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
			SubjectAlternativeNameBuilder names = new SubjectAlternativeNameBuilder();
			names.AddDnsName("localhost");
			request.CertificateExtensions.Add(names.Build());
			X509Certificate2 certificate = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
			File.WriteAllText(certFile, certificate.ExportCertificatePem());

			WebApplicationBuilder builder = WebApplication.CreateBuilder();
			builder.Logging.ClearProviders();
			builder.WebHost.ConfigureKestrel(options => {
				options.Listen(IPAddress.Loopback, httpPort);
				options.Listen(IPAddress.Loopback, httpsPort, listen => listen.UseHttps(certificate));
			});
			WebApplication web = builder.Build();
			web.MapPost("/dcg/gateway", (RequestDelegate) Post);
			web.Start();
			return web;
		}

		/// <summary>
		/// Serves one socket client: the header, then messages in the UTF-8 form until the client goes.
		/// </summary>
		private void Serve(TcpClient client)
		{
			try
			{
				NetworkStream stream = client.GetStream();
				BinaryWriter writer = new BinaryWriter(stream);
				string[] header = new string[8];
				for (int i = 0; i < header.Length; i++)
				{
					header[i] = UtilForReadAndWrite.ReadUTF(stream);
				}
				if (header[5] != user || header[7] != password)
				{
					UtilForReadAndWrite.WriteUTF("Invalid user or password", writer);
					return;
				}
				UtilForReadAndWrite.WriteUTF("OK", writer);
				UTF8Serializer serializer = new UTF8Serializer();
				while (client.Client.Poll(-1, SelectMode.SelectRead) && client.Available > 0)
				{
					writer.Write(serializer.GetBytes(Reply(serializer.GetMessage(stream))));
				}
			}
			catch (Exception)
			{
				// the client has gone
			}
			finally
			{
				client.Close();
			}
		}

		/// <summary>
		/// Answers one message posted in the g1-xml form; an error goes into the error property set.
		/// </summary>
		private async Task Post(HttpContext context)
		{
			MemoryStream body = new MemoryStream();
			await context.Request.Body.CopyToAsync(body);
			XMLSerializer serializer = new XMLSerializer();
			Message reply = Reply(serializer.GetMessage(body.ToArray()));
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(Encoding.UTF8.GetString(serializer.GetBytes(reply)));
			if (reply.GetError() != null)
			{
				XmlElement errorSet = doc.CreateElement("propertyset");
				errorSet.SetAttribute("name", "error");
				XmlElement property = doc.CreateElement("property");
				property.SetAttribute("key", "error");
				property.SetAttribute("value", reply.GetError());
				errorSet.AppendChild(property);
				doc.SelectSingleNode("/message/" + PropertySetSerializer.PROPERTY_SETS).AppendChild(errorSet);
			}
			context.Response.ContentType = "text/xml";
			await context.Response.Body.WriteAsync(Encoding.UTF8.GetBytes(doc.OuterXml));
		}

		/// <summary>
		/// Checks the account in the context, then routes on the context's service name.
		/// </summary>
		private Message Reply(Message request)
		{
			Message reply = new Message();
			Hashtable context = request.GetContext();
			if ((string) context[Connection.ACCOUNT_ID] != user || (string) context[Connection.ACCOUNT_PASSWORD] != password)
			{
				reply.SetError("Invalid user or password");
			}
			else if ((string) context["service.name"] != "echo")
			{
				reply.SetError("Unknown service: " + context["service.name"]);
			}
			else
			{
				request.SetError(null);
				request.SetContexts(null);
				reply = request;
			}
			return reply;
		}
	}
}
