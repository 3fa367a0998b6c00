using System;
using System.Data;
using System.Xml;

namespace g1client
{
	/// <summary>
	/// Writes a data table as a dataset element and reads it back: column names, then rows of string values.
	/// </summary>
	public class DataSetSerializer
	{
		private const String DATASET = "dataset";
		private const String COLUMN = "column";
		private const String NAME = "name";
		private const String ROW = "row";
		private const String VALUE = "value";

		/// <summary>
		/// Writes the table as a dataset element.
		/// </summary>
		public XmlElement Write(XmlDocument doc, EnhancedDataTable enhancedDataTable)
		{
			XmlElement dataSetRoot = doc.CreateElement(DATASET);
			foreach (DataColumn col in enhancedDataTable.Columns)
			{
				XmlElement column = doc.CreateElement(COLUMN);
				column.SetAttribute(NAME, col.ColumnName);
				dataSetRoot.AppendChild(column);
			}
			foreach (DataRow row in enhancedDataTable.Rows)
			{
				XmlElement rowElement = doc.CreateElement(ROW);
				for (int j=0; j<enhancedDataTable.Columns.Count; j++)
				{
					XmlElement value = doc.CreateElement(VALUE);
					value.InnerText = row[j].ToString();
					rowElement.AppendChild(value);
				}
				dataSetRoot.AppendChild(rowElement);
			}
			return dataSetRoot;
		}

		/// <summary>
		/// Fills the table from a dataset element.
		/// </summary>
		public void Read(XmlElement dataSetRoot, EnhancedDataTable enhancedDataTable)
		{
			foreach (XmlElement column in dataSetRoot.SelectNodes(COLUMN))
			{
				enhancedDataTable.Columns.Add(column.GetAttribute(NAME));
			}
			foreach (XmlElement rowElement in dataSetRoot.SelectNodes(ROW))
			{
				DataRow row = enhancedDataTable.NewRow();
				XmlNodeList values = rowElement.SelectNodes(VALUE);
				for (int i=0; i<values.Count; i++)
				{
					row[i] = values[i].InnerText;
				}
				enhancedDataTable.Rows.Add(row);
			}
		}
	}
}
