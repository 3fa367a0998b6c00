using System.Data;
namespace g1client
{
	/// <summary>
	/// A data table whose rows can carry named child tables.
	/// </summary>
	public class EnhancedDataTable : DataTable
	{
		/// <summary>
		/// the child tables of the rows.
		/// </summary>
		private RowChildren children = new RowChildren();

		/// <summary>
		/// The child tables of the rows: Children[row] is null where the row has none.
		/// </summary>
		public RowChildren Children
		{
			get { return children; }
		}

		/// <summary>
		/// Adds a named child table to a row.
		/// </summary>
		public void AddChildren(DataRow row, string tableName, EnhancedDataTable childTable)
		{
			if (children[row] == null)
			{
				children[row] = new ChildCollection();
			}
			children[row][tableName] = childTable;
		}
	}
}
