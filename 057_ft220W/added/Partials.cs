using System;
using EvdeFen.Sql;

namespace ft220W {
	internal partial class RestrictionDataAccess {
		/// <summary>How a column's filter goes into the request (GetFilteringType).</summary>
		internal enum FilteringType {
			kNoFiltering,
			kSqlFiltering,
			kNamesFiltering,
			kNNWithNamesFiltering,
			kMatchFiltering
		}
	}

	internal partial class HttpOperation {
		/// <summary>The error that ends reading early without failing the operation (HttpOperation forgets it).</summary>
		internal sealed class BN : Exception {
		}
	}

	/// <summary>
	/// The members of the engine's data-access interface that the metadata cache (MetadataLayer) passes on unchanged: columns by
	/// name, and functions, which the provider has none of.
	/// </summary>
	internal partial class MetadataLayer {
		public ColumnInfo[] GetColumns(string catalog, string schema, string table, string column) {
			ColumnInfo[] columns = GetColumns(catalog, schema, table);
			if (column == null) {
				return columns;
			}
			return Array.FindAll(columns, c => string.Equals(c.GetColumnName(), column, StringComparison.OrdinalIgnoreCase));
		}

		public SpInfo[] GetFunctions(string catalog, string schema, string function) {
			return this.next == null ? new SpInfo[0] : this.next.GetFunctions(catalog, schema, function);
		}

		public SpParameterInfo[] GetFunctionParameters(string catalog, string schema, string function) {
			return this.next == null ? new SpParameterInfo[0] : this.next.GetFunctionParameters(catalog, schema, function);
		}
	}

	/// <summary>The list of connection settings that ConnectionPropertyCatalog holds.</summary>
	internal interface IConnectionPropertyCatalog {
	}
}

namespace System.Data.CData.ActCRM {
	/// <summary>The values a connection setting takes, comma-separated (shown by property editors).</summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class CandidateValueAttribute : Attribute {
		public CandidateValueAttribute(string values) {
			Values = values;
		}

		public string Values { get; }
	}
}

namespace ft220W {
	/// <summary>The provider's stream: v reads into a buffer (0 at the end), oa writes, eJ closes.</summary>
	internal interface IProviderStream {
		/// <summary>Reads into the buffer: the count read, -1 at the end.</summary>
		int v(byte[] buffer);

		/// <summary>Writes count bytes of the buffer from offset.</summary>
		void n(byte[] buffer, int offset, int count);

		void oa(object data);

		void eJ();
	}

	/// <summary>A stream over bytes in memory; j gives what was written.</summary>
	internal class MemoryProviderStream : IProviderStream {
		private readonly System.IO.MemoryStream bytes = new System.IO.MemoryStream();

		/// <summary>Reads into the buffer; -1 at the end.</summary>
		public int v(byte[] buffer) {
			int count = bytes.Read(buffer, 0, buffer.Length);
			return count == 0 ? -1 : count;
		}

		public void oa(object data) {
			byte[] b = data as byte[] ?? System.Text.Encoding.UTF8.GetBytes(Convert.ToString(data));
			bytes.Write(b, 0, b.Length);
		}

		public void eJ() {
			bytes.Dispose();
		}

		public byte[] j() {
			return bytes.ToArray();
		}

		public void n(byte[] buffer, int offset, int count) {
			bytes.Write(buffer, offset, count);
		}
	}

	/// <summary>A stream over a file (FileProviderStream(path)); made without a path it reads and writes nothing.</summary>
	internal class FileProviderStream : IProviderStream {
		private readonly System.IO.FileStream file;

		public FileProviderStream() {
		}

		public FileProviderStream(string path) {
			file = new System.IO.FileStream(path, System.IO.FileMode.OpenOrCreate);
		}

		/// <summary>Reads into the buffer; -1 at the end.</summary>
		public int v(byte[] buffer) {
			int count = file == null ? 0 : file.Read(buffer, 0, buffer.Length);
			return count == 0 ? -1 : count;
		}

		public void oa(object data) {
			byte[] b = data as byte[] ?? System.Text.Encoding.UTF8.GetBytes(Convert.ToString(data));
			if (file != null) {
				file.Write(b, 0, b.Length);
			}
		}

		public void n(byte[] buffer, int offset, int count) {
			if (file != null) {
				file.Write(buffer, offset, count);
			}
		}

		public void eJ() {
			if (file != null) {
				file.Dispose();
			}
		}
	}

	/// <summary>A text writer over a provider stream in a charset: G writes bytes, m flushes.</summary>
	internal class CharsetTextWriter {
		private readonly IProviderStream stream;
		private readonly System.Text.Encoding encoding;

		public CharsetTextWriter(IProviderStream stream, string charset) {
			this.stream = stream;
			encoding = System.Text.Encoding.GetEncoding(charset);
		}

		public void G(char[] buffer, int offset, int count) {
			stream.oa(encoding.GetBytes(buffer, offset, count));
		}

		public void m() {
		}
	}
}

namespace ft220W {
	/// <summary>A handler of a script section (first, last, else, children, finally): it runs with the context.</summary>
	internal delegate void TXh(TNv context);

	/// <summary>A catch handler of a script section: true when it caught the error.</summary>
	internal delegate bool TXB(ENT error, TNv context);

	internal partial class Tzm {
		/// <summary>The connector's script texts by upper-cased connector name, then by script name.</summary>
		internal static dQB<string, dQB<string, string>> G;
	}
}

namespace ft220W {
	/// <summary>The engine calls the part makes with fewer arguments than the engine's interfaces take.</summary>
	internal static class EngineCalls {
		/// <summary>The columns of a table (all of them).</summary>
		public static ColumnInfo[] GetColumns(this IDataAccess access, string catalog, string schema, string table) {
			return access.GetColumns(catalog, schema, table, null);
		}

		/// <summary>Adds a statement with its parameter values to a batch (no statement of the engine's own).</summary>
		public static void AddBatch(this IBatchOperationMgr batch, SqlParser query, QueryParameterCollection parameters) {
			batch.AddBatch(null, query, parameters);
		}
	}
}

