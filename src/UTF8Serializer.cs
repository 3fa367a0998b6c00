using System;
using System.IO;
using System.Data;
using System.Collections;
using System.Net.Sockets;

namespace g1client {
  /// <summary>
  /// This class serializes and deserializes messages as follows (for version 1.0):
  /// Element          Type
  /// -------------------------------
  /// PropertySets
  ///   context        Hashtable (String, String)
  ///   option         Hashtable (String, String)
  /// Error            String
  /// DataSet          Up to a Dataset of depth 1, other than externalizable columns, includes Int32s, Double, DateTime (as long), Boolean, and Strings.
  /// </summary>
  public class UTF8Serializer : Serializer { //versionable Serializer
    /// <summary>
    /// Size of an int, in bytes
    /// </summary>
    public const int INT_SIZE = 4;

	/// <summary>
	/// the latest serialization version used to create this Message.
	/// </summary>
	public const String LATEST_SERIALIZATION_VERSION = "2.0";
	/// <summary>
	/// the version in which child tables were no longer sent.
	/// If this version is serialized, children are no longer serialized.
	/// </summary>
	private const String PRE_SERIALIZE_CHILDREN_VERSION = "1.0";

	/// <summary>
	/// Public and mutable, but serializeChildren is computed once in the constructor, so later
	/// changes to the version do not affect it.
	/// </summary>
	public String serializationVersion = LATEST_SERIALIZATION_VERSION;	// the latest serialization version used.
	/// <summary>
	/// True for the latest version, so each row is followed by its child-table count.
	/// </summary>
	public bool serializeChildren = false;

	/// <summary>
	/// Initialize a UTF8Serializer with the latest serialization version.
	/// </summary>
	public UTF8Serializer() {
		//Serialize children if we've got a differently versioned serializer
		serializeChildren = !PRE_SERIALIZE_CHILDREN_VERSION.Equals(serializationVersion);
	}

    /// <summary>
    /// Serialize a message into a byte array.
    /// </summary>
    /// <param name="msg">message to be serialized</param> 
    /// <returns>serialized byte array</returns>
    public byte[] GetBytes(Message msg) {
      if (msg == null) {
	throw new SerializationException("Attempt to serialize null Message");
      } else {
	try {
	  MemoryStream memStream = new MemoryStream();
	  BinaryWriter binWriter = new BinaryWriter(memStream,System.Text.Encoding.UTF8);			
	  // Field order is fixed and must match GetMessage: options, error, context, then the table.
	  SerializeHashtable(msg.GetOptions(), binWriter);
	  // A null error goes out as an empty string, and the reader turns empty back into null.
	  SerializeString(msg.GetError(), binWriter);
	  SerializeHashtable(msg.GetContext(), binWriter);
	  SerializeEnhancedDataTable(msg.GetEnhancedDataTable(), binWriter);
	  
	  //write data to bytes
	  binWriter.Flush();				
	  // Rewinds and copies every byte written.
	  BinaryReader BytesReader = new BinaryReader(memStream);
			
	  //write the data to a tcp stream
	  memStream.Position=0;
	  int BytesNum =(int)(memStream.Length-memStream.Position);
	  byte[] Bytes= new byte[BytesNum];
	  BytesReader.Read(Bytes,0,BytesNum); 
	  return Bytes;
			
	} catch (Exception e) {
		// Every failure, including the 65535-byte string limit, is rewrapped with only its
		// message.
		throw(new SerializationException(e.Message));
	  }
      }
    }

    /// <summary>
    /// Serialize a hashtable of strings.
    /// </summary>
    private void SerializeHashtable(Hashtable map, BinaryWriter binWriter) {
		// Size -1 marks a null table, distinct from 0 for an empty one. Example: two entries write
		// 00 00 00 02 followed by four strings.
		int size = -1;
		if (map!=null) 
		{
			size = map.Count;
		}
		UtilForReadAndWrite.WriteInt(size,binWriter);
		if (map==null)
		{
			return;
		}
		IEnumerator enumeration = map.GetEnumerator();
		while(enumeration.MoveNext())
		{
			DictionaryEntry entry = (DictionaryEntry) enumeration.Current; 
			// Keys and values must be strings or the cast fails; null values go out as empty
			// strings.
			UtilForReadAndWrite.WriteUTF((String)entry.Key,binWriter);
			UtilForReadAndWrite.WriteUTF((String)entry.Value,binWriter);			
		}
    }

