using System.Collections;
using System.Data;
namespace g1client
{
	/// <summary>
	/// The child tables of the rows of an EnhancedDataTable, by row.
	/// </summary>
	public class RowChildren
	{
		/// <summary>
		/// data row to ChildCollection.
		/// </summary>
		private Hashtable collections = new Hashtable();

		/// <summary>
		/// The child tables of a row, or null where the row has none.
		/// </summary>
		public ChildCollection this[DataRow row]
		{
			get { return (ChildCollection) collections[row]; }
			set { collections[row] = value; }
		}
	}
}
