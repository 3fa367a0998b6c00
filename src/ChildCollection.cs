using System.Collections;
namespace g1client
{
	/// <summary>
	/// The child tables of one data row: table name to EnhancedDataTable.
	/// </summary>
	public class ChildCollection : Hashtable
	{
	}
}
