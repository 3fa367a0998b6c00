/*
 * Turns a message into UTF-8 XML bytes and parses such bytes back into a message. A message root
 * holds a propertysets subtree from PropertySetSerializer and a dataset subtree from
 * DataSetSerializer. GetMessage requires both elements. Any failure in either direction is
 * rethrown as a SerializationException.
 */
using System;
using System.Xml;
using System.Data;
using System.Text;

namespace g1client {
  public class XMLSerializer: Serializer {
    public const string MESSAGE = "message";
    /// <summary>
    /// Constructs a new serializer.
    /// </summary>
    public XMLSerializer() : base() {}

    /// <summary>
    /// Serialize a message into a byte array.
    /// </summary>
    /// <param name="message">message to be serialized</param>
    /// <returns>serialized byte array</returns>
    public byte[] GetBytes(Message message ) {  
		// This check sits outside the try, so it throws without the wrapping applied below.
		if (message == null) {
				throw new SerializationException("Attempt to serialize null Message");
			}
			try {
				XmlDocument serializeDoc = new XmlDocument();
			
				XmlDeclaration xmldecl = serializeDoc.CreateXmlDeclaration("1.0","UTF-8","yes");  
				serializeDoc.AppendChild(xmldecl);	
				XmlElement messageRoot = serializeDoc.CreateElement(MESSAGE);
				serializeDoc.AppendChild(messageRoot);

				PropertySetSerializer psSerializer = new PropertySetSerializer();
				XmlElement psRoot = psSerializer.Write(serializeDoc, message);


				DataSetSerializer dataSetSerializer = new DataSetSerializer();
				XmlElement dataRoot = dataSetSerializer.Write(serializeDoc, message.GetEnhancedDataTable());

				messageRoot.AppendChild(psRoot);
				messageRoot.AppendChild(dataRoot);
				// InnerXml includes the declaration, so the bytes form a complete UTF-8 document.
				string serializedDataString = serializeDoc.InnerXml;
			
				//convert string to bytes for sending it over the wire
				UTF8Encoding utf8 = new System.Text.UTF8Encoding();
				return utf8.GetBytes(serializedDataString);
      
			} catch (Exception e) {
				// ToString carries the exception type and stack trace, not just the message.
				throw(new SerializationException(e.ToString()));
			}
		}
    
    public Message GetMessage(byte[] bytes  ) {
      try {
	//read xml into doc
	XmlDocument doc = new XmlDocument();
	// With no resolver, external resources referenced by the document are not fetched.
	doc.XmlResolver = null;
	UTF8Encoding utf8 = new System.Text.UTF8Encoding();
	char[] chars = utf8.GetChars(bytes);
	String xml = new String(chars);
	doc.LoadXml(xml);
	//processing headers for proper message

	XmlElement propertySetNode = (XmlElement) doc.SelectSingleNode("/message/propertysets");
	// The paths are absolute, so the root element must be named message. Missing elements throw
	// here and are then rewrapped by the catch below.
	if (propertySetNode == null) {
	  throw new SerializationException("No PropertySets element");
	}

	Message returnMessage = new Message();
	PropertySetSerializer psSerializer = new PropertySetSerializer();
	psSerializer.Read(propertySetNode, returnMessage);

	XmlElement dataSetNode = (XmlElement) doc.SelectSingleNode("/message/dataset");
	if (dataSetNode == null) {
	  throw new SerializationException("No DataSet element");
	}
	
	DataSetSerializer dataSetSerializer = new DataSetSerializer();
	// The table rows are read into the message's own EnhancedDataTable instead of a new one.
	EnhancedDataTable resultEDT = returnMessage.GetEnhancedDataTable();
	dataSetSerializer.Read(dataSetNode, resultEDT);
	
	return returnMessage;
			
      } catch (Exception e) {
		throw(new SerializationException(e.ToString()));
      }
    }
    
  }
}
