// The part's interfaces, bases, enums and exceptions that its files name and no part holds, and the pass-through
// layers of its data-access chain.
using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace bs220P {
	// Text and value helpers.
	internal partial class WK {
		public static bool hq(string value) { return string.IsNullOrEmpty(value); }
		public static bool hf(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }
		public static bool hB(string value, bool defaultValue) { bool result; return bool.TryParse(value, out result) ? result : defaultValue; }
		public static int hP(string value, int defaultValue) { int result; return int.TryParse(value, out result) ? result : defaultValue; }
		public static string[] jP(string value, string separator) { return string.IsNullOrEmpty(value) ? new string[0] : value.Split(new string[] { separator }, StringSplitOptions.None); }
		public static string ha(string value, string defaultValue) { return string.IsNullOrEmpty(value) ? defaultValue : value; }
		public static bool z(string value, string part, bool ignoreCase) { return value != null && value.IndexOf(part, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) >= 0; }
		public static bool q(string value, string prefix, bool ignoreCase) { return value != null && value.StartsWith(prefix, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal); }
		public static bool a(string value, string suffix, bool ignoreCase) { return value != null && value.EndsWith(suffix, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal); }
		public static string yg(string value, string oldText, string newText) { return value == null ? null : value.Replace(oldText, newText); }
		public static string sO(Exception ex) { return ex == null ? null : ex.Message; }
		public static string hK(bool value) { return value ? "true" : "false"; }
	}
	/// <summary>An operation (run through GF(OperationContext)); GQ is its next state.</summary>
	internal interface eD {
		string GQ();
	}
	/// <summary>A handler of the rows an operation hands on.</summary>
	internal interface hD {
		void Gh(Record row);
	}
	/// <summary>A stream of the script runtime (WriteOnlyStream, ReadableStream, MemoryOutputSink).</summary>
	internal interface Ia {
	}
	/// <summary>A handler of an exchange's end (ApiCallOperation).</summary>
	internal interface VO {
	}
	/// <summary>The base of the row transforms (RowTransformBase).</summary>
	internal class KYz {
	}
	/// <summary>The base of the script runtime's streams.</summary>
	internal class KRa {
	}
	/// <summary>The base of the schema lists (SchemaDefinitionAdapter).</summary>
	internal class zO {
	}
	/// <summary>The base of the script keywords (CtP).</summary>
	internal class CtB {
	}
	/// <summary>The connection-string editor of a property (the About property's): O gives the value back as it is.</summary>
	public class LLn : System.Drawing.Design.UITypeEditor {
		protected object O(int selector, System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value) { return value; }
	}
	internal partial class SmartsheetOperationBase {
		// The kind of object a table reads: B none (a table of paths), P sheet rows, Q report rows; the kinds ListColumnsOperation lists.
		internal enum YN { B, P, Q, Sheet, Report, Template }
	}
	internal partial class RawResponseReader {
		// How RawResponseReader writes an answer: as it is, or as base64.
		internal enum YI { Plain, Base64 }
	}
	/// <summary>An error in a script's keyword (its name, the message, the element).</summary>
	internal partial class Cts : Exception {
		public Cts(string keyword, string message, ScriptElement element) : base(message) { }
	}
	/// <summary>A row the statement names is not there.</summary>
	internal partial class RYL : Exception {
		public RYL(string message) : base(message) { }
	}
}
// The namespaces the part's files name in their usings (EvdeFen.Data; KPW: bs220P.a.b) hold none of its types.
namespace EvdeFen.Data { }
namespace bs220P.a.b { }
namespace System.Data.CData.Smartsheet {
	/// <summary>The schemas a connection defines (SchemaDefinitionAdapter reads them).</summary>
	public interface ISchemaDefinition {
		object ListSchemas();
		string GetSchema(string name);
	}
}
// The layers of the data-access chain over OperationDataAccess (ProviderRegistry.x): they pass every call on.
namespace CData {
	internal partial class RWQ : ProxyIDataAccess {
		public RWQ(IDataConnection connection, IDataAccess next) : base(connection, next) { }
	}
	internal partial class CRj : ProxyIDataAccess {
		public CRj(IDataConnection connection, IDataAccess next) : base(connection, next) { }
	}
	internal partial class aK : ProxyIDataAccess {
		public aK(IDataConnection connection, IDataAccess next) : base(connection, next) { }
	}
	internal partial class hM : ProxyIDataAccess {
		public hM(IDataConnection connection, IDataAccess next) : base(connection, next) { }
	}
}