    /// <summary>
    /// Serialize a (possibly null) string.
    /// </summary>
    private void SerializeString(String str, BinaryWriter binWriter) {      
      UtilForReadAndWrite.WriteUTF(str,binWriter);
    }

	/// <summary>
	/// Serialize the children of one data row to be output to binWriter
	/// This assumes: one child has exactly one parent
	/// </summary>
	/// <param name="parentRow">the parent row</param>
	/// <param name="binWriter">where to send the serialized datatables</param>
	/// <param name="enhancedDataTable">the root to search for children from</param>
	private void SerializeChildren(DataRow parentRow, BinaryWriter binWriter, EnhancedDataTable enhancedDataTable) {
		// The count is written even when zero, so the reader always finds it after each row's
		// cells.
		ChildCollection childTables = enhancedDataTable.Children[parentRow];
		if (childTables == null || childTables.Count == 0) {
			UtilForReadAndWrite.WriteInt(0,binWriter);
			return; //childTables empty, so nothing else to do
		} else {
			UtilForReadAndWrite.WriteInt(childTables.Count,binWriter);

			IEnumerator enumeration = childTables.GetEnumerator();
			while(enumeration.MoveNext())
			{
				DictionaryEntry entry = (DictionaryEntry) enumeration.Current;
				String tableName = (String) entry.Key;
				// Each child is its name followed by a complete nested table, which may carry
				// children of its own.
				UtilForReadAndWrite.WriteUTF(tableName,binWriter);
				SerializeEnhancedDataTable((EnhancedDataTable) entry.Value, binWriter);
			}
		}
	}

    /// <summary>
    /// Serialize an enhanced data table.
    /// </summary>
    private void SerializeEnhancedDataTable(EnhancedDataTable enhancedDataTable, BinaryWriter binWriter) {
      // Layout: column count, column names, row count, then each row's cells in column order.
      int numCols = enhancedDataTable.Columns.Count;
      UtilForReadAndWrite.WriteInt(numCols,binWriter);
      foreach (DataColumn col in enhancedDataTable.Columns) {
	UtilForReadAndWrite.WriteUTF(col.ColumnName,binWriter);
      }

      int numRows = enhancedDataTable.Rows.Count;
      UtilForReadAndWrite.WriteInt(numRows,binWriter);

      foreach (DataRow row in enhancedDataTable.Rows) {
	for (int j=0; j<enhancedDataTable.Columns.Count; j++) {
			// Each cell is sent as its ToString text, so types are lost; DBNull becomes an empty
			// string, and numbers and dates use the current culture's format.
			UtilForReadAndWrite.WriteUTF(row[j].ToString(),binWriter);
		}
	// Children follow their row's cells, before the next row starts.
	if (serializeChildren) SerializeChildren(row, binWriter, enhancedDataTable);
      }
    }

    /// <summary>
    /// Deserialize a message from a stream.
    /// </summary>
    /// <param name="networkStream">network stream to be read</param>
    /// <returns>a deserialized message</returns>
    public Message GetMessage(Stream networkStream) {
		// Reads the fields in the same order GetBytes writes them.
		try {
			Message returnMessage = new Message();
			// A table sent as null (size -1) is passed on as null.
			returnMessage.PutOptions(DeserializeHashtable(networkStream));
			returnMessage.SetError(DeserializeString(networkStream));
			returnMessage.SetContexts(DeserializeHashtable(networkStream));	
			// Fills the message's own table in place.
			DeserializeEnhancedDataTable(returnMessage.GetEnhancedDataTable(),networkStream);
			return returnMessage;			
		
		} catch (IOException ioException) {
			throw (new MessageProcessingException(ioException.Message));
		}
      
    }

    /// <summary>
    /// Deserialize a message from bytes, with the same code that reads a stream.
    /// </summary>
    /// <param name="bytes">bytes representation to be read</param>
    /// <returns>a deserialized message</returns>
    public Message GetMessage(byte[] bytes) {
      return GetMessage(new MemoryStream(bytes));
    }
    
