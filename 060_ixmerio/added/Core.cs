namespace CData.Core {
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.CData.AuthorizeNet;
	using System.Data.Common;
	using System.IO;

	using EvdeFen.Sql;

	/// <summary>
	/// The base of the provider's public command: the reader it gave last, its statement parser and its parameters.
	/// </summary>
	public abstract class CommandBase : DbCommand {
		internal DbDataReader _currentReader;

		internal abstract SqlParser GetSqlParser(string commandText);

		internal abstract QueryParameterCollection DeriveParameters();
	}

	/// <summary>
	/// What a statement runs on: a data connection (IsEntity) or, before the command's connection is initialized,
	/// a stand-in that only knows its driver. Its options, warnings and data-access chain are the data connection's.
	/// </summary>
	internal class DatabaseConnection {
		private readonly IDatabaseDriver driver;

		public DatabaseConnection(IDatabaseDriver driver) {
			this.driver = driver;
		}

		public IDatabaseDriver GetDriver() {
			return driver;
		}

		public virtual bool IsEntity() {
			return false;
		}

		public virtual IDataAccess GetDataAccess() {
			return null;
		}

		public virtual IWarningsSupport GetWarningHandler() {
			return GetDataAccess() as IWarningsSupport;
		}

		public virtual EntitySettings Settings {
			get { return new EntitySettings(false); }
		}

		public object Option(DbOptions option, object defaultValue) {
			return ixmerio.YmJ.O.GetConfigAsObject(option, defaultValue);
		}
	}

	/// <summary>
	/// A data connection's settings that the command reads: whether date-times are given in UTC.
	/// </summary>
	internal sealed class EntitySettings {
		public readonly bool UseUtc;

		public EntitySettings(bool useUtc) {
			UseUtc = useUtc;
		}
	}

	/// <summary>
	/// Makes a command's statement on what it runs on.
	/// </summary>
	internal interface IDatabaseDriver {
		System.Data.CData.AuthorizeNet.IDataStatement CreateStatement(DatabaseConnection entity, int commandType, string commandText);
	}

	/// <summary>
	/// The drivers the provider has: Authorize.Net's.
	/// </summary>
	internal static class Drivers {
		internal static class Builtin {
			internal static readonly IDatabaseDriver AuthorizeNet = new StatementDriver();
		}

		/// <summary>A stored procedure's statement for CommandType.StoredProcedure, else a SQL statement.</summary>
		private sealed class StatementDriver : IDatabaseDriver {
			public System.Data.CData.AuthorizeNet.IDataStatement CreateStatement(DatabaseConnection entity, int commandType, string commandText) {
				if (commandType == (int)CommandType.StoredProcedure) {
					return new PVTCommand(entity, commandText);
				}
				return new AdoStatement(entity, commandType, commandText);
			}
		}
	}

	/// <summary>
	/// A command's SQL statement: parsed once, run through the data-access chain of what it runs on (or the chain
	/// set with SetNext). GetRequiredMask 2: the connection is opened to run it.
	/// </summary>
	internal class AdoStatement : System.Data.CData.AuthorizeNet.IDataStatement {
		protected DatabaseConnection entity;
		protected readonly int commandType;
		protected SqlParser parser;
		private IDataAccess next;
		private IResultSet open;
		private int timeout;
		private int behavior;

		public AdoStatement(DatabaseConnection entity, int commandType, string commandText) {
			this.entity = entity;
			this.commandType = commandType;
			parser = new SqlParser(commandText ?? "");
		}

		public void SetTimeout(int timeout) {
			this.timeout = timeout;
		}

		public void SetOutputBehavior(int behavior) {
			this.behavior = behavior;
		}

		/// <summary>The statement's table (its alias names the reader's table), or null.</summary>
		public SqlTable GetSqlInfo() {
			return parser.GetStatement() == null ? null : parser.GetStatement().GetTable();
		}

		public SqlParser GetCommandInfo() {
			return parser;
		}

		public void SetCommandInfo(SqlParser parser) {
			this.parser = parser;
		}

		public DatabaseConnection GetEntity() {
			return entity;
		}

		public void SetEntity(DatabaseConnection entity) {
			this.entity = entity;
			next = null;
		}

		public int GetRequiredMask() {
			return 2;
		}

		public IDataAccess GetRootDataAccess() {
			return entity.GetDataAccess();
		}

		public void SetNext(IDataAccess access) {
			next = access;
		}

		public void SetupEvents() {
		}

		public bool RequiresCursor() {
			return false;
		}

		/// <summary>The statement's result while it is open.</summary>
		public IResultSet GetResultSet() {
			ixmerio.RowResultSet rows = open as ixmerio.RowResultSet;
			return rows != null && rows.Closed ? null : open;
		}

		/// <summary>Refuses a statement that does not parse.</summary>
		public void Prepare() {
			if (parser.GetFailedParseException() != null) {
				throw parser.GetFailedParseException();
			}
		}

		protected virtual SqlParser Statement(QueryParameterCollection parameters) {
			return parser;
		}

		public IResultSet ExecuteDataAccess(QueryParameterCollection parameters) {
			SqlParser statement = Statement(parameters);
			if (statement.GetFailedParseException() != null) {
				throw statement.GetFailedParseException();
			}
			IDataAccess access = next ?? entity.GetDataAccess();
			EvdeFen.Sql.IDataStatement query = access.CreateStatement(new SQLQuery(statement, commandType));
			query.SetTimeout(timeout);
			query.SetQueryParameters(parameters);
			open = access.ExecuteQuery(query, parameters, behavior);
			return open;
		}

		public void Cancel() {
		}

		public void Close() {
			if (open != null) {
				open.Close();
				open = null;
			}
		}
	}

	/// <summary>
	/// A stored procedure's statement: EXEC of the procedure with the command's parameters by name; its
	/// procedure info lists the procedure's parameters.
	/// </summary>
	internal sealed class PVTCommand : AdoStatement {
		private readonly string procedure;

		public PVTCommand(DatabaseConnection entity, string procedure) : base(entity, (int)CommandType.StoredProcedure, procedure) {
			this.procedure = procedure ?? "";
			parser = new SqlParser("EXEC " + this.procedure);
		}

		public ProcedureInfo GetProcedureInfo() {
			IDataConnection connection = entity as IDataConnection;
			return new ProcedureInfo(connection == null ? new SpParameterInfo[0] : connection.GetProcedureParameters(null, null, procedure));
		}

		protected override SqlParser Statement(QueryParameterCollection parameters) {
			List<string> arguments = new List<string>();
			foreach (QueryParameter parameter in parameters) {
				if (parameter.GetDirection() != 1) {
					string name = parameter.GetName().TrimStart('@', '?', ':');
					arguments.Add("@" + name + " = @" + name);
				}
			}
			return new SqlParser("EXEC " + procedure + (arguments.Count == 0 ? "" : " " + string.Join(", ", arguments.ToArray())));
		}
	}

	/// <summary>
	/// A procedure's parameters (GetParameterList, GetParameterInfo).
	/// </summary>
	internal sealed class ProcedureInfo {
		private readonly ParameterList parameters = new ParameterList();

		public ProcedureInfo(SpParameterInfo[] parameters) {
			foreach (SpParameterInfo parameter in parameters) {
				this.parameters.Add(parameter);
			}
		}

		public ParameterList GetParameterList() {
			return parameters;
		}

		public SpParameterInfo GetParameterInfo(int index) {
			return parameters.Get(index);
		}

		internal sealed class ParameterList : ItemList<SpParameterInfo> {
			public int GetCount() {
				return Size();
			}
		}
	}

	/// <summary>
	/// Type codes of the provider: the command behavior as a number, a .NET type's DbType and back.
	/// </summary>
	internal static class TypeCodes {
		public static int GetCommandBehavior(CommandBehavior behavior) {
			return (int)behavior;
		}

		public static DbType GetDbType(int code) {
			return (DbType)code;
		}

		public static DbType GetDbType(Type type) {
			if (type == null) {
				return DbType.Object;
			}
			switch (Type.GetTypeCode(type)) {
				case TypeCode.Boolean: return DbType.Boolean;
				case TypeCode.Byte: return DbType.Byte;
				case TypeCode.SByte: return DbType.SByte;
				case TypeCode.Int16: return DbType.Int16;
				case TypeCode.Int32: return DbType.Int32;
				case TypeCode.Int64: return DbType.Int64;
				case TypeCode.UInt16: return DbType.UInt16;
				case TypeCode.UInt32: return DbType.UInt32;
				case TypeCode.UInt64: return DbType.UInt64;
				case TypeCode.Single: return DbType.Single;
				case TypeCode.Double: return DbType.Double;
				case TypeCode.Decimal: return DbType.Decimal;
				case TypeCode.DateTime: return DbType.DateTime;
				case TypeCode.String: return DbType.String;
			}
			if (type == typeof(Guid)) {
				return DbType.Guid;
			}
			if (type == typeof(TimeSpan)) {
				return DbType.Time;
			}
			if (type == typeof(byte[]) || typeof(Stream).IsAssignableFrom(type)) {
				return DbType.Binary;
			}
			return DbType.Object;
		}

		public static Type GetType(DbType type) {
			switch (type) {
				case DbType.Boolean: return typeof(bool);
				case DbType.Byte: return typeof(byte);
				case DbType.Int16: return typeof(short);
				case DbType.Int32: return typeof(int);
				case DbType.Int64: return typeof(long);
				case DbType.Single: return typeof(float);
				case DbType.Double: return typeof(double);
				case DbType.Decimal: case DbType.Currency: return typeof(decimal);
				case DbType.Date: case DbType.DateTime: case DbType.DateTime2: return typeof(DateTime);
				case DbType.Time: return typeof(TimeSpan);
				case DbType.Guid: return typeof(Guid);
				case DbType.Binary: return typeof(byte[]);
				case DbType.Object: return typeof(object);
			}
			return typeof(string);
		}
	}

	/// <summary>
	/// The provider's errors: a code's error (with a message and the error it comes from), or an error wrapped as
	/// the provider's.
	/// </summary>
	internal sealed class ErrorFactory : ixmerio.ProviderMessages {
		public static DbException Create(int code) {
			return F(code);
		}

		public static DbException Create(int code, string message) {
			return c(code, message);
		}

		public static DbException Create(int code, string message, Exception inner) {
			return q(code, message, inner);
		}

		public static Exception Wrap(Exception error) {
			return error is DbException ? error : T(error);
		}
	}

	/// <summary>
	/// The SQL date-time formats a date-time parameter is given in.
	/// </summary>
	internal enum SQLFormat {
		DATETIME,
		DATE,
		TIME,
	}

	/// <summary>
	/// A date-time parameter value in a SQL format (its text: DATE yyyy-MM-dd, TIME HH:mm:ss, else both).
	/// </summary>
	internal sealed class SafeDateTime {
		private readonly DateTime value;
		private SQLFormat format = SQLFormat.DATETIME;

		public SafeDateTime(DateTime value) {
			this.value = value;
		}

		public void SetFormat(SQLFormat format) {
			this.format = format;
		}

		public override string ToString() {
			string pattern = format == SQLFormat.DATE ? "yyyy-MM-dd" : format == SQLFormat.TIME ? "HH:mm:ss" : "yyyy-MM-dd'T'HH:mm:ss";
			return value.ToString(pattern, System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// The time values of parameters: a time of day counts from BASE_TICKS (the first day of year 1).
	/// </summary>
	internal static class TimeValues {
		public const long BASE_TICKS = 0L;
	}

	/// <summary>
	/// A binary parameter value read from a stream.
	/// </summary>
	public class BinaryStream : MemoryStream {
		public BinaryStream(byte[] data) : base(data) {
		}
	}
}

namespace CData.Utilities {
	using System;

	/// <summary>
	/// Compares names from an offset, letter case ignored.
	/// </summary>
	internal static class SafeString {
		public static bool Matches(string a, int aOffset, string b, int bOffset) {
			if (a == null || b == null || aOffset > a.Length || bOffset > b.Length) {
				return false;
			}
			return string.Equals(a.Substring(aOffset), b.Substring(bOffset), StringComparison.OrdinalIgnoreCase);
		}
	}

	internal static class SqlCloner {
		public const string EMPTY_STRING = "";
	}

	/// <summary>
	/// The names of the schema collections the command asks for.
	/// </summary>
	internal static class SchemaNames {
		public const string ProcedureParameters = "ProcedureParameters";
	}
}

namespace cdata.util {
	/// <summary>
	/// The kind of a provider error.
	/// </summary>
	public enum ExceptionKind {
		OtherError = 0,
	}
}
