/*
 * Converts a message's context and option tables to and from an XML subtree and back into a
 * message. Write produces a propertysets element holding one propertyset per table, each listing
 * property elements with key and value attributes. Read walks every propertyset below the given
 * element and routes each by its name attribute. Write returns the subtree unattached, so the
 * caller must append it to the document.
 */
using System;
using System.Collections;
using System.Xml;

namespace g1client
{
	public class PropertySetSerializer
	{
		public const String PROPERTY_SETS = "propertysets";
		private const String PROPERTY_SET  = "propertyset";
		private const String PROPERTY = "property";
		private const String NAME ="name";
		private const String KEY  ="key";
		private const String VALUE="value";

			
		private const String PS_CONTEXT = "context";
		private const String PS_OPTION = "option";
		private const String PS_ERROR = "error";

		/// <summary>
		/// Creates a new instance of PropertySetSerializer
		/// </summary>
		public PropertySetSerializer()
		{

		}

		public XmlElement Write(XmlDocument doc, Message message)
		{
						
			
			XmlElement propertySetsRoot = doc.CreateElement(PROPERTY_SETS);
				
			// Context comes first and option second, but Read matches sets by name, so their order
			// does not matter when reading.
			XmlElement psContext = writePropertySet(doc, message.GetContext(), PS_CONTEXT);
			propertySetsRoot.AppendChild(psContext);

			XmlElement psOption = writePropertySet(doc, message.GetOptions(), PS_OPTION);
			propertySetsRoot.AppendChild(psOption);

			return propertySetsRoot;
																																					
		}	
		/// <summary>
		/// Sets named anything other than context, option or error are read and then dropped. A set
		/// that appears twice replaces the earlier one.
		/// </summary>
		public void Read(XmlElement propertySetsRoot, Message message) {
			XmlNodeList nodeList = propertySetsRoot.GetElementsByTagName(PropertySetSerializer.PROPERTY_SET);
			for(int i=0; i<nodeList.Count; i++) {
				String namePS = nodeList[i].Attributes[NAME].Value;
				XmlNodeList properties = ((XmlElement) nodeList[i]).GetElementsByTagName(PROPERTY);
				// The error set uses only the value attribute of its first property. Its key is
				// not checked.
				if (namePS.Equals(PS_ERROR)) {
					String errString = properties[0].Attributes[VALUE].Value;
					message.SetError(errString);
				}

				Hashtable hashProperties = new Hashtable();
				for(int j=0;j<properties.Count; j++) {
					if (properties[j] != null) {
						// Within one set, a repeated key keeps the last value read.
						hashProperties[properties[j].Attributes[KEY].Value] = properties[j].Attributes[VALUE].Value;
					}
				}
					
				if (namePS.Equals(PS_CONTEXT)) {
					message.SetContexts(hashProperties);
				} else if(namePS.Equals(PS_OPTION)) {
					message.SetOptions(hashProperties);
				}

			}
		}

		private XmlElement writePropertySet(XmlDocument doc, Hashtable properties, String namePS)
		{
			XmlElement psElement = doc.CreateElement(PROPERTY_SET);
				XmlAttribute psNameAttr = doc.CreateAttribute(NAME);
				psNameAttr.Value = namePS;
				psElement.SetAttributeNode(psNameAttr);

			// Each key and value is cast to String, so any non-string entry stops the write with
			// an InvalidCastException.
			IEnumerator enumeration = properties.GetEnumerator();
			while(enumeration.MoveNext())
			{
				DictionaryEntry entry = (DictionaryEntry) enumeration.Current;
				XmlElement element = doc.CreateElement(PROPERTY);
				XmlAttribute keyAttr = doc.CreateAttribute(KEY);
				keyAttr.Value = (String) entry.Key;
				element.SetAttributeNode(keyAttr);
				
				XmlAttribute valueAttr= doc.CreateAttribute(VALUE);
				valueAttr.Value = (String) entry.Value;
				element.SetAttributeNode(valueAttr);

				psElement.AppendChild(element);											
			}
			return psElement;
		}
				
	}
}
