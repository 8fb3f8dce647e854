// The schema-file generator's host (CreateSchema, CreateSchemaBase): the request it runs on (CRequest, over an
// operation's context), the file and text helpers (Common) and parsers (Parsers) of its base, the table properties
// it writes, and the operation COREOPS.CREATESCHEMA (CreateSchemaOperation) that runs it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using bs220P;
using EvdeFen.Sql;

namespace Remoting.UI.Metadata.Classes {
	/// <summary>A connection that is told which action runs on it.</summary>
	internal partial interface IRemoteConnection {
		void PerformAction(string action, string name);
	}

	/// <summary>A request of the generator: its parameters (an operation's inputs and items), its output and its context.</summary>
	internal partial class CRequest {
		private readonly OperationContext context;
		private readonly Properties properties = new Properties();

		public CRequest(OperationContext context) { this.context = context; }

		public object GetParam(string name) { return context.PJ(name); }
		public string GetParamText(string name) { return context.Pt(name); }
		public int GetParamCount(string name) { return context.PX(name); }
		public void SetVariable(string name, string value) { context.Xh(name, value); }
		public void Done() { context.PK(); }
		public Properties GetProps() { return properties; }
		public CRequestContext GetContext() { return new CRequestContext(context.PP()); }
	}

	/// <summary>The inputs of a request: FindAll gives the names that match a pattern ("rsdattr:*").</summary>
	internal class CRequestContext {
		private readonly Record inputs;
		public CRequestContext(Record inputs) { this.inputs = inputs; }
		public string[] FindAll(string pattern) { return inputs.Pr(pattern); }
	}

	/// <summary>The table properties written into a schema file's info.</summary>
	internal partial class Properties {
		public readonly KeyValueMap<string, string> Values = new KeyValueMap<string, string>();
		public void SetProperty(string name, string value) { Values.Put(name, value); }
	}

	/// <summary>The base of the schema generators: its file helpers (Common) and its parsers (Parsers).</summary>
	internal partial class RSDGenerator {
		protected internal static class Common {
			public static bool IsEmpty(string value) { return string.IsNullOrEmpty(value); }
			public static string GetFileName(string path) { return Path.GetFileNameWithoutExtension(path); }
			public static string AddFileName(string folder, string name) { return Path.Combine(folder ?? "", name); }
			public static bool FolderExists(string folder) { return Directory.Exists(folder); }
			public static bool FileExists(string file) { return File.Exists(file); }
			public static string GetErrorMessage(Exception error) { return error.Message; }

			public static Exception MakeException(string source, string format, params object[] args) {
				return new ProviderException("500", args.Length == 0 ? format : string.Format(format, args));
			}

			/// <summary>Writes the text to the file (appending when append is set).</summary>
			public static void WriteContent(CRequest request, string content, string file, int mode, bool append) {
				if (append) {
					File.AppendAllText(file, content);
				} else {
					File.WriteAllText(file, content);
				}
			}
		}

		protected internal static class Parsers {
			public static class ObjectParser {
				public static string ParseStringDefault(string value, string defaultValue) { return string.IsNullOrEmpty(value) ? defaultValue : value; }
				public static bool ParseBooleanDefault(string value, bool defaultValue) { return WK.hB(value, defaultValue); }
			}

			public static class SQLParser {
				/// <summary>The table of that name; an unknown one is an error.</summary>
				public static TableInfo CallGetTables(IDataConnection connection, string catalog, string schema, string table, bool tables, bool views) {
					TableInfo[] found = connection.GetTables(catalog, schema, table);
					if (found.Length == 0) {
						throw new ProviderException("500", "A table could not be found that matches [" + table + "].");
					}
					return found[0];
				}

				public static ColumnInfo[] CallGetColumns(IDataConnection connection, string catalog, string schema, string table) {
					return connection.GetColumns(catalog, schema, table);
				}
			}

			public static class RSDParser {
				/// <summary>
				/// The schema file of a table: its info (title, the properties, one attr per column: name, type, key,
				/// read-only) and one script per method that calls the op given for it.
				/// </summary>
				public static string ParseTableInfo(TableInfo table, ColumnInfo[] columns, Properties properties, string getOp, string postOp, string mergeOp, string deleteOp, string getDeletedOp, bool simplifyNames) {
					StringBuilder text = new StringBuilder();
					text.Append("<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.w3.org/2001/XMLSchema\" xmlns:other=\"http://apiscript.com/ns?v1\">\n");
					text.Append("  <api:info title=\"").Append(WK.jj(table.GetTableName(), false)).Append("\" desc=\"").Append(WK.jj(table.GetRemark() ?? "", false)).Append("\"");
					foreach (KeyValuePair<string, string> property in properties.Values) {
						text.Append(" ").Append(property.Key).Append("=\"").Append(WK.jj(property.Value ?? "", false)).Append("\"");
					}
					text.Append(">\n");
					foreach (ColumnInfo column in columns) {
						string name = simplifyNames ? WK.Fn(column.GetColumnName()) : column.GetColumnName();
						text.Append("    <attr name=\"").Append(WK.jj(name, false)).Append("\" xs:type=\"").Append(column.GetDataTypeName()).Append("\"");
						if (column.GetIsKey()) {
							text.Append(" key=\"true\"");
						}
						if (column.GetIsReadonly()) {
							text.Append(" readonly=\"true\"");
						}
						text.Append(" other:internalname=\"").Append(WK.jj(column.GetColumnName(), false)).Append("\"/>\n");
					}
					text.Append("  </api:info>\n");
					string[] methods = { "GET", "POST", "MERGE", "DELETE", "GETDELETED" };
					string[] ops = { getOp, postOp, mergeOp, deleteOp, getDeletedOp };
					for (int i = 0; i < methods.Length; i++) {
						if (!string.IsNullOrEmpty(ops[i])) {
							text.Append("  <api:script method=\"").Append(methods[i]).Append("\">\n    <api:call op=\"").Append(ops[i]).Append("\"/>\n  </api:script>\n");
						}
					}
					text.Append("</api:script>");
					return text.ToString();
				}
			}
		}
	}
}

namespace bs220P {
	/// <summary>COREOPS.CREATESCHEMA: writes a table's schema file (CreateSchema) from the operation's inputs.</summary>
	internal partial class CreateSchemaOperation : eD {
		public void GF(OperationContext context) {
			foreach (string name in new[] { "TableName", "FileName" }) {
				if (WK.hq(context.Pt(name))) {
					throw DriverMessageSource.g("500", "{0} should be specified in this SQL statement.", name);
				}
			}
			new Remoting.UI.Metadata.Classes.CreateSchema().DoAction(new Remoting.UI.Metadata.Classes.CRequest(context));
		}
		public string GQ() { return null; }
	}

	internal partial class SmartsheetDataConnection : Remoting.UI.Metadata.Classes.IRemoteConnection {
		/// <summary>The action a request runs on the connection (the schema generator names its own): nothing to prepare.</summary>
		public void PerformAction(string action, string name) { }
	}
}