    /// <summary>
    /// Deserialize a hashtable.
    /// </summary>
    private Hashtable DeserializeHashtable(Stream networkStream) {
		try 
		{
			//we read the number of entries
			int size = UtilForReadAndWrite.ReadInt(networkStream,INT_SIZE);
			// -1 restores a null table; any other negative count gives an empty table because the
			// loop does not run.
			if (size == -1) {
				return null;
			} else {
				//we create a hashtable and we loop through the stream to extract the keys and 
				//values for that hashtable
				Hashtable retHashtable = new Hashtable();
				for(int i=0;i<size;i++) {
					string key = UtilForReadAndWrite.ReadUTF(networkStream);
					string value = UtilForReadAndWrite.ReadUTF(networkStream);
					// For duplicate keys the later value wins.
					retHashtable[key] = value;
				}
				return retHashtable;
			}
		} catch (System.IO.IOException timeoutException) {
			//if there is an io exception meaning no data was sent from the server
			throw new MessageProcessingException(timeoutException.Message+" Client timeout");
		}
	}

    /// <summary>
    /// Deserialize a (possibly null) string.
    /// </summary>
	private String DeserializeString(Stream networkStream) {
      try {
			String str = UtilForReadAndWrite.ReadUTF(networkStream);
			// Empty is read back as null, mirroring the writer's null-to-empty mapping.
			if(str.Equals("")) {
				return null;
			} else {					
				return str;
			}
		}
		catch(IOException ioException) {
			throw(new MessageProcessingException(ioException.Message));
		}
    }

	/// <summary>
	/// Deserialize the children data tables for one data row.
	/// This assumes: one child has exactly one parent
	/// </summary>
	/// <param name="parentRow">for the parent row</param>
	/// <param name="networkStream">network stream to be read</param>
	/// <param name="dataTableNode">node in the tree that the children get put in.</param>
	private void DeserializeChildren(DataRow parentRow, Stream networkStream, EnhancedDataTable dataTableNode) {
	  int numberOfChildrenTables = UtilForReadAndWrite.ReadInt(networkStream,UTF8Serializer.INT_SIZE);
		// A zero or negative count means no children.
		if (numberOfChildrenTables > 0) {

		  for (int childTableIndex=0; childTableIndex<numberOfChildrenTables; childTableIndex++) {
			  
		    String tableName = UtilForReadAndWrite.ReadUTF(networkStream);
			EnhancedDataTable childTable = new EnhancedDataTable();
			DeserializeEnhancedDataTable(childTable, networkStream);
			dataTableNode.AddChildren(parentRow, tableName, childTable);
		  }
		}
	}	

    /// <summary>
    /// Deserialize an enhanced data table.
    /// </summary>
    private void DeserializeEnhancedDataTable(EnhancedDataTable enhancedDataTable, Stream networkStream) {
      try {
	
			// Columns are appended to any the table already has, but cells are indexed from 0, so
			// the target table should start empty.
			int columnCount = UtilForReadAndWrite.ReadInt(networkStream,UTF8Serializer.INT_SIZE);

			for(int i=0;i<columnCount;i++) {
				String colName = UtilForReadAndWrite.ReadUTF(networkStream);
				// Columns added by name only default to type string.
				enhancedDataTable.Columns.Add(colName);
			}

			int rowCount = UtilForReadAndWrite.ReadInt(networkStream,UTF8Serializer.INT_SIZE);
	
			
			for(int j=0;j<rowCount;j++) {
				DataRow row = enhancedDataTable.NewRow();
				for(int i=0;i<columnCount;i++)
				{
					string retVal = UtilForReadAndWrite.ReadUTF(networkStream);
					row[i] = retVal; //would normally need to deal with nulls, convert types appropriately, but here we know columns are Strings.
				}
				// Children are read right after the row's cells, matching the writer, and attached
				// before the row joins the table.
				if (serializeChildren) DeserializeChildren(row, networkStream, enhancedDataTable);
				enhancedDataTable.Rows.Add(row);
			}
		}
		catch (IOException ioException) {
			throw (new MessageProcessingException(ioException.Message));
		}
    }


  }

  
}
