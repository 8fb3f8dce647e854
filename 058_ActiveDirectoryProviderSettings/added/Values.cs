using System;
using System.IO;
using EvdeFen.Sql;

namespace ActiveDirectoryProvider.Settings {
	/// <summary>A date-time value; its kind (XJ) says whether it stands for a date-time (0), a date (1) or a time (2).</summary>
	internal sealed class DateTimeValue : ValueBase {
		private int kind;

		public DateTimeValue(DateTime value) : base(value, 6, null) {
		}

		/// <summary>A value from ticks; the flags say whether the ticks are UTC and whether they hold a date only.</summary>
		public DateTimeValue(long ticks, bool utc, bool dateOnly) : base(new DateTime(ticks, utc ? DateTimeKind.Utc : DateTimeKind.Unspecified), dateOnly ? 5 : 6, null) {
			kind = dateOnly ? 1 : 0;
		}

		/// <summary>The current time.</summary>
		internal static DateTimeValue ic() {
			return new DateTimeValue(DateTime.Now);
		}

		internal void XJ(int value) {
			kind = value;
		}

		internal void SetKind(int value) {
			kind = value;
		}

		/// <summary>The value written with a format.</summary>
		internal string xD(string format) {
			return ((DateTime)GetValue()).ToString(format, System.Globalization.CultureInfo.InvariantCulture);
		}

		public override int GetDataType() {
			return kind == 1 ? 5 : kind == 2 ? 17 : 6;
		}
	}

	/// <summary>The base a time of day is counted from (f, TicksOffset: 1900-01-01) and the type codes of type names.</summary>
	internal static class DateTimeConstants {
		internal static readonly long f = new DateTime(1900, 1, 1).Ticks;

		internal static readonly long TicksOffset = f;

		/// <summary>The engine's type code of a .NET type name (16, text, when not known).</summary>
		internal static int ParseTypeCode(string typeName) {
			switch ((typeName ?? "").Replace("System.", "")) {
				case "Boolean": return 3;
				case "DateTime": return 6;
				case "Decimal": return 7;
				case "Double":
				case "Single": return 8;
				case "Guid": return 9;
				case "Byte":
				case "Int16":
				case "Int32": return 11;
				case "Int64": return 12;
				case "TimeSpan": return 17;
				case "Byte[]": return 1;
			}
			return 16;
		}
	}

	/// <summary>A stream handed over as a value (a file's content, a binary parameter).</summary>
	internal sealed class StreamValue : Stream {
		private readonly Stream inner;

		public StreamValue(Stream inner) {
			this.inner = inner;
		}

		public override bool CanRead { get { return inner.CanRead; } }
		public override bool CanSeek { get { return inner.CanSeek; } }
		public override bool CanWrite { get { return inner.CanWrite; } }
		public override long Length { get { return inner.Length; } }
		public override long Position { get { return inner.Position; } set { inner.Position = value; } }
		public override void Flush() { inner.Flush(); }
		public override int Read(byte[] buffer, int offset, int count) { return inner.Read(buffer, offset, count); }
		public override long Seek(long offset, SeekOrigin origin) { return inner.Seek(offset, origin); }
		public override void SetLength(long value) { inner.SetLength(value); }
		public override void Write(byte[] buffer, int offset, int count) { inner.Write(buffer, offset, count); }

		/// <summary>Reads to the end.</summary>
		internal byte[] Du() {
			MemoryStream copy = new MemoryStream();
			inner.CopyTo(copy);
			return copy.ToArray();
		}

		/// <summary>Writes bytes.</summary>
		internal void KM(byte[] data) {
			inner.Write(data, 0, data.Length);
		}

		protected override void Dispose(bool disposing) {
			if (disposing) {
				inner.Dispose();
			}
			base.Dispose(disposing);
		}
	}

	/// <summary>The local file system as the file operations use it.</summary>
	internal sealed class LocalFileSystem : FileSystemProviderBase {
	}

	/// <summary>A column computed from one expression (COUNT(*) counts the constant 1 under the star's alias).</summary>
	internal sealed class ComputedColumn : ComputedValueColumn {
		private readonly SqlExpression expression;

		public ComputedColumn(SqlExpression expression, IColumn parent, string alias) : base(alias, parent) {
			this.expression = expression;
		}

		protected override IValue Evaluate2(IValueList scope) {
			return new ValueBase(expression.Evaluate().GetOriginalValue());
		}

		public override void ReplaceChild(IExpression oldChild, IExpression newChild) {
		}

		public override ItemList<IExpression> GetChildren() {
			return null;
		}

		public override bool IsConstant() {
			return true;
		}

		public override void Bind(IRowContext context) {
		}

		public override IValue ResolveValue(IValueList scope) {
			return Evaluate2(scope);
		}

