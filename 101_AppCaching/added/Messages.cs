using System;
using System.Collections.Generic;

namespace App.Caching
{
	/// <summary>
	/// The named values passed between the request executor, the request handlers and the output rows. A name ending
	/// in '#' (QB("xmlRequestPath#", v)) adds one more indexed value under the name without the '#'; names compare
	/// ignoring case.
	/// </summary>
	internal interface IRequestMessage
	{
		/// <summary>The value of name (null when it is not set).</summary>
		string BF(string name);

		/// <summary>Sets name (or, for "name#", adds an indexed value).</summary>
		void QB(string name, string value);

		/// <summary>The number of indexed values of name.</summary>
		int BW(string name);

		/// <summary>The indexed value of name at index.</summary>
		string Qa(string name, int index);

		/// <summary>Sets the indexed value of name at index (index may be the count, which adds one).</summary>
		void PB(string name, string value, int index);

		/// <summary>Removes name and its indexed values; "*" removes everything.</summary>
		void Bu(string name);

		/// <summary>The names that are set (not the indexed ones).</summary>
		string[] Bt();

		/// <summary>True once the message went out as an output row.</summary>
		bool Bn();

		void BX(bool emitted);
	}

	internal class RequestMessage : IRequestMessage
	{
		private readonly KeyValueMap<string, string> values = new KeyValueMap<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly List<string> names = new List<string>();
		private readonly KeyValueMap<string, List<string>> indexed = new KeyValueMap<string, List<string>>(StringComparer.OrdinalIgnoreCase);
		private bool emitted;

		public string BF(string name)
		{
			return values.Get(name);
		}

		public void QB(string name, string value)
		{
			if (name.EndsWith("#"))
			{
				List<string> list = IndexedValues(name.Substring(0, name.Length - 1));
				list.Add(value);
				return;
			}
			if (!values.Contains(name))
			{
				names.Add(name);
			}
			values.Put(name, value);
		}

		public int BW(string name)
		{
			List<string> list = indexed.Get(name);
			return list == null ? 0 : list.Count;
		}

		public string Qa(string name, int index)
		{
			return indexed.Get(name)[index];
		}

		public void PB(string name, string value, int index)
		{
			List<string> list = IndexedValues(name);
			if (index == list.Count)
			{
				list.Add(value);
			}
			else
			{
				list[index] = value;
			}
		}

		public void Bu(string name)
		{
			if (name == "*")
			{
				values.Clear();
				names.Clear();
				indexed.Clear();
				return;
			}
			values.Remove(name);
			names.RemoveAll(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
			indexed.Remove(name);
		}

		public string[] Bt()
		{
			return names.ToArray();
		}

		public bool Bn()
		{
			return emitted;
		}

		public void BX(bool emitted)
		{
			this.emitted = emitted;
		}

		private List<string> IndexedValues(string name)
		{
			List<string> list = indexed.Get(name);
			if (list == null)
			{
				list = new List<string>();
				indexed.Put(name, list);
			}
			return list;
		}
	}

	/// <summary>
	/// The output row a read handler fills from one node of the response; h() holds the values of an array column
	/// while they are collected (the writer clears it when it takes the row).
	/// </summary>
	internal class ResponseBuilder : RequestMessage
	{
		private readonly ItemList<string> arrayValues = new ItemList<string>();

		public ItemList<string> h()
		{
			return arrayValues;
		}
	}

	/// <summary>
	/// What a request handler runs with: BQ(name) gives "connection", "query", "request", "writer" and "runner".
	/// </summary>
	internal interface IRequestContext
	{
		object BQ(string name);
	}

	internal class RequestContext : IRequestContext
	{
		private readonly KeyValueMap<string, object> values = new KeyValueMap<string, object>();

		public RequestContext(XeroConnection connection, EvdeFen.Sql.SqlParser query, RequestRunner runner, IRequestMessage request, IResultWriter writer)
		{
			values.Put("connection", connection);
			values.Put("query", query);
			values.Put("runner", runner);
			values.Put("request", request);
			values.Put("writer", writer);
		}

		public object BQ(string name)
		{
			return values.Get(name);
		}

		public void Put(string name, object value)
		{
			values.Put(name, value);
		}
	}

	/// <summary>
	/// Runs a request: the executor, or a handler that calls the service.
	/// </summary>
	internal interface IRequestHandler
	{
		void ExecuteRequest(IRequestContext context);
	}

	/// <summary>
	/// Takes each row a read handler has filled (FinishResponse) and decides whether it goes out.
	/// </summary>
	internal interface IResultWriter
	{
		void FinishResponse(IRequestMessage response);
	}
}
