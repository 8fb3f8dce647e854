using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using EvdeFen.Sql;
using MelmeTro;
using Newtonsoft.Json;

namespace dwo220E {
	/// <summary>A moment: O is now (UTC); Il formats it ("" gives yyyyMMddHHmmss).</summary>
	internal sealed class Pn {
		private readonly DateTime value;

		public Pn(DateTime value) { this.value = value; }

		public static Pn O() { return new Pn(DateTime.UtcNow); }

		public string Il(string format) { return value.ToString(Vn.cm(format) ? "yyyyMMddHHmmss" : format, CultureInfo.InvariantCulture); }
	}

	/// <summary>An HMAC: F picks the hash (13 is SHA-256), i the text form, C the key, E the data, U computes, D gives it.</summary>
	internal sealed class Hmac {
		private int algorithm = 13;
		private byte[] key;
		private byte[] data;
		private byte[] hash;

		public void F(int value) { algorithm = value; }
		public void i(bool hex) { }
		public void C(byte[] value) { key = value; }
		public void E(byte[] value) { data = value; }

		public void U() {
			if(algorithm != 13) throw new MIRORELException("", "The hash algorithm " + algorithm + " is not supported.");
			using(HMACSHA256 hmac = new HMACSHA256(key)) hash = hmac.ComputeHash(data);
		}

		public byte[] D() { return hash; }
	}

	/// <summary>A URL: U gives its path (escaped as sent).</summary>
	internal sealed class Vc {
		private readonly Uri uri;

		public Vc(string url) { uri = new Uri(url); }

		public string U() { return uri.AbsolutePath; }
	}

	/// <summary>A taker of the items a JSON reader finds under a path (the item is the context's output item).</summary>
	internal interface Eg {
		void Iw(MIRORELContext context);
	}

	/// <summary>
	/// Reads a JSON text: for each object under the path ("/json/paths/": the items of the array "paths"), its
	/// properties become the attributes of the context's output item and W's taker is called.
	/// </summary>
	internal sealed class JsonObjectReader {
		private readonly MIRORELContext context;
		private Eg taker;

		public JsonObjectReader(MIRORELContext context) { this.context = context; }

		public void W(Eg value) { taker = value; }

		public void D(string json, string path) {
			Newtonsoft.Json.Linq.JToken root = Newtonsoft.Json.Linq.JToken.Parse(json);
			Newtonsoft.Json.Linq.JToken node = root;
			string rest = path.StartsWith("/json") ? path.Substring(5) : path;
			foreach(string step in rest.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries)) {
				node = node is Newtonsoft.Json.Linq.JObject ? node[step] : null;
				if(node == null) return;
			}
			IEnumerable<Newtonsoft.Json.Linq.JToken> items = node is Newtonsoft.Json.Linq.JArray ? (IEnumerable<Newtonsoft.Json.Linq.JToken>)node : new Newtonsoft.Json.Linq.JToken[] { node };
			foreach(Newtonsoft.Json.Linq.JToken item in items) {
				Newtonsoft.Json.Linq.JObject obj = item as Newtonsoft.Json.Linq.JObject;
				if(obj == null) continue;
				MIRORELItem output = context.GetOutputItem();
				output.Clear();
				foreach(Newtonsoft.Json.Linq.JProperty property in obj.Properties()) {
					output.SetAttr(property.Name, property.Value.Type == Newtonsoft.Json.Linq.JTokenType.String ? (string)property.Value : property.Value.ToString(Formatting.None));
				}
				taker.Iw(context);
			}
		}
	}

	/// <summary>Writes a schema file: U(context, text, file, kind, append).</summary>
	internal static class SchemaFileWriter {
		public static void U(MIRORELContext context, string text, string fileName, int kind, bool append) {
			string path = Vn.y(fileName);
			if(append) File.AppendAllText(path, text, new UTF8Encoding(false));
			else File.WriteAllText(path, text, new UTF8Encoding(false));
		}
	}

	/// <summary>The state of a paged read: u its iterator.</summary>
	internal sealed class PagedReadState {
		public MIRORELIterator u;
	}

	/// <summary>A data-access layer that answers the connection's schema (its tables' columns).</summary>
	internal sealed class SchemaDataAccess : ProxyIDataAccess {
		private readonly rg connection;

		public SchemaDataAccess(rg connection, IDataAccess next) : base(connection, next) {
			this.connection = connection;
		}

		public ColumnInfo[] GetColumns(string catalog, string schema, string table) {
			return connection.GetColumns(catalog, schema, table);
		}
	}

	/// <summary>
	/// The base of a filter check: bgl is the query it runs for; Yf says whether an expression is handed
	/// to the service (none by default).
	/// </summary>
	internal class FilterCheck {
		protected internal SQLQuery bgl;

		public FilterCheck() {
		}

		public FilterCheck(SQLQuery query) {
			bgl = query;
		}

		protected internal virtual bool Yf(SqlExpression expression) {
			return false;
		}
	}

	/// <summary>Updates and deletes rows of a delimited file (the row command CsvTableModifyCommand).</summary>
	internal class CsvUpdateDeleteCommand : CsvTableModifyCommand {
	}

	/// <summary>The files of a table: L deletes them (DROP), W renames them (ALTER TABLE ... RENAME TO).</summary>
	internal sealed class TableFiles {
		private readonly string uri;
		private readonly string insertMode;
		private readonly rg connection;

		public TableFiles(string uri, string insertMode, rg connection) {
			this.uri = uri;
			this.insertMode = insertMode;
			this.connection = connection;
		}

		private string Path0() { return Vn.y(uri); }

		public void L() {
			string path = Path0();
			if(Vn.OQ(insertMode, "FilePerBatch") && Directory.Exists(path)) Directory.Delete(path, true);
			else if(File.Exists(path)) File.Delete(path);
			else throw new MIRORELException("", "Couldn't find the file [" + uri + "].");
		}

		public void W(string newName) {
			string path = Path0();
			string folder = System.IO.Path.GetDirectoryName(path);
			string target = System.IO.Path.Combine(folder ?? "", Vn.cm(Vn.G(newName)) ? newName + Vn.G(path) : newName);
			if(Directory.Exists(path)) Directory.Move(path, target);
			else File.Move(path, target);
			connection.MV();
		}
	}

	/// <summary>What an ALTER TABLE does.</summary>
	internal abstract class AlterTableAction {
	}

	/// <summary>ALTER TABLE ... RENAME TO: the new name.</summary>
	internal sealed class ReNameTableAction : AlterTableAction {
		private readonly SqlTable nameTo;

		public ReNameTableAction(SqlTable nameTo) { this.nameTo = nameTo; }

		public SqlTable GetNameToTable() { return nameTo; }
	}

	/// <summary>ALTER TABLE: its table and action.</summary>
	internal sealed class SqlAlterTableStatement : SqlStatement {
		private readonly AlterTableAction action;

		public SqlAlterTableStatement(Dialect dialect, AlterTableAction action) : base(dialect) {
			this.action = action;
		}

		public override StatementType GetStatementType() { return StatementType.ALTERTABLE; }

		public AlterTableAction GetAlterTableAction() { return action; }
	}
}

namespace dwo220E {
	/// <summary>The state of a running read that can be ended (cx ends its iterator).</summary>
	internal interface aJ {
		void cx();
	}

	/// <summary>A writer of rows to a file: je writes a row, jI ends the writing.</summary>
	internal interface IRowWriter {
		void je(RowValues fields);
		void jI();
	}

	/// <summary>The feed of a running read (kept with its iterator until the read ends).</summary>
	internal sealed class FLQ {
	}
}
