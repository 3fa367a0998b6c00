using System;
using System.Collections;
using System.Data;

namespace g1client
{
	/// <summary>
	/// Sends a table read from standard input to a service and prints the reply.
	/// </summary>
	public class Example
	{
		/// <summary>
		/// TYPE HOST PORT USER PASSWORD SERVICE [key=value ...]; standard input: a line of column names, then a line a row.
		/// </summary>
		public static int Main(string[] args)
		{
			Server server = new Server();
			server.SetConnectionProperty(Server.CONNECTION_TYPE, args[0]);
			server.SetConnectionProperty(Server.HOST, args[1]);
			server.SetConnectionProperty(Server.PORT, args[2]);
			server.SetConnectionProperty(Server.ACCOUNT_ID, args[3]);
			server.SetConnectionProperty(Server.ACCOUNT_PASSWORD, args[4]);

			Message message = new Message();
			for (int i = 6; i < args.Length; i++)
			{
				string[] option = args[i].Split('=', 2);
				message.GetOptions()[option[0]] = option[1];
			}
			EnhancedDataTable table = message.GetEnhancedDataTable();
			foreach (string column in Console.ReadLine().Split(','))
			{
				table.Columns.Add(column);
			}
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				table.Rows.Add(line.Split(','));
			}

			try
			{
				server.Connect();
				Message reply = server.GetService(args[5]).Process(message);
				foreach (DictionaryEntry option in reply.GetOptions())
				{
					Console.WriteLine(option.Key + "=" + option.Value);
				}
				foreach (DataRow row in reply.GetEnhancedDataTable().Rows)
				{
					Console.WriteLine(String.Join(",", row.ItemArray));
				}
				server.Disconnect();
				return 0;
			}
			catch (MessageProcessingException exception)
			{
				Console.WriteLine(exception.Message);
				return 1;
			}
		}
	}
}
