using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace uj220e {
	/// <summary>An operation or request the pipeline runs on an item (Da); De is its name.</summary>
	internal interface IPipelineOperation {
		void Da(PipelineItem item);

		string De();
	}

	/// <summary>Takes each row a request answers (DL).</summary>
	internal interface IRowReceiver {
		void DL(NamedValues result);
	}

	/// <summary>Writes a row the row builder (JsonRowBuilder) filled into the item's output (r).</summary>
	internal interface IRowWriter {
		void r(PipelineItem item);
	}

	/// <summary>The delete handlers' kind (DeleteHandlerBase).</summary>
	internal interface IDeleteHandler {
	}

	/// <summary>The base of the OAuth settings (OAuthConnectionBase).</summary>
	internal abstract class OAuthSettingsBase {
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
	internal class PipelineItem {
		private readonly NamedValues input;
		private readonly KeyValueMap<string, object> objects;
		private NamedValues output = new NamedValues();
		public readonly RMp<NamedValues> Rows = new RMp<NamedValues>();
		public int AffectedRows = -1;

		public PipelineItem(NamedValues input) : this(input, new KeyValueMap<string, object>(StringComparer.OrdinalIgnoreCase)) {
		}

		private PipelineItem(NamedValues input, KeyValueMap<string, object> objects) {
			this.input = input;
			this.objects = objects;
		}

		public object jG(string name) {
			return objects.Get(name);
		}

		public NamedValues jG() {
			return output;
		}

		public NamedValues jj() {
			return input;
		}

		public NamedValues jL() {
			return new NamedValues();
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
			output = new NamedValues();
		}

		/// <summary>Runs the request; its rows become this item's rows.</summary>
		public void VQ(IPipelineOperation request, NamedValues settings) {
			foreach(NamedValues row in Vn(request, settings)) {
				Rows.Add(row);
			}
		}

		/// <summary>Runs the request; each row it answers goes to the handler.</summary>
		public void YC(IPipelineOperation request, NamedValues settings, IRowReceiver handler) {
			foreach(NamedValues row in Vn(request, settings)) {
				handler.DL(row);
			}
		}

		public NamedValues[] Vn(IPipelineOperation request, NamedValues settings) {
			PipelineItem child = new PipelineItem(settings, objects);
			request.Da(child);
			return child.Rows.ToArray(typeof(NamedValues));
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
		internal enum AnswerPhase {
			Request,
			Response
		}

		public abstract void Run(PipelineItem item, NamedValues settings, int status, string body);
	}

	/// <summary>A request with the steps that read its answer, in the order they were registered.</summary>
	internal abstract class SteppedRequestBase : IPipelineOperation {
		protected readonly List<AnswerReaderBase> steps = new List<AnswerReaderBase>();

		public void b(Type step, AnswerReaderBase.AnswerPhase stage) {
			steps.Add((AnswerReaderBase)Activator.CreateInstance(step));
		}

		public abstract void Da(PipelineItem item);

		public string De() {
			return "";
		}
	}

	/// <summary>An input value as the pipeline reads it: its value (Q) and its column (d).</summary>
	internal sealed class InputValue {
		public object Q;
		public ColumnInfo d;
	}

	/// <summary>A column value or a filter: its name (E), value (y), column (d) and comparison.</summary>
	internal sealed class ColumnValue {
		private string name;
		private string value;
		private ColumnInfo column;
		public readonly ComparisonType Comparison;

		public ColumnValue() {
		}

		public ColumnValue(string name, string value, ComparisonType comparison, ColumnInfo column) {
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
	internal sealed class UnhandledPart {
		public readonly SqlConditionNode Expression;
		public readonly OperationRank Rank;

		public UnhandledPart(SqlConditionNode expression, OperationRank rank) {
			Expression = expression;
			Rank = rank;
		}
	}

	/// <summary>A URL parameter: name (g), value, column name.</summary>
	internal sealed class UrlParameter {
		public readonly string g;
		public readonly string Value;
		public readonly string Column;

		public UrlParameter(string name, string value, string column, string prefix) {
			g = name;
			Value = value;
			Column = column;
		}
	}

	/// <summary>The columns of a table (R reads one by name).</summary>
	internal sealed class TableColumns : DataTableInfo {
		public TableColumns() : base(new ColumnInfo[0]) {
		}

		public TableColumns(ColumnInfo[] columns) : base(columns) {
		}

		public ColumnInfo R(string name) {
			return GetColumn(name);
		}
	}

	/// <summary>A value kept for an upsert's output.</summary>
	internal sealed class UpsertOutputValue {
		public readonly string Value;

		public UpsertOutputValue(string value) {
			Value = value;
		}
	}

	/// <summary>The JSON kinds of a value the JSON builder (JsonPathBuilder) writes: aft raw, afu text, afs an array.</summary>
	internal sealed class JsonValueKinds {
	}

	internal static class JsonValueKindCodes<T> {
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
				: type == JsonValueKindCodes<JsonValueKinds>.afu ? new Newtonsoft.Json.Linq.JValue(value) : Newtonsoft.Json.Linq.JToken.Parse(value);
		}

		public override string ToString() {
			return root.ToString(Newtonsoft.Json.Formatting.None);
		}
	}

	/// <summary>An XML row: each value an element of its name.</summary>
	internal sealed class XmlRow {
		private readonly System.Xml.Linq.XElement root = new System.Xml.Linq.XElement("row");

		public void s(string name, string value) {
			root.Add(new System.Xml.Linq.XElement(name, value));
		}

		public override string ToString() {
			return root.ToString(System.Xml.Linq.SaveOptions.DisableFormatting);
		}
	}

	/// <summary>A date value read from text (l) and written in a format (aL; a trailing Z is UTC).</summary>
	internal sealed class DateValue {
		private readonly DateTime value;

		private DateValue(DateTime value) {
			this.value = value;
		}

		public static DateValue l(string text, bool dateOnly, bool utc) {
			DateTime parsed = DateTime.Parse(text, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal);
			return new DateValue(parsed);
		}

		public string aL(string format) {
			return value.ToString(format.Replace("'T'", "'T'").Replace("Z", "'Z'"), System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
