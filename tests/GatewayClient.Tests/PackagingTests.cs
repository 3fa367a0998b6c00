using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Text;
using Xunit;

namespace g1client.Tests
{
	public class PackagingTests
	{
		/// <summary>
		/// A message with options, context, an error, and two rows, the first carrying a child table.
		/// </summary>
		internal static Message Sample()
		{
			Message message = new Message();
			message.PutOptions(new Hashtable { { "mode", "test" } });
			message.PutContext("user.name", "ann");
			message.SetError("bad row");
			EnhancedDataTable table = message.GetEnhancedDataTable();
			table.Columns.Add("name");
			table.Columns.Add("qty");
			table.Rows.Add("apple", "3");
			table.Rows.Add("pear", "5");
			EnhancedDataTable child = new EnhancedDataTable();
			child.Columns.Add("part");
			child.Rows.Add("stem");
			// Only the first row gets a child table, so AssertChildren can check both a row with
			// children and a row without.
			table.AddChildren(table.Rows[0], "parts", child);
			return message;
		}

		/// <summary>
		/// The rows of a table as text: values by commas, rows by semicolons.
		/// </summary>
		internal static string Rows(DataTable table)
		{
			// For the sample table this gives apple,3;pear,5; DataTable.Rows is non-generic, hence
			// Cast before Select.
			return String.Join(";", table.Rows.Cast<DataRow>().Select(row => String.Join(",", row.ItemArray)));
		}

		/// <summary>
		/// Checks that the child table of the first row, and none of the second, came back.
		/// </summary>
		internal static void AssertChildren(EnhancedDataTable table)
		{
			Assert.Equal("stem", Rows((DataTable) table.Children[table.Rows[0]]["parts"]));
			Assert.Null(table.Children[table.Rows[1]]);
		}

		[Theory]
		[InlineData(SocketProtocol.CLEAR_ENCODING)]
		[InlineData(SocketProtocol.BASE64_ENCODING)]
		public void Utf8RoundTripKeepsEverything(string encoding)
		{
			MessagePackager packager = SocketProtocol.getMessagePackager(SocketProtocol.UTF8_SERIALIZATION, encoding);
			// Packing and unpacking go through the same packager, so the encoder and the
			// serializer must each undo their own step.
			Message message = packager.GetMessage(packager.GetBytes(Sample()));
			Assert.Equal("test", message.GetOptions()["mode"]);
			Assert.Equal("ann", message.GetContext()["user.name"]);
			Assert.Equal("bad row", message.GetError());
			Assert.Equal("apple,3;pear,5", Rows(message.GetEnhancedDataTable()));
			AssertChildren(message.GetEnhancedDataTable());
		}

		[Fact]
		public void XmlRoundTripKeepsOptionsContextAndRows()
		{
			MessagePackager packager = SocketProtocol.getMessagePackager(SocketProtocol.G1_XML_SERIALIZATION, SocketProtocol.CLEAR_ENCODING);
			Message message = packager.GetMessage(packager.GetBytes(Sample()));
			Assert.Equal("test", message.GetOptions()["mode"]);
			Assert.Equal("ann", message.GetContext()["user.name"]);
			Assert.Equal("apple,3;pear,5", Rows(message.GetEnhancedDataTable()));
		}

		[Fact]
		public void Utf8BytesFollowTheWireLayoutInTheClearAndInBase64()
		{
			Message message = new Message();
			message.PutOptions(new Hashtable { { "k", "v" } });
			message.GetEnhancedDataTable().Columns.Add("c");
			message.GetEnhancedDataTable().Rows.Add("x");
			// Counts take four bytes and strings a two-byte length, high byte first: option k=v is
			// 0,0,0,1 (one entry), then 0,1,'k', then 0,1,'v'.
			byte[] expected = {
				0, 0, 0, 1, 0, 1, (byte) 'k', 0, 1, (byte) 'v',  // options
				0, 0,                                             // no error
				0, 0, 0, 0,                                       // empty context
				0, 0, 0, 1, 0, 1, (byte) 'c',                     // columns
				0, 0, 0, 1, 0, 1, (byte) 'x', 0, 0, 0, 0          // one row, no child tables
			};
			Assert.Equal(expected, new UTF8Serializer().GetBytes(message));
			// Base64 covers the whole serialized buffer, so the encoded bytes equal the ASCII of
			// the Base64 text of the expected array.
			Assert.Equal(Convert.ToBase64String(expected), Encoding.ASCII.GetString(
				SocketProtocol.getMessagePackager(SocketProtocol.UTF8_SERIALIZATION, SocketProtocol.BASE64_ENCODING).GetBytes(message)));
		}

		[Fact]
		public void UnknownSerializationOrEncodingIsRefused()
		{
			// An unknown serialization name, UTF-8 with compressed encoding, and g1-xml with
			// Base64 are each refused when the packager is made.
			Assert.Throws<MessagePackagingException>(() => SocketProtocol.getMessagePackager("json", SocketProtocol.CLEAR_ENCODING));
			Assert.Throws<MessagePackagingException>(() => SocketProtocol.getMessagePackager(SocketProtocol.UTF8_SERIALIZATION, SocketProtocol.COMPRESSED_ENCODING));
			Assert.Throws<MessagePackagingException>(() => SocketProtocol.getMessagePackager(SocketProtocol.G1_XML_SERIALIZATION, SocketProtocol.BASE64_ENCODING));
		}

		[Fact]
		public void XmlReadsTheErrorAndRefusesAMessageWithoutPropertySets()
		{
			XMLSerializer serializer = new XMLSerializer();
			Message message = serializer.GetMessage(Encoding.UTF8.GetBytes(
				"<message><propertysets><propertyset name=\"error\"><property key=\"error\" value=\"boom\"/></propertyset></propertysets><dataset/></message>"));
			Assert.Equal("boom", message.GetError());
			// Without a propertysets element the message is rejected with SerializationException
			// instead of being read as empty.
			Assert.Throws<SerializationException>(() => serializer.GetMessage(Encoding.UTF8.GetBytes("<message><dataset/></message>")));
		}
	}
}
