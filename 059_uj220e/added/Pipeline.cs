using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace uj220e {
	/// <summary>An operation or request the pipeline runs on an item (Da); De is its name.</summary>
	internal interface IPipelineOperation {
		void Da(LWT item);

		string De();
	}

	/// <summary>Takes each row a request answers (DL).</summary>
	internal interface IRowReceiver {
		void DL(LsM result);
	}

	/// <summary>Writes a row the row builder (Ly) filled into the item's output (r).</summary>
	internal interface LO {
		void r(LWT item);
	}

	/// <summary>The delete handlers' kind (DeleteHandlerBase).</summary>
	internal interface Lbu {
	}

	/// <summary>The base of the OAuth settings (OAuthConnectionBase).</summary>
	internal abstract class LbR {
	}

	/// <summary>The base of the push handlers (PushHandlerBase).</summary>
	internal abstract class LbK {
	}

	/// <summary>The sign-in kinds of OAuthConnectionBase.</summary>
	internal enum OAuthSignInKind {
		OAuth,
		OAuthClient,
		SSO
	}

	/// <summary>
	/// An item of the pipeline: its input values (jj, jC), named objects (jG, Vi), the output row being written (jG(),
	/// VL) and the rows pushed (jU); requests run on a child item whose input is the given settings.
	/// </summary>
	internal class LWT {
		private readonly LsM input;
		private readonly KeyValueMap<string, object> objects;
		private LsM output = new LsM();
		public readonly RMp<LsM> Rows = new RMp<LsM>();
		public int AffectedRows = -1;

		public LWT(LsM input) : this(input, new KeyValueMap<string, object>(StringComparer.OrdinalIgnoreCase)) {
		}

		private LWT(LsM input, KeyValueMap<string, object> objects) {
			this.input = input;
			this.objects = objects;
		}

		public object jG(string name) {
			return objects.Get(name);
		}

		public LsM jG() {
			return output;
		}

		public LsM jj() {
			return input;
		}

		public LsM jL() {
			return new LsM();
		}

		public string jC(string name) {
			return input.ji(name);
		}

		public void Vi(string name, object value) {
			objects.Put(name, value);
		}

		public void VL(string name, string value) {
			output.Cj(name, value);
		}

		public void jU() {
			Rows.Add(output);
			output = new LsM();
		}

		/// <summary>Runs the request; its rows become this item's rows.</summary>
		public void VQ(IPipelineOperation request, LsM settings) {
			foreach(LsM row in Vn(request, settings)) {
				Rows.Add(row);
			}
		}

		/// <summary>Runs the request; each row it answers goes to the handler.</summary>
		public void YC(IPipelineOperation request, LsM settings, IRowReceiver handler) {
			foreach(LsM row in Vn(request, settings)) {
				handler.DL(row);
			}
		}

		public LsM[] Vn(IPipelineOperation request, LsM settings) {
			LWT child = new LWT(settings, objects);
			request.Da(child);
			return child.Rows.ToArray(typeof(LsM));
		}
	}

	/// <summary>The settings of a request: its address (jy), path separator (b) and operation (R).</summary>
	internal sealed class RequestSettings {
		public string Url;
		public string Separator;
		public string Operation;

		public void jy(string url) {
			Url = url;
		}

		public void b(string separator) {
			Separator = separator;
		}

		public void R(string operation) {
			Operation = operation;
		}
	}

	/// <summary>A step that reads a request's answer (registered on the request with b).</summary>
	internal abstract class AnswerReaderBase {
		internal enum nd {
			Request,
			Response
		}

		public abstract void Run(LWT item, LsM settings, int status, string body);
	}

	/// <summary>A request with the steps that read its answer, in the order they were registered.</summary>
	internal abstract class LZO : IPipelineOperation {
		protected readonly List<AnswerReaderBase> steps = new List<AnswerReaderBase>();

		public void b(Type step, AnswerReaderBase.nd stage) {
			steps.Add((AnswerReaderBase)Activator.CreateInstance(step));
		}

		public abstract void Da(LWT item);

		public string De() {
			return "";
		}
	}

	/// <summary>An input value as the pipeline reads it: its value (Q) and its column (d).</summary>
	internal sealed class iK {
		public object Q;
		public ColumnInfo d;
	}

	/// <summary>A column value or a filter: its name (E), value (y), column (d) and comparison.</summary>
	internal sealed class Lbs {
		private string name;
		private string value;
		private ColumnInfo column;
		public readonly ComparisonType Comparison;

		public Lbs() {
		}

		public Lbs(string name, string value, ComparisonType comparison, ColumnInfo column) {
			this.name = name;
			this.value = value;
			Comparison = comparison;
			this.column = column;
		}

		public void v(string name) {
			this.name = name;
		}

		public void g(ColumnInfo column) {
			this.column = column;
		}

		public void I(string value) {
			this.value = value;
		}

		public string E() {
			return name;
		}

		/// <summary>The name the service knows (the column's internal name, else its name).</summary>
		public string u() {
			string internalName = column == null ? null : column.GetExtraInfo("other:internalname");
			return string.IsNullOrEmpty(internalName) ? name : internalName;
		}

		public string y() {
			return value;
		}

		public ColumnInfo d() {
			return column;
		}
	}

	/// <summary>A part of a statement the handler could not take, with where it stands.</summary>
	internal sealed class LbZ {
		public readonly SqlConditionNode Expression;
		public readonly OperationRank Rank;

		public LbZ(SqlConditionNode expression, OperationRank rank) {
			Expression = expression;
			Rank = rank;
		}
	}

	/// <summary>A URL parameter: name (g), value, column name.</summary>
	internal sealed class uj {
		public readonly string g;
		public readonly string Value;
		public readonly string Column;

		public uj(string name, string value, string column, string prefix) {
			g = name;
			Value = value;
			Column = column;
		}
	}

	/// <summary>The columns of a table (R reads one by name).</summary>
	internal sealed class pD : DataTableInfo {
		public pD() : base(new ColumnInfo[0]) {
		}

		public pD(ColumnInfo[] columns) : base(columns) {
		}

		public ColumnInfo R(string name) {
			return GetColumn(name);
		}
	}

	/// <summary>A value kept for an upsert's output.</summary>
	internal sealed class Lsv {
		public readonly string Value;

		public Lsv(string value) {
			Value = value;
		}
	}

	/// <summary>The JSON kinds of a value the JSON builder (JsonPathBuilder) writes: aft raw, afu text, afs an array.</summary>
	internal sealed class Li {
	}

	internal static class Lp<T> {
		public static readonly int aft = 1;
		public static readonly int afu = 0;
		public static readonly int afs = 2;
	}

	/// <summary>A JSON document built from "/"-separated paths (a leading "json" names the root).</summary>
	internal sealed class JsonPathBuilder {
		private readonly Newtonsoft.Json.Linq.JObject root = new Newtonsoft.Json.Linq.JObject();

		public void t(string path, string value, int type) {
			List<string> names = new List<string>(path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
			if(names.Count > 0 && names[0] == "json") {
				names.RemoveAt(0);
			}
			Newtonsoft.Json.Linq.JObject node = root;
			for(int i = 0; i < names.Count - 1; i++) {
				if(!(node[names[i]] is Newtonsoft.Json.Linq.JObject)) {
					node[names[i]] = new Newtonsoft.Json.Linq.JObject();
				}
				node = (Newtonsoft.Json.Linq.JObject)node[names[i]];
			}
			node[names[names.Count - 1]] = value == null ? Newtonsoft.Json.Linq.JValue.CreateNull()
				: type == Lp<Li>.afu ? new Newtonsoft.Json.Linq.JValue(value) : Newtonsoft.Json.Linq.JToken.Parse(value);
		}

		public override string ToString() {
			return root.ToString(Newtonsoft.Json.Formatting.None);
		}
	}

	/// <summary>An XML row: each value an element of its name.</summary>
	internal sealed class KO {
		private readonly System.Xml.Linq.XElement root = new System.Xml.Linq.XElement("row");

		public void s(string name, string value) {
			root.Add(new System.Xml.Linq.XElement(name, value));
		}

		public override string ToString() {
			return root.ToString(System.Xml.Linq.SaveOptions.DisableFormatting);
		}
	}

	/// <summary>A date value read from text (l) and written in a format (aL; a trailing Z is UTC).</summary>
	internal sealed class hQ {
		private readonly DateTime value;

		private hQ(DateTime value) {
			this.value = value;
		}

		public static hQ l(string text, bool dateOnly, bool utc) {
			DateTime parsed = DateTime.Parse(text, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal);
			return new hQ(parsed);
		}

		public string aL(string format) {
			return value.ToString(format.Replace("'T'", "'T'").Replace("Z", "'Z'"), System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