		protected override ColumnInfo BuildMetaInfo(int index, int depth) {
			return CreateMetaInfo(index);
		}
	}

	/// <summary>A catalog of connection settings as the property grid shows it.</summary>
	internal sealed class AdapterHandle {
		internal readonly CatalogBase Catalog;

		public AdapterHandle(CatalogBase catalog) {
			Catalog = catalog;
		}
	}

	/// <summary>The setting catalogs of other products the registry names; the part holds none of their settings.</summary>
	internal sealed class DataHubAdapter : CatalogBase {
	}

	internal sealed class SyncAdapter : CatalogBase {
	}

	internal sealed class DriverPropertyCatalog : CatalogBase {
	}

	internal sealed class ActiveDirectoryConnectionProperties : CatalogBase {
	}

	/// <summary>The part's helpers over lists of values and parameters.</summary>
	internal static class ValueNames {
		public static IValue GetItem(this IValueList list, int index) {
			return list[index];
		}

		/// <summary>A parameter's name.</summary>
		public static string R(this global::System.Data.Common.DbParameter parameter) {
			return parameter.ParameterName;
		}
	}

	/// <summary>Array copies and the tick clock (j, milliseconds) the bulk operations time themselves with.</summary>
	internal static class ArrayCopier {
		internal static long j() {
			return Environment.TickCount;
		}

		internal static void R(Array source, int sourceIndex, Array target, int targetIndex, int length) {
			Array.Copy(source, sourceIndex, target, targetIndex, length);
		}
	}
}

namespace ActiveDirectoryProvider.Settings {
	/// <summary>A star expression (* or t.*): its text and its alias.</summary>
	internal interface IStarExpression {
		string GetText();
		string GetAlias();
	}

	/// <summary>How a connection compares identifiers.</summary>
	internal sealed class IdentifierSettings {
		internal bool CaseInsensitiveIdentifiers = true;
	}

	/// <summary>The counts of each sibling name under an XML element.</summary>
	internal sealed class SiblingNameCounts : System.Collections.Generic.List<dynamic> {
		internal dynamic H(params object[] args) { throw new NotSupportedException("SiblingNameCounts.H is not written."); }

		internal int I() {
			return Count;
		}
	}

	/// <summary>Objects kept for a connection's life, by name.</summary>
	internal sealed class ContextCache : KeyValueMap<string, object> {
	}

	/// <summary>The component behind a proxy connection's settings and events.</summary>
	internal sealed class ProxySession {
		public ProxySession(object host, object owner) {
		}
	}

	/// <summary>The writer of the rows an XML stream reads: its current row path and its columns.</summary>
	internal sealed class XmlRowWriter {
		internal string A(params object[] args) { return null; }
		internal dynamic H(params object[] args) { throw new NotSupportedException("XmlRowWriter.H is not written."); }
		internal dynamic I(params object[] args) { throw new NotSupportedException("XmlRowWriter.I is not written."); }
		internal bool N(params object[] args) { return false; }
		internal dynamic P(params object[] args) { throw new NotSupportedException("XmlRowWriter.P is not written."); }
		internal dynamic T(params object[] args) { throw new NotSupportedException("XmlRowWriter.T is not written."); }
		internal dynamic U(params object[] args) { throw new NotSupportedException("XmlRowWriter.U is not written."); }
		internal dynamic d(params object[] args) { throw new NotSupportedException("XmlRowWriter.d is not written."); }
		internal dynamic l(params object[] args) { throw new NotSupportedException("XmlRowWriter.l is not written."); }
		internal dynamic s(params object[] args) { throw new NotSupportedException("XmlRowWriter.s is not written."); }
	}

	/// <summary>The log level of the engine's internal messages.</summary>
	internal static class LogLevel {
		internal const int GC_INTERNAL = 4;
	}

	/// <summary>The part's error for a stream that is not what it should be.</summary>
	internal static class StreamErrors {
		internal static Exception d(string code, string message, object[] args) {
			return new ConnectorException(code, ErrorMessages.Format(message, args));
		}
	}

	/// <summary>This machine's identity (its name).</summary>
	internal static class NodeIdentity {
		internal static string j() {
			return Environment.MachineName;
		}
	}

	/// <summary>The progress a bulk operation reports: k tells whether it goes on, T adds rows done.</summary>
	internal static class BulkProgress {
		internal static bool k(object progress) {
			return true;
		}

		internal static void T(object progress, long rows) {
		}
	}

	/// <summary>The value converters of a bulk copy: one from a source column to a target column.</summary>
	internal static class ig {
		internal static Hs s(ColumnInfo source, ColumnInfo target) {
			return new Hs(source, target);
		}
	}

	internal static class RowNames {
		public static IValue oJ(this IValueList list, int index) {
			return list[index];
		}
	}
}
