using System;
using System.Collections;
namespace g1client
{
	/// <summary>
	/// A message sent to or received from a service: options, context, an error and a data table.
	/// </summary>
	public class Message
	{
		/// <summary>
		/// the options.
		/// </summary>
		private Hashtable options = new Hashtable();

		/// <summary>
		/// the context.
		/// </summary>
		private Hashtable context = new Hashtable();

		/// <summary>
		/// the error, null where there is none.
		/// </summary>
		private string error;

		/// <summary>
		/// the data table.
		/// </summary>
		private EnhancedDataTable enhancedDataTable = new EnhancedDataTable();

		/// <summary>
		/// Returns the options.
		/// </summary>
		public Hashtable GetOptions()
		{
			return options;
		}

		/// <summary>
		/// Replaces the options by the entries of a table.
		/// </summary>
		public void SetOptions(Hashtable newOptions)
		{
			options = new Hashtable();
			PutOptions(newOptions);
		}

		/// <summary>
		/// Adds the entries of a table to the options.
		/// </summary>
		public void PutOptions(Hashtable newOptions)
		{
			PutAll(newOptions, options);
		}

		/// <summary>
		/// Returns the context.
		/// </summary>
		public Hashtable GetContext()
		{
			return context;
		}

		/// <summary>
		/// Replaces the context by the entries of a table.
		/// </summary>
		public void SetContexts(Hashtable newContext)
		{
			context = new Hashtable();
			PutContext(newContext);
		}

		/// <summary>
		/// Sets one entry of the context.
		/// </summary>
		public void PutContext(string key, string value)
		{
			context[key] = value;
		}

		/// <summary>
		/// Adds the entries of a table to the context.
		/// </summary>
		public void PutContext(Hashtable newContext)
		{
			PutAll(newContext, context);
		}

		/// <summary>
		/// Returns the error, null where there is none.
		/// </summary>
		public string GetError()
		{
			return error;
		}

		/// <summary>
		/// Sets the error.
		/// </summary>
		public void SetError(string newError)
		{
			error = newError;
		}

		/// <summary>
		/// Returns the data table.
		/// </summary>
		public EnhancedDataTable GetEnhancedDataTable()
		{
			return enhancedDataTable;
		}

		/// <summary>
		/// Copies the entries of a (possibly null) table into another.
		/// </summary>
		private static void PutAll(Hashtable source, Hashtable target)
		{
			if (source == null)
			{
				return;
			}
			foreach (DictionaryEntry entry in source)
			{
				target[entry.Key] = entry.Value;
			}
		}
	}
}
