/*
 * Holds the description of one service operation, built from script blocks, and uses it both to
 * check the inputs of a call and to publish that description in many formats. B feeds script text
 * to a TXY parser, which calls back into Nq once per info, input, attr, ns or output block. Nq
 * fills the shared lists ecs (inputs), T (data attributes) and L (outputs), the parallel ect/ecu
 * prefix and namespace lists, and scalar fields such as U and x. For a call, y and n check request
 * values against those lists through ValidateInputs, copy accepted values into a fresh result item
 * and throw on missing, repeated, disallowed or rejected values. F(TNv) answers description
 * requests in one of several formats chosen by the request's D value, and s, cF, cR and C give the
 * same data as XML, JSON, script-like markup and index-aligned lists, so B has to run before any
 * of these see declared members.
 */
using System;

namespace ft220W
{
	internal sealed class TNh : ft220W.TYh
    {    
        /// <summary>
        /// Static keyword set shared by every instance; the constructor derives keywordPrefix from
        /// it through A.k, and every error thrown below carries that prefix.
        /// </summary>
        internal static TNm A = new TNm("info_check", "mirorel:info_check", "api:info_check", "arc:info_check", new string[0]);

		/// <summary>
		/// Computed once in the constructor; passed to every thrown error and used by cR as the
		/// root of its element name.
		/// </summary>
		private string keywordPrefix;

		/// <summary>
		/// Modes compared against ecy in F(TNv): ecy equal to eco (0) emits the summary row and
		/// every row kind; e (1) adds input rows, p (2) output rows and ecp (3) namespace rows,
		/// while data rows do not depend on the mode. These are public, static and mutable, so
		/// changing one shifts the meaning of ecy for every instance.
		/// </summary>
		public static int eco = 0;

		public static int e = 1;

		public static int v = 1;

		public static int ecp = 3;

		public static int p = 2;

		/// <summary>
		/// Sentences joined, each followed by a space, into the info-row description whenever edf
		/// is set, in place of the text built from U and x.
		/// </summary>
		private static string[] missingInfoNotice = { "This service does not define any meta-information (see the keyword mirorel:info in MIRORELScript guide).", "Please encourage the administrator of this service to describe the API of this service.", "Simple meta-information not only clarifies the usage but also facilitates calling the service using software tools." };

		/// <summary>
		/// Title from the info block's title key; GetOperationName can return it in place of S, and
		/// it becomes rss:title whenever it is non-empty.
		/// </summary>
		public string U = "";

		/// <summary>
		/// Picks which row kinds F(TNv) emits by comparison with eco, e, ecp and p; nothing in this
		/// class assigns it, so it starts at 0, which equals eco.
		/// </summary>
		internal int ecy;

		/// <summary>
		/// Declared inputs, one Tlk per input block in script order; read by ValidateInputs and by
		/// every output format.
		/// </summary>
		internal dQo ecs;

		/// <summary>
		/// Declared outputs, one Tlk per output block; its count also sets the width of the
		/// workbook result range.
		/// </summary>
		internal dQo L;

		/// <summary>
		/// Data attributes, one Tlk per attr block; when it holds any, usage text, info XML, C and
		/// F(TNv) switch from the input/output view to the attribute view.
		/// </summary>
		public dQo T;

		/// <summary>
		/// Namespace prefixes, paired by index with the namespace names in ecu; Nq adds to both in
		/// the same step, so their counts stay equal.
		/// </summary>
		internal dQo ect;

		internal dQo ecu;

		/// <summary>
		/// Operation description from the info block's desc key; written as rss:description and
		/// into every format.
		/// </summary>
		public string x = "";

		/// <summary>
		/// Link from the info block's exact link key; used as rss:link when the item has none yet.
		/// </summary>
		internal string r = "";

		/// <summary>
		/// Operation type given to the constructor; GetOperationName falls back to it.
		/// </summary>
		internal string S = "";

		/// <summary>
		/// Name filter passed with each member name to Tls.lI in F(TNv); it starts as '*'.
		/// </summary>
		internal string ecr = "*";

		internal string W = "";

		internal string b = "";

		/// <summary>
		/// URL from the info block's url key, echoed as info:url and by cR.
		/// </summary>
		internal string l;

		/// <summary>
		/// Style from the info block, written back only by cR.
		/// </summary>
		internal string ecv = "";

		/// <summary>
		/// treatas value; written as info:treatas and, by n, as rss:treatas when the item lacks
		/// one.
		/// </summary>
		internal string ecw;

		/// <summary>
		/// Three-state validate setting: -1 until an info validate key is seen, then 1 for 'true'
		/// and 0 otherwise; IsValidationEnabled defers to eda only while it is -1.
		/// </summary>
		internal int ecz = -1;

		/// <summary>
		/// strict flag from the info block; only a case-insensitive 'true' sets it, and only cR
		/// reads it.
		/// </summary>
		internal bool Y;

		/// <summary>
		/// Methods text set through t(string); cF splits it on ',' and the other formats copy it
		/// unchanged.
		/// </summary>
		internal string ecx = "";

		internal string c = "";

		/// <summary>
		/// Fallback used by IsValidationEnabled when a validate setting is -1; nothing in this
		/// class assigns it.
		/// </summary>
		internal bool eda;

		/// <summary>
		/// connection, restrictuser and restrictrole values from the info block, echoed into info
		/// rows and by cR.
		/// </summary>
		public string edc = "";

		public string edd = "";

		/// <summary>
		/// Created by B; Nq reads its V for the element being parsed, so Nq relies on B having
		/// created it first.
		/// </summary>
		private TXY scriptParser;

		/// <summary>
		/// Created on first use by t(string, TXs); holds the first TXs registered for each method
		/// name.
		/// </summary>
		private dQB<string, TXs> methodScripts;

		/// <summary>
		/// Stays null until an info block supplies compileoptions; each such key replaces the whole
		/// map.
		/// </summary>
		private dQB<string, string> compileOptions;

		public string Q = "";

		/// <summary>
		/// When set, F(TNv) shows the fixed notice sentences instead of the description.
		/// </summary>
		public bool edf;

		/// <summary>
		/// Info-block items prefixed other that matched no named key; emitted as other:&lt;name&gt;
		/// in the summary row and by cR.
		/// </summary>
		public dQh ede = new dQh();

		/// <summary>
		/// Allocates all five member lists, so readers find empty lists rather than null ones even
		/// before B runs; S keeps g as the operation type.
		/// </summary>
		public TNh(string f, string g)
		{
			keywordPrefix = A.k(f);
			ecs = new dQo();
			L = new dQo();
			T = new dQo();
			ect = new dQo();
			ecu = new dQo();
			S = g;
		}

		/// <summary>
		/// A setting of -1 defers to eda; only 1 turns validation on, so 0 or any other value turns
		/// it off. Callers OR the operation's ecz with a member's M, so either one being on is
		/// enough: ecz 0 with M -1 and eda true still validates.
		/// </summary>
		private bool IsValidationEnabled(int setting)
		{
			if (setting == -1) { return eda; }
			return setting == 1;
		}

		public string F()
		{
			return S;
		}

		/// <summary>
		/// Returns U only when Tls.Q(U) is false and S equals the fixed operation type literal;
		/// otherwise S. The result names the operation in error messages, the workbook sheet and
		/// the _opname field.
		/// </summary>
		private string GetOperationName()
		{
			if (!Tls.Q(U) && S.Equals("MIRORELOperation")) { return U; }
			return S;
		}

		/// <summary>
		/// One spreadsheet XML row holding two string cells, name then value, each passed through
		/// Tls.C before insertion.
		/// </summary>
		private dEB BuildExcelRow(string name, string value) {
			dEB row = new dEB();
			row.lT("\n   <Row ss:AutoFitHeight='0'>");
			row.lT("\n    <Cell><Data ss:Type='String'>" + Tls.C(name) + "</Data></Cell>");
			row.lT("\n    <Cell><Data ss:Type='String'>" + Tls.C(value) + "</Data></Cell>");
			row.lT("\n   </Row>");
			return row;
		}

		/// <summary>
		/// Builds plain-text usage: header lines for name, description and methods, then either
		/// input and output sections (T empty) or a single data attributes section; a section
		/// heading appears only when that section has an entry.
		/// </summary>
		private string BuildUsageText() {
			string text = "";
			bool hasOptional = false;
			bool hasRequired = false;
			string requiredText = "";
			string optionalText = "";
			text += "\n\n Usage Info \n";
			text += "-------------\n\n";
			text = text + " " + PadLabel("Name") + GetOperationName() + "\n";
			text = text + " " + PadLabel("Description") + x + "\n";
			text = text + " " + PadLabel("Methods") + ecx + "\n";
			// With no data attributes, inputs are split by E into two buffers, so required ones
			// print before optional ones whatever their script order.
			if (T.B() == 0) {
				for (int i = 0; i < ecs.B(); i++) {
					Tlk input = (Tlk)ecs.A(i);
					if (!input.E) {
						optionalText += FormatAttribute(input);
						hasOptional = true;
					} else {
						hasRequired = true;
						requiredText += FormatAttribute(input);
					}
				}

				if (hasRequired) {
					text += "\n Required Input Attributes ";
					text += "\n---------------------------\n\n";
					text += requiredText;
				}

				if (hasOptional) {
					text += "\n Optional Input Attributes ";
					text += "\n---------------------------\n\n";
					text += optionalText;
				}

				// The output heading is written inside the loop at j == 0, so an empty L prints no
				// heading; the data attributes loop below uses the same pattern.
				for (int j = 0; j < L.B(); j++) {
					if (j == 0) {
						text += "\n Output Attributes ";
						text += "\n-------------------\n\n";
					}
					Tlk output = (Tlk)L.A(j);
					text += FormatAttribute(output);
				}
			} else {
				for (int k = 0; k < T.B(); k++) {
					if (k == 0) {
						text += "\n Data Attributes ";
						text += "\n-------------------\n\n";
					}
					Tlk attr = (Tlk)T.A(k);
					text += FormatAttribute(attr);
				}
			}

			return text;
		}

		/// <summary>
		/// Produces a spreadsheet XML workbook whose sheet lists the call parameters next to a web
		/// query table that posts them back to the service URL plus format. Each query parameter
		/// takes its value from a sheet cell, and the results land in a named one-row range below
		/// the parameters.
		/// </summary>
		private string BuildExcelWorkbook(TNC request, string format) {
			dQo names = new dQo();
			dQo values = new dQo();
			// The result range is as wide as the number of outputs, or 10 columns when there are
			// none.
			int columnCount = L.B();
			if (columnCount == 0) { columnCount = 10; }
			string url = Tls.m() + "?" + format;
			string postString = "";
			bool first = true;
			// Request keys starting with '@' are skipped; a key with several values adds one
			// name/value pair per value, so names may hold the same key more than once.
			dQo keys = request.lr("*");
			for (int i = 0; i < keys.B(); i++) {
				string key = (string)keys.A(i);
				if (!(key.StartsWith("@"))) {
					dQo keyValues = request.Yb(key, true);
					for (int j = 0; j < keyValues.B(); j++) {
						names.Add(key);
						values.Add((string)keyValues.A(j));
						if (!first) { postString += "&amp;"; }
						// The suffix after each key is names.B() read after the Add, the same
						// point at which the Parameter loop below names the entry with n + 1.
						postString = postString + Tls.C(key) + "=[&quot;" + Tls.C(key) + names.B() + "&quot;,&quot;" + Tls.C(key) + "&quot;]";
						first = false;
					}
				}
			}

			// Declared inputs that the request did not supply are appended when Tls.TA resolves
			// them to a Tlg with neither w nor g set and they are required or have a default; a
			// null default becomes an empty cell.
			for (int k = 0; k < ecs.B(); k++) {
				Tlk input = (Tlk)ecs.A(k);
				Tlg attrInfo = Tls.TA(input.u);
				if (attrInfo != null && !attrInfo.w && !attrInfo.g && (input.E || input.R != null) && !names.Contains(input.u)) {
					names.Add(input.u);
					values.Add(((null == input.R) ? "" : input.R));
					if (!first) { postString += "&amp;"; }
					postString = postString + Tls.C(input.u) + "=[&quot;" + Tls.C(input.u) + names.B() + "&quot;,&quot;" + Tls.C(input.u) + "&quot;]";
					first = false;
				}
			}

			// The same resultRow is used for both ends of the named range, so the range is a
			// single row of columnCount columns.
			int resultRow = names.B() + 4;
			dEB workbook = new dEB();
			workbook.lT("\n<?xml version='1.0'?>");
			workbook.lT("\n<?mso-application progid='Excel.Sheet'?>");
			workbook.lT("\n<Workbook xmlns='urn:schemas-microsoft-com:office:spreadsheet'");
			workbook.lT("\n xmlns:o='urn:schemas-microsoft-com:office:office'");
			workbook.lT("\n xmlns:x='urn:schemas-microsoft-com:office:excel'");
			workbook.lT("\n xmlns:ss='urn:schemas-microsoft-com:office:spreadsheet'");
			workbook.lT("");
			workbook.lT("\n <DocumentProperties xmlns='urn:schemas-microsoft-com:office:office'>");
			workbook.lT("\n  <Author>MelmeTro Excel Generator</Author>");
			workbook.lT("\n  <LastAuthor>MelmeTro Excel Generator</LastAuthor>");
			workbook.lT("\n  <Created>" + Tls.y()  + "</Created>");
			workbook.lT("\n  <Company>MelmeTro</Company>");
			workbook.lT("\n  <Version>12.00</Version>");
			workbook.lT("\n </DocumentProperties>");
			workbook.lT("\n <Styles>");
			workbook.lT("\n  <Style ss:ID='s82'>");
			workbook.lT("\n   <Borders>");
			workbook.lT("\n    <Border ss:Position='Bottom' ss:LineStyle='Continuous' ss:Weight='1' />");
			workbook.lT("\n   </Borders>");
			workbook.lT("\n   <Font ss:FontName='Calibri' x:Family='Swiss' ss:Size='11' ss:Color='#000000' ss:Bold='1'/>");
			workbook.lT("\n  </Style>");
			workbook.lT("\n  <Style ss:ID='s83'>");
			workbook.lT("\n   <Borders>");
			workbook.lT("\n    <Border ss:Position='Bottom' ss:LineStyle='Continuous' ss:Weight='1' />");
			workbook.lT("\n   </Borders>");
			workbook.lT("\n   <Font ss:FontName='Calibri' x:Family='Swiss' ss:Size='11' ss:Color='#000000' ss:Italic='1'/>");
			workbook.lT("\n  </Style>");
			workbook.lT("\n </Styles>");
			workbook.lT("\n");
			workbook.lT("\n <Worksheet ss:Name='" + GetOperationName() + "'>");
			workbook.lT("\n  <Names>");
			workbook.lT("\n   <NamedRange ss:Name='MelmeTro_Result_Range' ss:RefersTo='=" + GetOperationName() + "!R" + resultRow + "C1:R" + resultRow + "C" + columnCount + "'/>");
			workbook.lT("\n  </Names>");
			workbook.lT("\n  <Table ss:ExpandedColumnCount='40' ss:ExpandedRowCount='80' x:FullColumns='1' x:FullRows='1' ss:DefaultRowHeight='15'>");
			for (int rowIndex = 0; rowIndex < names.B(); rowIndex++) {
				// The heading row, with its 25 styled empty cells, is written only before the
				// first parameter, so a workbook without parameters has an empty table.
				if (rowIndex == 0) {
					workbook.lT("\n   <Row ss:AutoFitHeight='0'>");
					workbook.lT("\n    <Cell ss:StyleID='s82'><Data ss:Type='String'>Input Parameters</Data></Cell>");
					workbook.lT("\n    <Cell ss:StyleID='s83'><Data ss:Type='String'>(Please enable data connections to retrieve data from the service.)</Data></Cell>");
					for (int cell = 0; cell < 25; cell++) {
						workbook.lT("\n    <Cell ss:StyleID='s83'/>");
					}
					workbook.lT("\n   </Row>");
				}
				workbook.lT(BuildExcelRow((string)names.A(rowIndex), (string)values.A(rowIndex)));
			}

			workbook.lT("\n  </Table>");
			workbook.lT("\n  <QueryTable xmlns='urn:schemas-microsoft-com:office:excel'>");
			workbook.lT("\n   <RefreshOnFileOpen/>");
			workbook.lT("\n   <Name>MelmeTro_Result_Range</Name>");
			workbook.lT("\n   <AutoFormatFont/>");
			workbook.lT("\n   <AutoFormatPattern/>");
			workbook.lT("\n   <QuerySource>");
			workbook.lT("\n    <QueryType>Web</QueryType>");
			workbook.lT("\n    <EnableRedirections/>");
			workbook.lT("\n    <RefreshedInXl9/>");
			workbook.lT("\n    <URLString x:HRef='" + url + "'/>");
			workbook.lT("\n    <WebPostString>" + postString + "</WebPostString>");
			workbook.lT("\n    <HTMLTables>");
			workbook.lT("\n     <Number>1</Number>");
			workbook.lT("\n    </HTMLTables>");
			workbook.lT("\n    <VersionLastEdit>3</VersionLastEdit>");
			workbook.lT("\n    <VersionLastRefresh>3</VersionLastRefresh>");
			// This loop has the same bound as the row loop, so parameter n pairs with the row
			// written for names entry n.
			for (int n = 0; n < names.B(); n++) {
				string name = (string)names.A(n);
				workbook.lT("\n    <Parameter>");
				workbook.lT("\n     <Name>" + Tls.C(name) + (n + 1) + "</Name>");
				workbook.lT("\n     <SQLType>Character</SQLType>");
				workbook.lT("\n     <ParameterType>Formula</ParameterType>");
				// Row n + 2 because the heading takes row 1 and rows count from 1: entry 0 reads
				// R2C2, the value cell of the first parameter row.
				workbook.lT("\n     <Formula>" + GetOperationName() + "!R" + (n + 2) + "C2</Formula>");
				workbook.lT("\n     <NonDefaultName/>");
				workbook.lT("\n     <RefreshOnChange/>");
				workbook.lT("\n    </Parameter>");
			}

			workbook.lT("\n   </QuerySource>");
			workbook.lT("\n  </QueryTable>");
			workbook.lT("\n </Worksheet>");
			workbook.lT("\n</Workbook>");
			return workbook.ToString();
		}

		/// <summary>
		/// Parses script texts: returns at once when Tls.Q holds for the first entry; otherwise
		/// clears ecs, L and T, builds a TXY on this object and feeds it each entry for which Tls.Q
		/// is false, and Nq refills the lists as blocks arrive.
		/// </summary>
		public void B(params string[] f) {
			if (f != null && f.Length != 0 && Tls.Q(f[0])) { return; }
			// ect, ecu and the scalar info fields are not cleared, so values from an earlier call
			// stay unless the new scripts set them again.
			ecs = new dQo();
			L = new dQo();
			T = new dQo();
			// Any exception while parsing is swallowed and leaves the members added before it; a
			// null f passes the guard, throws on f.Length inside the try and leaves the three
			// lists empty.
			try {
				scriptParser = new TXY(this, this);
				scriptParser.k(true);
				for (int i = 0; i < f.Length; i++) {
					if (!Tls.Q(f[i])) {
						scriptParser.R(f[i]);
					}
				}
			} catch (Exception) {
			}
		}

		/// <summary>
		/// Serves description requests by f.edl.D: infocon gives usage text, wsdl goes through Tmw,
		/// googlegadgetinfo gives gadget XML, iqy a workbook, infoxml the output of s and info-j
		/// the output of cF. Each of these stores Tso.E of the text in f.edl.dxj and returns; any
		/// other value, null included, falls through to row output.
		/// </summary>
		public void F(TNv f) {
			if (f.edl.D != null && f.edl.D.Equals("infocon")) {
				string usage = BuildUsageText();
				f.edl.dxj = Tso.E(usage);
				return;
			}
			if (f.edl.D != null && f.edl.D.Equals("wsdl")) {
				string wsdl = new Tmw().A(this, f.C());
				f.edl.dxj = Tso.E(wsdl);
				return;
			}
			if (f.edl.D != null && f.edl.D.Equals("googlegadgetinfo")) {
				string gadget = BuildGadgetSpec();
				// The header is set only when f.A("") returns an object.
				if (f.A("") != null) {
					f.A("").YY("Content-Type", "application/xml");
				}
				f.edl.dxj = Tso.E(gadget);
				return;
			}
			if (f.edl.D != null && f.edl.D.Equals("iqy")) {
				string format = "@html";
				// The workbook queries @html-x instead of @html when Tls.m reports ex_non_rss for
				// the request.
				if (Tls.m("ex_non_rss", f.edl)) {
					format = "@html-x";
				}
				string workbook = BuildExcelWorkbook(f.C(), format);
				if (f.A("") != null) {
					f.A("").YY("Content-Type", "application/vnd.ms-excel");
					f.A("").YY("Content-Disposition", "attachment; filename=" + GetOperationName() + ".xml");
				}
				f.edl.dxj = Tso.E(workbook);
				return;
			}
			if (f.edl.D != null && f.edl.D.Equals("infoxml")) {
				string infoXml = s();
				f.edl.dxj = Tso.E(infoXml);
				return;
			}
			if (f.edl.D != null && f.edl.D.Equals("info-j")) {
				f.A("").YY("Content-Type", "application/json;charset=utf-8");
				string infoJson = cF();
				f.edl.dxj = Tso.E(infoJson);
				return;
			}
			// Row output: the title falls back to the operation name and the description to a
			// generated sentence when U or x is null or empty.
			string title = "";
			string description = "";
			if (U == null || U.Equals("")) {
				title = GetOperationName();
			} else {
				title = U;
			}
			if (x == null || x.Equals("")) {
				description = "Usage information for the operation " + GetOperationName() + ".";
			} else {
				description = x;
			}
			if (edf) {
				description = "";
				for (int i = 0; i < missingInfoNotice.Length; i++) {
					description = description + missingInfoNotice[i] + " ";
				}
			}
			// The item from f.G() receives the operation-level fields in every mode.
			TNC item = f.G();
			item.YY("rss:title", title);
			item.YY("rss:description", description);
			item.YY("info:methods", ecx);
			item.YY("info:keywords", W);
			item.YY("info:url", l);
			item.YY("info:treatas", ecw);
			item.YY("info:properties", c);
			item.YY("info:connection", edc);
			item.YY("info:restrictuser", edd);
			item.YY("info:restrictrole", Q);
			// One TNC from f.v() is reused for every row: op("*") is called on it before each
			// later row is filled, and f.GR takes each finished row.
			TNC row = f.v();
			row.YT("info", "http://www.melmetro.com/ns?MirorelOps/v2/info");
			// The summary row appears only in mode eco and also carries each ede entry as
			// other:<name>.
			if (ecy == eco) {
				row.YY("info:type", "summary");
				row.YY("info:name", title);
				row.YY("info:title", title);
				row.YY("info:description", description);
				row.YY("info:methods", ecx);
				row.YY("info:keywords", W);
				row.YY("info:url", l);
				row.YY("info:treatas", ecw);
				row.YY("info:properties", c);
				row.YY("info:connection", edc);
				row.YY("info:restrictuser", edd);
				row.YY("info:restrictrole", Q);
				dQw otherKeys = ede.v();
				while (otherKeys.VI()) {
					string otherName = (string)otherKeys.eZ();
					string otherValue = (string)ede.Q(otherName);
					row.YY("other:" + otherName, otherValue);
				}
				f.GR(row);
			}

			// Data rows come out whenever T has entries, in every mode; their names go into
			// dataNames so that the input loop below skips inputs of the same name.
			dQo dataNames = new dQo();
			if (T.B() != 0) {
				for (int j = 0; j < T.B(); j++) {
					row.op("*");
					Tlk attr = (Tlk)T.A(j);
					// Members whose name Tls.lI rejects against ecr are skipped; input and output
					// rows use the same filter.
					if (!Tls.lI(attr.u, ecr)) continue;
					row.YY("info:type", "data");
					row.YY("info:name", attr.u);
					dataNames.Add(attr.u);
					row.YY("info:datatype", attr.dwx);
					row.YY("info:description", attr.Q);
					row.YY("info:required", attr.E ? "true" : "false");
					row.YY("info:iskey", attr.dwy.ToString());
					row.YY("info:isreadonly", attr.dwz.ToString());
					row.YY("info:normalized", attr.p.ToString());
					row.YY("info:isnullable", attr.dxa.ToString());
					row.YY("info:properties", attr.n);
					row.YY("info:columnsize", attr.W);
					row.YY("info:precision", attr.i);
					row.YY("info:other", attr.x);
					row.YY("info:alias", attr.k);
					row.YY("info:scale", attr.H);
					row.YY("info:references", attr.t);
					row.YY("info:relationships", attr.d);
					if (attr.A != null && attr.A.B() > 0) {
						row.Yc("info:value", attr.A);
					}
					// A null default is still written, as a null info:default, so every data row
					// carries that key.
					if (attr.R != null) {
						row.YY("info:default", attr.R);
					} else {
						row.YY("info:default", (string)null);
					}
					dQw attrOthers = attr.dxb.v();
					while (attrOthers.VI()) {
						string otherName = (string)attrOthers.eZ();
						string otherValue = (string)attr.dxb.Q(otherName);
						row.YY("other:" + otherName, otherValue);
					}
					f.GR(row);
				}
			}

			// Input rows appear in mode eco or e.
			if (ecy == eco || ecy == e) {
				for (int k = 0; k < ecs.B(); k++) {
					row.op("*");
					Tlk input = (Tlk)ecs.A(k);
					if (!Tls.lI(input.u, ecr)) continue;
					if (!(dataNames.Contains(input.u))) {
						row.YY("info:type", "input");
						row.YY("info:name", input.u);
						row.YY("info:datatype", input.dwx);
						row.YY("info:description", input.Q);
						row.YY("info:required", input.E ? "true" : "false");
						row.YY("info:isnullable", input.dxa ? "true" : "false");
						row.YY("info:group", input.b ?? "");
						row.YY("info:source", input.a);
						row.YY("info:style", input.o);
						row.YY("info:other", input.x);
						row.YY("info:alias", input.k);
						row.YY("info:streaminput", input.s ? "true" : "false");
						if (input.A != null && input.A.B() > 0) {
							row.Yc("info:value", input.A);
						}
						if (input.R != null) {
							row.YY("info:default", input.R);
						} else {
							row.YY("info:default", (string)null);
						}
						dQw inputOthers = input.dxb.v();
						while (inputOthers.VI()) {
							string otherName = (string)inputOthers.eZ();
							string otherValue = (string)input.dxb.Q(otherName);
							row.YY("other:" + otherName, otherValue);
						}
						f.GR(row);
					}
				}
			}

			// Namespace and output rows appear only when there are no data attributes.
			if (T.B() == 0) {
				if ((ecy == eco || ecy == ecp) && ect.B() > 0) {
					for (int n = 0; n < ect.B(); n++) {
						row.op("*");
						string prefix = (string)ect.A(n);
						string ns = (string)ecu.A(n);
						row.YY("info:prefix", prefix);
						row.YY("info:namespace", ns);
						row.YY("info:type", "namespace");
						f.GR(row);
					}
				}

				if (ecy == eco || ecy == p) {
					for (int m = 0; m < L.B(); m++) {
						int colon = 0;
						row.op("*");
						Tlk output = (Tlk)L.A(m);
						if (!Tls.lI(output.u, ecr)) continue;
						string prefix = "";
						string name = output.u;
						// Splits the output name at its first colon, so 'geo:lat' gives prefix geo
						// and name lat; without a colon the first declared ns prefix is used, and
						// with no ns declarations the name stays unprefixed.
						if ((colon = name.IndexOf(':')) != -1) {
							prefix = dEU.L(name, 0, colon);
							name = dEU.s(name, colon + 1);
						} else if (ect.B() > 0) {
							prefix = (string)ect.A(0);
						}
						row.YY("info:type", "output");
						row.YY("info:name", ((prefix.Length == 0) ? "" : prefix + ":") + name);
						row.YY("info:datatype", output.dwx);
						row.YY("info:description", output.Q);
						row.YY("info:columnsize", output.W);
						row.YY("info:precision", output.i);
						row.YY("info:other", output.x);
						row.YY("info:alias", output.k);
						// info:ns is the namespace paired with the prefix in ecu; when the prefix
						// is not in ect the loop ends with index equal to ect.B(), and a fixed
						// anonymous namespace is written instead.
						if (!Tls.Q(prefix)) {
							int index = 0;
							for (index = 0; index < ect.B(); index++) {
								if (prefix.Equals((string)ect.A(index))) {
									row.YY("info:ns", (string)ecu.A(index));
									break;
								}
							}

							if (index == ect.B()) {
								row.YY("info:ns", "http://www.melmetro.com/ns?MirorelOps/v2/anonymous/");
							}
						}
						dQw outputOthers = output.dxb.v();
						while (outputOthers.VI()) {
							string otherName = (string)outputOthers.eZ();
							string otherValue = (string)output.dxb.Q(otherName);
							row.YY("other:" + otherName, otherValue);
						}
						f.GR(row);
					}
				}
			}
		}

		private string BuildGadgetSpec() {
			string height = "600";
			string width = "800";
			string author = "MelmeTro Gadget Generator";
			string authorEmail = "info@gadgets.example";
			string scrolling = "true";
			string icon = "http://www.gadgets.example/favicon.ico";
			string titleUrl = "http://www.gadgets.example";
			string spec = "";
			string contentUrl = Tls.m();
			contentUrl += "?@igoogle";
			spec += "<?xml version=\"1.0\" encoding=\"UTF-8\" ?>";
			spec += "\n\t<Module>";
			spec = spec + "\n\t\t<ModulePrefs title=\"" + U + "\"";
			spec = spec + "\n\t\t\t title_url=\"" + titleUrl + "\"";
			spec = spec + "\n\t\t\t height=\"" + height + "\"";
			spec = spec + "\n\t\t\t width=\"" + width + "\"";
			spec = spec + "\n\t\t\t author=\"" + author + "\"";
			spec = spec + "\n\t\t\t author_email=\"" + authorEmail + "\"";
			spec = spec + "\n\t\t\t scrolling=\"" + scrolling + "\">";
			spec = spec + "\n\t\t\t<Icon>" + icon + "</Icon>";
			spec += "\n\t\t</ModulePrefs>";
			for (int i = 0; i < ecs.B(); i++) {
				Tlk input = (Tlk)ecs.A(i);
				string datatype = "string";
				string required = "false";
				string enumValues = "";
				if (input.E) {
					required = "true";
				}
				if (input.A != null && input.A.B() > 0) {
					for (int j = 0; j < input.A.B(); j++) {
						enumValues = enumValues + "\n\t\t\t<EnumValue value=\"" + input.A.A(j) + "\"/>";
					}
					datatype = "enum";
				}
				spec = spec + "\n\t\t<UserPref name=\"" + input.u + "\" display_name=\"" + input.Q + "\"";
				spec = spec + " datatype=\"" + datatype + "\"";
				spec = spec + " default_value=\"" + input.R + "\"";
				spec = spec + " required=\"" + required + ((enumValues == "") ? "\"/>" : ("\">" + enumValues + "\n\t\t</UserPref>"));
			}
			spec = spec + "\n\t\t<Content preferred_width=\"" + width + "\" preferred_height=\"" + height + "\" type=\"url\" href=\"" + contentUrl + "\"/>";
			spec += "\n\t</Module>";
			return spec;
		}

		/// <summary>
		/// Takes no action; of the callbacks here, only Nq changes state.
		/// </summary>
		public void oN(string f) {
		}

		public void ob(string f) {
		}

		/// <summary>
		/// Turns the element being parsed (scriptParser.V) into description data; g names the block
		/// kind, f, h and q are not read, and other kinds are ignored. Items are walked in order
		/// with lower-cased keys, so a later item overwrites an earlier one with the same key.
		/// </summary>
		public void Nq(string f, string g, string h, bool q) {
			TXs element = scriptParser.V;
			// Many keys match by prefix, so desc and description both set x, while link must match
			// exactly; an item prefixed other reaches ede only when its key matched no earlier
			// branch, and this H() comparison is case-sensitive.
			if (g.Equals("info")) {
				for (int i = 0; i < element.ebl.B(); i++) {
					TXl item = (TXl)element.ebl.A(i);
					string key = item.Q().ToLower();
					string value = item.F();
					if (key.StartsWith("desc")) {
						x = value;
					} else if (key.StartsWith("url")) {
						l = value;
					} else if (key.StartsWith("title")) {
						U = value;
					} else if (key.StartsWith("style")) {
						ecv = value;
					} else if (key.Equals("link")) {
						r = value;
					} else if (dEU.R(key, "strict")) {
						string strict = value;
						Y = strict.ToLower().Equals("true");
					} else if (dEU.R(key, "treatas")) {
						ecw = value;
					} else if (dEU.R(key, "keywords")) {
						W = value;
					} else if (key.StartsWith("prop")) {
						c = value;
					} else if (dEU.R(key, "validate")) {
						string validate = value;
						// A validate key moves ecz off -1, to 1 for 'true' and to 0 for anything
						// else, after which eda no longer applies at operation level.
						ecz = (validate.ToLower().Equals("true") ? 1 : 0);
					} else if (dEU.R(key, "compileoptions")) {
						compileOptions = ParseCompileOptions(value);
					} else if (dEU.R(key, "connection")) {
						edc = value;
					} else if (dEU.R(key, "restrictuser")) {
						edd = value;
					} else if (dEU.R(key, "restrictrole")) {
						Q = value;
					} else if (item.H().Equals("other")) {
						ede.i(key, value);
					}
				}
				return;
			}
			if (g.Equals("input")) {
				Tlk input = new Tlk();
				for (int j = 0; j < element.ebl.B(); j++) {
					TXl item = (TXl)element.ebl.A(j);
					string key = item.Q().ToLower();
					string value = item.F();
					// Here the other prefix is tested first and without regard to case, so an
					// other:desc item goes to dxb rather than the description.
					if (item.H().ToLower().Equals("other")) {
						input.dxb.i(key, value);
					} else if (key.StartsWith("desc")) {
						input.Q = value;
					} else if (key.StartsWith("nam")) {
						input.u = value;
					} else if (key.StartsWith("req")) {
						string requiredValue = value;
						input.E = (requiredValue.ToLower().Equals("true"));
					} else if (key.StartsWith("def")) {
						input.R = value;
					} else if (key.StartsWith("type")) {
						input.dwx = value;
					} else if (key.StartsWith("streaminput")) {
						input.s = (dEU.R(value, "true"));
					} else if (key.StartsWith("value")) {
						// The list comes from Tls.lf over ',', and each entry is written back
						// through B at its own index after Trim, so the stored options carry no
						// surrounding spaces.
						string valueList = value;
						input.A = Tls.lf(valueList, ",");
						for (int k = 0; k < input.A.B(); k++) {
							string option = (string)input.A.A(k);
							input.A.B(option.Trim(), k);
						}
					} else if (key.StartsWith("style")) {
						input.o = value;
					} else if (key.Equals("source") || key.Equals("src")) {
						input.a = value;
						Tlg source = Tls.TA(input.a);
						if (source != null && !source.w && !source.g) {
							input.a = source.dxh;
						} else {
							input.a = null;
						}
					} else if (key.Equals("group")) {
						input.b = value;
					} else if (key.StartsWith("key")) {
						string keyValue = value;
						input.dwy = (keyValue.ToLower().Equals("true"));
					} else if (key.StartsWith("prop")) {
						input.n = value;
					} else if (key.StartsWith("other")) {
						input.x = value;
					} else if (key.StartsWith("alias")) {
						input.k = value;
					} else if (key.StartsWith("validate")) {
						string validate = value;
						input.M = ((validate.ToLower().Equals("true")) ? 1 : 0);
					} else if (key.StartsWith("isnullable")) {
						input.dxa = oCm.VU("true", value);
					}
				}

				// The Tlk joins ecs only after all its items are read.
				ecs.D(input);
				return;
			}
			if (g.Equals("attr")) {
				Tlk attr = new Tlk();
				// Records whether isnullable was seen, so that a later key item leaves nullability
				// alone.
				bool nullableSet = false;
				for (int n = 0; n < element.ebl.B(); n++) {
					TXl item = (TXl)element.ebl.A(n);
					string key = item.Q().ToLower();
					string itemPrefix = item.H().ToLower();
					string value = item.F();
					if (itemPrefix.Equals("other")) {
						attr.dxb.i(key, value);
					} else if (key.StartsWith("desc")) {
						attr.Q = value;
					} else if (key.StartsWith("nam")) {
						attr.u = value;
					} else if (key.StartsWith("style")) {
						attr.o = value;
					} else if (key.StartsWith("req")) {
						string requiredValue = value;
						attr.E = (requiredValue.ToLower().Equals("true"));
					} else if (key.StartsWith("def")) {
						attr.R = value;
					} else if (key.StartsWith("type")) {
						attr.dwx = value;
					} else if (key.StartsWith("value")) {
						string valueList = value;
						attr.A = Tls.lf(valueList, ",");
						for (int m = 0; m < attr.A.B(); m++) {
							string option = (string)attr.A.A(m);
							attr.A.B(option.Trim(), m);
						}
					} else if (key.StartsWith("key")) {
						string keyValue = value;
						attr.dwy = (keyValue.ToLower().Equals("true"));
						// Until isnullable is seen, key drives nullability: key true makes dxa
						// false, key false makes it true; an isnullable item after key still wins,
						// since it sets dxa directly.
						if (!(nullableSet)) {
							if (attr.dwy) {
								attr.dxa = false;
							} else {
								attr.dxa = true;
							}
						}
					} else if (key.StartsWith("readonly")) {
						string readOnlyValue = value;
						attr.dwz = (readOnlyValue.ToLower().Equals("true"));
					} else if (key.StartsWith("normalized")) {
						string normalizedValue = value;
						attr.p = (normalizedValue.ToLower().Equals("true"));
					} else if (key.StartsWith("isnullable")) {
						string nullableValue = value;
						attr.dxa = (nullableValue.ToLower().Equals("true"));
						nullableSet = true;
					} else if (key.StartsWith("prop")) {
						attr.n = value;
					} else if (dEU.R(key, "columnsize")) {
						attr.W = value;
					} else if (dEU.R(key, "precision")) {
						attr.i = value;
					} else if (dEU.R(key, "decimaldigits") || dEU.R(key, "numericscale") || dEU.R(key, "scale")) {
						attr.H = value;
					} else if (key.StartsWith("other")) {
						attr.x = value;
					} else if (key.StartsWith("alias")) {
						attr.k = value;
					} else if (key.StartsWith("reference")) {
						attr.t = value;
					} else if (key.StartsWith("validate")) {
						string validate = value;
						attr.M = ((validate.ToLower().Equals("true")) ? 1 : 0);
					} else if (key.StartsWith("relationships")) {
						attr.d = value;
					}
				}

				T.D(attr);
				return;
			}
			if (g.Equals("ns")) {
				TlN ns = new TlN();
				for (int n = 0; n < element.ebl.B(); n++) {
					TXl item = (TXl)element.ebl.A(n);
					string key = item.Q().ToLower();
					string value = item.F();
					if (key.StartsWith("pref")) {
						ns.t = value;
					} else if (key.StartsWith("name")) {
						ns.e = value;
					}
				}

				// ns.A receives the prefix and name; the pair is kept only when a prefix was
				// given, and ect and ecu always grow together so their indexes stay aligned, even
				// when the name is null.
				ns.A(ns.t, ns.e);
				if (ns.t != null) {
					ect.D(ns.t);
					ecu.D(ns.e);
				}
			} else if (g.Equals("output")) {
				Tlk output = new Tlk();
				for (int n = 0; n < element.ebl.B(); n++) {
					TXl item = (TXl)element.ebl.A(n);
					string key = item.Q().ToLower();
					string itemPrefix = item.H().ToLower();
					string value = item.F();
					if (itemPrefix.Equals("other")) {
						output.dxb.i(key, value);
						continue;
					}
					if (key.StartsWith("desc")) {
						output.Q = value;
						continue;
					}
					// Output names need the exact key name, unlike the 'nam' prefix for inputs and
					// attrs; each matched key moves on to the next item.
					if (key.Equals("name")) {
						output.u = value;
						continue;
					}
					if (key.StartsWith("type")) {
						output.dwx = value;
						continue;
					}
					if (key.Equals("group")) {
						output.b = value;
						continue;
					}
					if (dEU.R(key, "columnsize")) {
						output.W = value;
						continue;
					}
					if (dEU.R(key, "precision")) {
						output.i = value;
						continue;
					}
					if (key.StartsWith("other")) {
						output.x = value;
						continue;
					}
					if (key.StartsWith("alias")) {
						output.k = value;
					}
				}
				L.D(output);
			}
		}

		public void oc(string f) {
		}

		public void Xd(int f, string g) {
		}

		public void XM(string f, string[] g) {
		}

		public void or(string f) {
		}

		public void oT(string f) {
		}

		public void ow(string f) {
		}

		public void XS(string f, string g) {
		}

		public void Np(string f, string g, string h, bool q) {
		}

		public void Xq(string f, string g) {
		}

		/// <summary>
		/// Formats one member for usage text: padded name and description, then an indented
		/// allowed-values line when a value list exists and a Default line when R is non-null, so
		/// an empty default still prints.
		/// </summary>
		private string FormatAttribute(Tlk attribute)
		{
			string text = "";
			text = text + " " + PadLabel(attribute.u) + attribute.Q + "\n";
			if (attribute.A != null && attribute.A.B() > 0)
			{
				text = text + " " + PadLabel("") + " Allowed Values : ";
				for (int i = 0; i < attribute.A.B(); i++)
				{
					if (i != 0)
					{
						text += ", ";
					}
					text += (string)attribute.A.A(i);
				}
				text += "\n";
			}
			if (attribute.R != null)
			{
				text = text + " " + PadLabel("") + " Default : " + attribute.R + "\n";
			}
			return text;
		}

		/// <summary>
		/// Left-aligns the label in 20 columns and appends ' : ', so 'Name' becomes Name, 16 spaces
		/// and ' : '; labels longer than 20 are not cut and push that line's text to the right.
		/// </summary>
		private string PadLabel(string label)
		{
			return string.Format("{0,-20}", label) + " : ";
		}

		/// <summary>
		/// Returns the prefix n recorded for the first ns declaration; it stays empty until n runs
		/// with at least one declared.
		/// </summary>
		public string B()
		{
			return b;
		}

		public string j()
		{
			return x;
		}

		/// <summary>
		/// Prepares a data-table call: finds a value for each attribute in T in posted data, path
		/// info or f, checks it and stores it in a new info_item result; then ValidateInputs adds
		/// the declared inputs, paging keys are carried over, and g's item gets the operation
		/// fields. Returns the result.
		/// </summary>
		public TNC y(TNC f, TNv g)
		{
			TNC item = g.G();
			TNC postData = g.x("_postdata");
			postData.ol(true);
			TNC pathInfo = new TNC("pathinfo_item");
			// When Tls.lE returns true for odata:path and pathInfo, FormatAsEntry is set on g.edl
			// through Tls.A.
			if (Tls.lE(item.L("odata:path", false), pathInfo)) {
				Tls.A("FormatAsEntry", g.edl);
			}
			string postBody = item.L("odata:postdata", false);
			if (postBody == null) {
				postBody = item.L("atom:postdata", false);
			}
			if (postBody == null) {
				postBody = item.L("json:postdata", false);
			}
			TNC result = new TNC("info_item");
			dQo keyNames = new dQo();
			for (int i = 0; i < T.B(); i++) {
				Tlk attr = (Tlk)T.A(i);
				// Spaces are removed from the name before the Tls.TA lookup; a name that does not
				// resolve stops the call with an ENT.
				Tlg attrInfo = Tls.TA(attr.u.Replace(" ", ""));
				if (attrInfo == null) throw new ENT(keywordPrefix, "Info could not be processed. An invalid attribute name '" + attr.u + "' was used.");
				// Key attributes are collected for the single-key fallback after the loop.
				if (attr.dwy) {
					keyNames.Add(attrInfo.dxh);
				}
				if (!attrInfo.w && !attrInfo.g) {
					// Lookup order for a single-valued attribute: posted data by alias (or by name
					// when Tls.Q holds for the alias), posted data by dxh, posted data by n, then
					// f by dxh and f by n; the first non-null result wins.
					string value = postData.L((Tls.Q(attr.k)) ? attr.u : attr.k, false);
					if (value == null) {
						value = postData.L(attrInfo.dxh, false);
					}
					if (value == null) {
						value = postData.L(attrInfo.n, false);
					}
					if (pathInfo.lU(attrInfo.dxh) != null) {
						item.Yc("odatapath:" + attrInfo.dxh, pathInfo.lU(attrInfo.dxh));
					}
					// Several values for dxh in f throw even when posted data has already supplied
					// the value.
					if (f.YU(attrInfo.dxh, true) > 1) {
						throw new ENT(keywordPrefix, "The data table " + GetOperationName() + " expects a single value for the attribute '" + attr.u + "'. More than one value was provided.");
					}
					if (value == null) {
						value = f.lU(attrInfo.dxh);
					}
					if (value == null) {
						value = f.lU(attrInfo.n);
					}
					if (value != null) {
						// allowed gathers options only up to the match, so a failing value reports
						// the whole list: options a,b,c and value d give 'a, b, c'. Equals
						// compares ordinally and with case.
						if (attr.A != null && attr.A.B() > 0) {
							int index = 0;
							string allowed = "";
							for (index = 0; index < attr.A.B(); index++) {
								if (index != 0) {
									allowed += ", ";
								}
								allowed += (string)attr.A.A(index);
								if (value.Equals((string)attr.A.A(index))) {
									break;
								}
							}
							if (index == attr.A.B()) {
								throw new ENT(keywordPrefix, "The data table " + GetOperationName() + " expects one of the following as a value for the attribute '" + attr.u + "'. The eligible values are: " + allowed);
							}
						}
						if ((IsValidationEnabled(ecz) || IsValidationEnabled(attr.M)) && !IsSafeValue(value)) {
							throw Tap.W(keywordPrefix, "Invalid input for attribute {0} to operation {1}.", new object[] {
                                attr.u,
                                GetOperationName()
                            });
						}
					}
					// Stored under dxh even when no value was found, so the result can hold a null
					// for that name.
					result.Yc(attrInfo.dxh, value);
					continue;
				}
				// Attributes with w set take every value of n from f, each checked as above, and
				// are stored under n; attributes with g set and w unset reach the error below.
				if (attrInfo.w) {
					dQo values = f.Yb(attrInfo.n, true);
					if (values != null) {
						for (int j = 0; j < values.B(); j++) {
							string value = (string)values.v(j);
							if (attr.A != null && attr.A.B() > 0) {
								int index = 0;
								string allowed = "";
								for (index = 0; index < attr.A.B(); index++) {
									if (index != 0) {
										allowed += ", ";
									}
									allowed += (string)attr.A.A(index);
									if (value.Equals((string)attr.A.A(index))) {
										break;
									}
								}
								if (index == attr.A.B()) {
									throw new ENT(keywordPrefix, "The operation " + GetOperationName() + " expects one of the following as a value for the attribute '" + attr.u + "'. The eligible values are: " + allowed);
								}
							}
							if ((IsValidationEnabled(ecz) || IsValidationEnabled(attr.M)) && !IsSafeValue(value)) {
								throw Tap.W(keywordPrefix, "Invalid input for attribute {0} to operation {1}.", new object[] {
                                    attr.u,
                                    GetOperationName()
                                });
							}
						}
					}
					result.Yc(attrInfo.n, values);
				} else throw new ENT(keywordPrefix, "Info could not be processed. An invalid attribute name '" + attr.u + "' was used.");
			}

			// With exactly one key attribute and no value for it, the path's _defaultVALUE becomes
			// odatapath:<key> on the item.
			if (keyNames.B() == 1 && result.lU((string)keyNames.A(0)) == null && pathInfo.L("_defaultVALUE", false) != null) {
				item.Yc("odatapath:" + (string)keyNames.A(0), pathInfo.L("_defaultVALUE", false));
			}
			// sourceData is null here, so inputs with a source get values only from f or from
			// their defaults.
			ValidateInputs(g, result, f, null);
			// When g.W(8) holds, rows@next and iterator@key from f are copied unless the result
			// already has them.
			if (g.W(8)) {
				string nextKey = "rows@next";
				string nextValue = f.L(nextKey, true);
				if (nextValue != null && result.L(nextKey, false) == null) {
					result.Yc(nextKey, nextValue);
				}
				string iteratorKey = "iterator@key";
				string iteratorValue = f.L(iteratorKey, true);
				if (iteratorValue != null && result.L(iteratorKey, false) == null) {
					result.Yc(iteratorKey, iteratorValue);
				}
			}
			item.Yc("_opname", GetOperationName());
			if (U.Length > 0) {
				item.YY("rss:title", U);
			} else {
				item.YY("rss:title", GetOperationName());
			}
			item.YY("rss:description", x);
			// rss:link is added only when the item has none: r when non-empty, otherwise the
			// service URL plus ?@html.
			if (item.lb("rss:link") == 0) {
				if (r.Length > 0) {
					item.YY("rss:link", r);
				} else {
					string link = Tls.m() + "?@html";
					if (link.Length > 0) {
						item.YY("rss:link", link);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Checks the declared inputs ecs against source and copies accepted values into target. A
		/// first pass rejects stream values for inputs whose s is unset; a second pass handles each
		/// input by the Tlg that Tls.TA resolves for its name: single values, multiple values (w)
		/// or groups of matching names. Throws on unresolved names, missing required inputs,
		/// repeated single values, values outside a value list and values IsSafeValue rejects while
		/// validation is on.
		/// </summary>
		private void ValidateInputs(TNv request, TNC target, TNC source, string sourceData) {
			dQo names = request.QS();
			for (int i = 0; i < names.B(); i++) {
				string name = (string)names.A(i);
				// Names starting with STREAM: are compared with input names from offset 7, just
				// past that prefix, through oCm.x; the inner loop stops at the first input that
				// matches, which passes when s is set or the value is not an IProviderStream.
				if (name.StartsWith("STREAM:")) {
					for (int j = 0; j < ecs.B(); j++) {
						Tlk input = (Tlk)ecs.A(j);
						if (oCm.x(input.u, 0, name, 7, input.u.Length)) {
							if (input.s || !(request.GC(name) is IProviderStream)) {
								break;
							}
							throw Tap.W(keywordPrefix, "Invalid input for attribute {0} to operation {1}, stream value is not allowed.", new object[2]
							{
								input.u,
								GetOperationName()
							});
						}
					}
				}
			}

			for (int k = 0; k < ecs.B(); k++) {
				Tlk input = (Tlk)ecs.A(k);
				Tlg attrInfo = Tls.TA(input.u.Replace(" ", ""));
				if (attrInfo == null) throw Tap.W(keywordPrefix, "The inputs could not be processed. An invalid attribute name '{0}' was used.", new object[1]
				{
					input.u
				});
				if (!attrInfo.w && !attrInfo.g) {
					bool found = false;
					string value = null;
					if (value == null) {
						// Exactly one value is taken and checked, two or more throw, and none
						// falls through to the source and default steps.
						int count = source.YU(attrInfo.n, true);
						if (count == 1) {
							found = true;
							value = source.lU(attrInfo.n);
							if (input.A != null && input.A.B() > 0) {
								int index = 0;
								string allowed = "";
								for (index = 0; index < input.A.B(); index++) {
									if (index != 0) {
										allowed += ", ";
									}
									allowed += (string)input.A.A(index);
									if (value.Equals((string)input.A.A(index))) {
										break;
									}
								}
								if (index == input.A.B()) {
									throw Tap.W(keywordPrefix, "The operation {0} expects one of the following as a value for the attribute {1}'. The eligible values are: {2}.", new object[3]
									{
										GetOperationName(),
										input.u,
										allowed
									});
								}
							}
							if ((IsValidationEnabled(ecz) || IsValidationEnabled(input.M)) && !IsSafeValue(value)) {
								throw Tap.W(keywordPrefix, "Invalid input for attribute {0} to operation {1}.", new object[2]
								{
									input.u,
									GetOperationName()
								});
							}
						} else if (count > 1) throw Tap.W(keywordPrefix, "The operation {0} expects a single value for the attribute {1}. More than one value was provided.", new object[2]
						{
							GetOperationName(),
							input.u
						});
					}
					// The source step runs only when the input has a source and sourceData was
					// given: a TYR over sourceData is asked for input.a.
					if (!found && !Tls.Q(input.a)) {
						string sourceValue = null;
						if (sourceValue == null && sourceData != null) {
							TYR reader = new TYR(sourceData);
							sourceValue = reader.v(input.a);
						}
						if (sourceValue != null) {
							value = sourceValue;
							found = true;
						}
					}
					// A default, even empty text, counts as found, so a required input that has a
					// default never raises the required error.
					if (!found && input.R != null) {
						value = input.R;
						found = true;
					}
					if (input.E && !found) {
						throw Tap.W(keywordPrefix, "The attribute {0} is required by {1}.", new object[2]
						{
							input.u,
							GetOperationName()
						});
					}
					// Inputs left unfound write nothing, so target lacks those keys instead of
					// holding null.
					if (found) {
						target.Yc(attrInfo.n, value);
					}
					continue;
				}
				if (attrInfo.w) {
					dQo values = source.Yb(attrInfo.n, true);
					// For multi-valued inputs, required ones need at least one value; the values
					// are stored under n, null when none were given.
					if (input.E && (values == null || values.B() == 0)) {
						throw Tap.W(keywordPrefix, "The attribute {0} is required by {1}.", new object[2]
						{
							input.u,
							GetOperationName()
						});
					}
					if (values != null) {
						for (int n = 0; n < values.B(); n++) {
							string value = (string)values.v(n);
							if (input.A != null && input.A.B() > 0) {
								int index = 0;
								string allowed = "";
								for (index = 0; index < input.A.B(); index++) {
									if (index != 0) {
										allowed += ", ";
									}
									allowed += (string)input.A.A(index);
									if (value.Equals((string)input.A.A(index))) {
										break;
									}
								}
								if (index == input.A.B()) {
									throw Tap.W(keywordPrefix, "The operation {0} expects one of the following as a value for the attribute {1}. The eligible values are: {2}.", new object[3]
									{
										GetOperationName(),
										input.u,
										allowed
									});
								}
							}
							if ((IsValidationEnabled(ecz) || IsValidationEnabled(input.M)) && !IsSafeValue(value)) {
								throw Tap.W(keywordPrefix, "Invalid input for attribute {0} to operation {1}.", new object[2]
								{
									input.u,
									GetOperationName()
								});
							}
						}
					}
					target.Yc(attrInfo.n, values);
					continue;
				}
				// The remaining inputs (g set) cover every source name that source.Yr returns for
				// input.u; each name is checked and stored under itself, its allowed list is
				// newline-separated, and its errors report the matched name instead of the input.
				dQo matchingNames = source.Yr(input.u, true);
				if (input.E && matchingNames.B() == 0) {
					throw Tap.W(keywordPrefix, "At least one attribute matching {0} is required to call the operation {1}.", new object[2]
					{
						input.u,
						GetOperationName()
					});
				}
				for (int m = 0; m < matchingNames.B(); m++) {
					string matchingName = (string)matchingNames.A(m);
					dQo values = source.Yb(matchingName, true);
					if (values != null) {
						for (int n = 0; n < values.B(); n++) {
							string value = (string)values.v(n);
							if (input.A != null && input.A.B() > 0) {
								int index = 0;
								string allowed = "";
								for (index = 0; index < input.A.B(); index++) {
									allowed = allowed + (string)input.A.A(index) + "\n";
									if (value.Equals((string)input.A.A(index))) {
										break;
									}
								}
								if (index == input.A.B()) {
									throw Tap.W(keywordPrefix, "The operation {0} expects one of the following as a value for the attribute {1}. The eligible values are: {2}.", new object[3]
									{
										GetOperationName(),
										input.u,
										allowed
									});
								}
							}
							if ((IsValidationEnabled(ecz) || IsValidationEnabled(input.M)) && !IsSafeValue(value)) {
								throw Tap.W(keywordPrefix, "Invalid input for attribute {0} to operation {1}.", new object[2]
								{
									matchingName,
									GetOperationName()
								});
							}
						}
					}
					target.Yc(matchingName, values);
				}
			}
		}

		/// <summary>
		/// Prepares a regular call: runs ValidateInputs with g.edl.r as source data, gives g's item
		/// the same operation fields as y plus rss:treatas from ecw when absent, and registers
		/// every ns prefix on the row format from g.v(). Returns the checked result.
		/// </summary>
		public TNC n(TNC f, TNv g) {
			TNC rowFormat = g.v();
			TNC item = g.G();
			string sourceData = g.edl.r;
			TNC result = new TNC("info_item");
			ValidateInputs(g, result, f, sourceData);
			item.Yc("_opname", GetOperationName());
			if (U.Length > 0) {
				item.YY("rss:title", U);
			} else {
				item.YY("rss:title", GetOperationName());
			}
			item.YY("rss:description", x);
			if (item.lb("rss:link") == 0) {
				if (r.Length > 0) {
					item.YY("rss:link", r);
				} else {
					string link = Tls.m() + "?@html";
					if (link.Length > 0) {
						item.YY("rss:link", link);
					}
				}
			}
			if (item.lb("rss:treatas") == 0 && ecw != null) {
				item.YY("rss:treatas", ecw);
			}
			new TlN();
			// Prefixes are registered from last to first, so index 0 comes last and is also passed
			// to oK and kept in b: ect [geo, dc] registers dc, then geo, and b becomes geo; with
			// no ns declarations b keeps its old value.
			for (int index = ect.B() - 1; index >= 0; index--) {
				string prefix = (string)ect.A(index);
				string ns = (string)ecu.A(index);
				rowFormat.YT(prefix, ns);
				if (index == 0) {
					rowFormat.oK(prefix);
					b = prefix;
				}
			}

			return result;
		}

		/// <summary>
		/// Writes the description into f as operation fields plus index-aligned lists, where
		/// position j of every info:input@ list describes the same input. With no data attributes
		/// it writes ns, input and output lists and returns; otherwise it writes only the attribute
		/// lists.
		/// </summary>
		public void C(TNC f)
		{
			f.Yc("info:operation", S);
			f.Yc("info:operation@title", U);
			f.Yc("info:operation@description", x);
			f.Yc("info:operation@methods", ecx);
			if (T.B() == 0) {
				dQo prefixes = new dQo();
				dQo namespaces = new dQo();
				for (int i = 0; i < ect.B(); i++) {
					string prefix = (string)ect.A(i);
					string ns = (string)ecu.A(i);
					prefixes.Add(prefix);
					namespaces.Add(ns);
				}
				f.Yc("info:prefix", prefixes);
				f.Yc("info:prefix@ns", namespaces);
				dQo names = new dQo();
				dQo descriptions = new dQo();
				dQo defaults = new dQo();
				dQo sources = new dQo();
				dQo styles = new dQo();
				dQo groups = new dQo();
				dQo types = new dQo();
				dQo others = new dQo();
				dQo aliases = new dQo();
				dQo keys = new dQo();
				dQo valueLists = new dQo();
				dQo required = new dQo();
				dQo nullDefaults = new dQo();
				for (int j = 0; j < ecs.B(); j++) {
					Tlk input = (Tlk)ecs.A(j);
					names.Add(input.u);
					descriptions.Add(input.Q);
					// A null default is written as empty text, so nulldefault records 'true' to
					// tell it apart from a real empty default.
					defaults.Add(((input.R == null) ? "" : input.R));
					nullDefaults.Add(((input.R == null) ? "true" : "false"));
					sources.Add(input.a);
					styles.Add(input.o);
					groups.Add(input.b);
					types.Add(input.dwx);
					others.Add(input.x);
					aliases.Add(input.k);
					keys.Add(input.dwy ? "true" : "false");
					string valueList = "";
					if (input.A != null && input.A.B() > 0) {
						for (int k = 0; k < input.A.B(); k++) {
							if (k != 0) {
								valueList += ",";
							}
							valueList += (string)input.A.A(k);
						}
					}
					valueLists.Add(valueList);
					// bool.ToString gives 'True' or 'False', unlike the lower-case key list.
					required.Add(input.E.ToString());
				}
				f.Yc("info:input@name", names);
				f.Yc("info:input@description", descriptions);
				f.Yc("info:input@default", defaults);
				f.Yc("info:input@nulldefault", nullDefaults);
				f.Yc("info:input@source", sources);
				f.Yc("info:input@style", styles);
				f.Yc("info:input@group", groups);
				f.Yc("info:input@ds:type", types);
				f.Yc("info:input@other", others);
				f.Yc("info:input@alias", aliases);
				f.Yc("info:input@key", keys);
				f.Yc("info:input@required", required);
				names = new dQo();
				types = new dQo();
				descriptions = new dQo();
				others = new dQo();
				aliases = new dQo();
				for (int n = 0; n < L.B(); n++) {
					Tlk output = (Tlk)L.A(n);
					names.Add(output.u);
					descriptions.Add(output.Q);
					types.Add(output.dwx);
					others.Add(output.x);
					aliases.Add(output.k);
				}
				f.Yc("info:output", names);
				f.Yc("info:output@description", descriptions);
				f.Yc("info:output@datatype", types);
				f.Yc("info:output@other", others);
				f.Yc("info:output@alias", aliases);
				return;
			}
			dQo attrNames = new dQo();
			dQo attrDescriptions = new dQo();
			dQo attrStyles = new dQo();
			dQo attrTypes = new dQo();
			dQo attrOthers = new dQo();
			dQo attrAliases = new dQo();
			dQo attrKeys = new dQo();
			dQo attrValueLists = new dQo();
			dQo attrReadOnly = new dQo();
			for (int m = 0; m < T.B(); m++) {
				Tlk attr = (Tlk)T.A(m);
				attrNames.Add(attr.u);
				attrDescriptions.Add(attr.Q);
				attrStyles.Add(attr.o);
				attrTypes.Add(attr.dwx);
				attrOthers.Add(attr.x);
				attrAliases.Add(attr.k);
				attrKeys.Add(attr.dwy ? "true" : "false");
				attrReadOnly.Add(attr.dwz ? "true" : "false");
				string valueList = "";
				if (attr.A != null && attr.A.B() > 0) {
					for (int n = 0; n < attr.A.B(); n++) {
						if (n != 0) {
							valueList += ",";
						}
						valueList += (string)attr.A.A(n);
					}
				}
				attrValueLists.Add(valueList);
			}
			f.Yc("info:attr@name", attrNames);
			f.Yc("info:attr@description", attrDescriptions);
			f.Yc("info:attr@style", attrStyles);
			f.Yc("info:attr@xs:type", attrTypes);
			f.Yc("info:attr@other", attrOthers);
			f.Yc("info:attr@alias", attrAliases);
			f.Yc("info:attr@key", attrKeys);
			f.Yc("info:attr@readonly", attrReadOnly);
		}

		/// <summary>
		/// Builds an info XML element with title, methods and description, then either ns, input
		/// and output children (T empty) or attr children only; optional attributes appear only
		/// when Tls.Q is false for them, and inputs always carry required.
		/// </summary>
		public string s() {
			dEB xml = new dEB();
			xml.lT("<info xmlns:mirorel=\"http://www.melmetro.com/ns?MirorelOps/v2/\" ");
			xml.lT("xmlns:xs=\"http://www.w3.org/2001/XMLSchema-instance\" ");
			xml.lT("title=\"").lT(U).lT("\"");
			xml.lT(" methods=\"").lT(ecx).lT("\"");
			xml.lT(" description=\"").lT(j()).lT("\">\n");
			if (T.B() == 0) {
				for (int i = 0; i < ect.B(); i++) {
					string prefix = (string)ect.A(i);
					string ns = (string)ecu.A(i);
					xml.lT("<ns prefix=\"").lT(prefix).lT("\" name=\"")
						.lT(ns)
						.lT("\"/>\n");
				}
				for (int j = 0; j < ecs.B(); j++) {
					Tlk input = (Tlk)ecs.A(j);
					xml.lT("<input name=\"").lT(input.u).lT("\" ");
					xml.lT("description=\"").lT(Tls.C(input.Q)).lT("\" ");
					if (!(Tls.Q(input.R))) {
						xml.lT("default=\"").lT(Tls.C(input.R)).lT("\" ");
					}
					if (!(Tls.Q(input.a))) {
						xml.lT("source=\"").lT(input.a).lT("\" ");
					}
					if (!(Tls.Q(input.o))) {
						xml.lT("style=\"").lT(input.o).lT("\" ");
					}
					if (!(Tls.Q(input.b))) {
						xml.lT("group=\"").lT(input.b).lT("\" ");
					}
					if (!(Tls.Q(input.dwx))) {
						xml.lT("xs:type=\"").lT(input.dwx).lT("\" ");
					}
					if (!(Tls.Q(input.x))) {
						xml.lT("other=\"").lT(input.x).lT("\" ");
					}
					if (!(Tls.Q(input.k))) {
						xml.lT("alias=\"").lT(input.k).lT("\" ");
					}
					if (input.dwy) {
						xml.lT("key=\"true\" ");
					}
					if (input.A != null && input.A.B() > 0) {
						xml.lT("values=\"");
						for (int k = 0; k < input.A.B(); k++) {
							if (k != 0) {
								xml.lT(",");
							}
							xml.lT((string)input.A.A(k));
						}

						xml.lT("\" ");
					}
					xml.lT("required=\"");
					xml.lT((object)input.E);
					xml.lT("\" ");
					xml.lT("/>\n");
				}

				for (int n = 0; n < L.B(); n++) {
					Tlk output = (Tlk)L.A(n);
					xml.lT("<output name=\"").lT(output.u).lT("\" ");
					if (!(Tls.Q(output.dwx))) {
						xml.lT("xs:type=\"").lT(output.dwx).lT("\" ");
					}
					if (!(Tls.Q(output.x))) {
						xml.lT("other=\"").lT(output.x).lT("\" ");
					}
					if (!(Tls.Q(output.k))) {
						xml.lT("alias=\"").lT(output.k).lT("\" ");
					}
					xml.lT("description=\"").lT(output.Q).lT("\"/>\n");
				}
			} else
				for (int m = 0; m < T.B(); m++) {
					Tlk attr = (Tlk)T.A(m);
					xml.lT("<attr name=\"").lT(Tls.C(attr.u)).lT("\" ");
					xml.lT("description=\"").lT(Tls.C(attr.Q)).lT("\" ");
					if (!(Tls.Q(attr.o))) {
						xml.lT("style=\"").lT(attr.o).lT("\" ");
					}
					if (!(Tls.Q(attr.dwx))) {
						xml.lT("xs:type=\"").lT(attr.dwx).lT("\" ");
					}
					if (!(Tls.Q(attr.W))) {
						xml.lT("columnsize=\"").lT(attr.W).lT("\" ");
					}
					if (!(Tls.Q(attr.i))) {
						xml.lT("precision=\"").lT(attr.i).lT("\" ");
					}
					if (!(Tls.Q(attr.x))) {
						xml.lT("other=\"").lT(attr.x).lT("\" ");
					}
					if (!(Tls.Q(attr.k))) {
						xml.lT("alias=\"").lT(attr.k).lT("\" ");
					}
					if (attr.dwy) {
						xml.lT("key=\"true\" ");
					}
					if (attr.A != null && attr.A.B() > 0) {
						xml.lT("values=\"");
						for (int n = 0; n < attr.A.B(); n++) {
							if (n != 0) {
								xml.lT(",");
							}
							xml.lT(Tls.C((string)attr.A.A(n)));
						}

						xml.lT("\" ");
					}
					xml.lT("/>\n");
				}

			xml.lT("</info>");
			return xml.ToString();
		}

		/// <summary>
		/// Builds JSON with name, description, methods, attrs, inputs and outputs; the four arrays
		/// are always present and may be empty. Methods come from Tso.A over ecx with ','; strings
		/// go through TYk.W, key is a bare true/false and required a quoted string.
		/// </summary>
		public string cF() {
			dEB json = new dEB();
			json.lT("{\"name\":\"").lT(TYk.W(U)).lT("\",");
			json.lT("\"description\":\"").lT(TYk.W(j())).lT("\",");
			json.lT("\"methods\":[");
			string[] methods = Tso.A(ecx, ",", true, false);
			for (int i = 0; i < methods.Length; i++) {
				if (i > 0) {
					json.lT(",");
				}
				json.lT("\"").lT(TYk.W(methods[i])).lT("\"");
			}
			json.lT("],");
			json.lT("\"attrs\": [");
			for (int j = 0; j < T.B(); j++) {
				if (j > 0) {
					json.lT(",");
				}
				Tlk attr = (Tlk)T.A(j);
				json.lT("{\"name\":\"").lT(TYk.W(attr.u)).lT("\"");
				json.lT(",\"description\":\"").lT(TYk.W(attr.Q)).lT("\"");
				json.lT(",\"alias\":\"").lT(TYk.W(attr.k)).lT("\"");
				json.lT(",\"key\":").lT(attr.dwy ? "true" : "false");
				json.lT(",\"type\":\"").lT(TYk.W(attr.dwx)).lT("\"");
				if (attr.A != null && attr.A.B() > 0) {
					json.lT(",\"values\": [");
					for (int k = 0; k < attr.A.B(); k++) {
						if (k != 0) {
							json.lT(",");
						}
						json.lT("\"").lT(TYk.W((string)attr.A.A(k))).lT("\"");
					}

					json.lT("]");
				}
				json.lT("}");
			}

			json.lT("],");
			json.lT("\"inputs\": [");
			for (int n = 0; n < ecs.B(); n++) {
				if (n > 0) {
					json.lT(",");
				}
				Tlk input = (Tlk)ecs.A(n);
				json.lT("{\"name\":\"").lT(TYk.W(input.u)).lT("\"");
				json.lT(",\"description\":\"").lT(TYk.W(input.Q)).lT("\"");
				json.lT(",\"default\":\"").lT(TYk.W(input.R)).lT("\"");
				json.lT(",\"source\":\"").lT(TYk.W(input.a)).lT("\"");
				json.lT(",\"alias\":\"").lT(TYk.W(input.k)).lT("\"");
				json.lT(",\"key\":").lT(input.dwy ? "true" : "false");
				json.lT(",\"required\":\"").lT(input.E ? "true" : "false").lT("\"");
				json.lT(",\"type\":\"").lT(TYk.W(input.dwx)).lT("\"");
				if (input.A != null && input.A.B() > 0) {
					json.lT(",\"values\": [");
					for (int m = 0; m < input.A.B(); m++) {
						if (m != 0) {
							json.lT(",");
						}
						json.lT(TYk.W((string)input.A.A(m)));
					}

					json.lT("]");
				}
				json.lT("}");
			}

			json.lT("],");
			json.lT("\"outputs\": [");
			for (int o = 0; o < L.B(); o++) {
				if (o > 0) {
					json.lT(",");
				}
				Tlk output = (Tlk)L.A(o);
				json.lT("{\"name\":\"").lT(TYk.W(output.u)).lT("\"");
				json.lT(",\"description\":\"").lT(TYk.W(output.Q)).lT("\"");
				json.lT(",\"alias\":\"").lT(TYk.W(output.k)).lT("\"");
				json.lT(",\"type\":\"").lT(TYk.W(output.dwx)).lT("\"");
				json.lT("}");
			}

			json.lT("]");
			json.lT("}");
			return json.ToString();
		}

		/// <summary>
		/// Renders the description back as a markup block named by TNm.O(keywordPrefix, "info"),
		/// using attribute names that Nq reads back. Operation attributes appear only when set, and
		/// validate appears only when ecz or M differs from -1, so an unset setting stays unset.
		/// </summary>
		public string cR() {
			dEB xml = new dEB();
			xml.lT("<").lT(TNm.O(keywordPrefix, "info")).lT(" ");
			if (!(Tls.Q(U))) {
				xml.lT("title=\"").lT(U).lT("\" ");
			}
			if (!(Tls.Q(x))) {
				xml.lT("description=\"").lT(x).lT("\" ");
			}
			if (!(Tls.Q(l))) {
				xml.lT("url=\"").lT(l).lT("\" ");
			}
			if (!(Tls.Q(ecv))) {
				xml.lT("style=\"").lT(ecv).lT("\" ");
			}
			if (!(Tls.Q(r))) {
				xml.lT("link=\"").lT(r).lT("\" ");
			}
			if (Y) {
				xml.lT("strict=\"true\" ");
			}
			if (!(Tls.Q(ecw))) {
				xml.lT("treatas=\"").lT(ecw).lT("\" ");
			}
			if (!(Tls.Q(W))) {
				xml.lT("keywords=\"").lT(W).lT("\" ");
			}
			if (!(Tls.Q(c))) {
				xml.lT("properties=\"").lT(c).lT("\" ");
			}
			if (!(Tls.Q(edc))) {
				xml.lT("connection=\"").lT(edc).lT("\" ");
			}
			if (!(Tls.Q(edd))) {
				xml.lT("restrictuser=\"").lT(edd).lT("\" ");
			}
			if (!(Tls.Q(Q))) {
				xml.lT("restrictrole=\"").lT(Q).lT("\" ");
			}
			if (ecz != -1) {
				xml.lT("validate=\"").lT((ecz == 1) ? "true" : "false").lT("\" ");
			}
			dQw otherKeys = ede.v();
			while (otherKeys.VI()) {
				string otherName = (string)otherKeys.eZ();
				string otherValue = (string)ede.Q(otherName);
				xml.lT("other:").lT(otherName).lT("=\"").lT(Tls.C(otherValue)).lT("\" ");
			}

			xml.lT(">\n");
			for (int i = 0; i < ect.B(); i++) {
				string prefix = (string)ect.A(i);
				string ns = (string)ecu.A(i);
				// pref matches the 'pref' key prefix that Nq reads in ns blocks.
				xml.lT("<ns pref=\"").lT(prefix).lT("\" name=\"")
					.lT(ns)
					.lT("\"/>\n");
			}
			for (int j = 0; j < ecs.B(); j++) {
				Tlk input = (Tlk)ecs.A(j);
				xml.lT("<input name=\"").lT(input.u).lT("\" ");
				xml.lT("description=\"").lT(Tls.C(input.Q)).lT("\" ");
				// Written whenever the default is non-null, while s skips defaults for which Tls.Q
				// holds, so an empty default is kept here.
				if (input.R != null) {
					xml.lT("default=\"").lT(Tls.C(input.R)).lT("\" ");
				}
				if (!(Tls.Q(input.a))) {
					xml.lT("source=\"").lT(input.a).lT("\" ");
				}
				if (!(Tls.Q(input.o))) {
					xml.lT("style=\"").lT(input.o).lT("\" ");
				}
				if (!(Tls.Q(input.b))) {
					xml.lT("group=\"").lT(input.b).lT("\" ");
				}
				if (!(Tls.Q(input.dwx))) {
					xml.lT("xs:type=\"").lT(input.dwx).lT("\" ");
				}
				if (!(Tls.Q(input.x))) {
					xml.lT("other=\"").lT(input.x).lT("\" ");
				}
				if (!(Tls.Q(input.k))) {
					xml.lT("alias=\"").lT(input.k).lT("\" ");
				}
				if (!(Tls.Q(input.n))) {
					xml.lT("properties=\"").lT(input.n).lT("\" ");
				}
				if (input.dwy) {
					xml.lT("key=\"true\" ");
				}
				if (input.M != -1) {
					xml.lT("validate=\"").lT((input.M == 1) ? "true" : "false").lT("\" ");
				}
				if (input.A != null && input.A.B() > 0) {
					xml.lT("values=\"");
					for (int k = 0; k < input.A.B(); k++) {
						if (k != 0) {
							xml.lT(",");
						}
						xml.lT((string)input.A.A(k));
					}

					xml.lT("\" ");
				}
				// True or False reads back in Nq, whose req check lower-cases the value before
				// comparing.
				xml.lT("required=\"").lT(input.E ? "True" : "False")
					.lT("\" ");
				xml.lT("/>\n");
			}

			for (int n = 0; n < T.B(); n++) {
				Tlk attr = (Tlk)T.A(n);
				xml.lT("<attr name=\"").lT(Tls.C(attr.u)).lT("\" ");
				xml.lT("description=\"").lT(Tls.C(attr.Q)).lT("\" ");
				if (!(Tls.Q(attr.o))) {
					xml.lT("style=\"").lT(attr.o).lT("\" ");
				}
				if (!(Tls.Q(attr.dwx))) {
					xml.lT("xs:type=\"").lT(attr.dwx).lT("\" ");
				}
				if (!(Tls.Q(attr.x))) {
					xml.lT("other=\"").lT(attr.x).lT("\" ");
				}
				if (!(Tls.Q(attr.k))) {
					xml.lT("alias=\"").lT(attr.k).lT("\" ");
				}
				if (!(Tls.Q(attr.n))) {
					xml.lT("properties=\"").lT(attr.n).lT("\" ");
				}
				if (!(Tls.Q(attr.W))) {
					xml.lT("columnsize=\"").lT(attr.W).lT("\" ");
				}
				if (!(Tls.Q(attr.H))) {
					xml.lT("scale=\"").lT(attr.H).lT("\" ");
				}
				if (!(Tls.Q(attr.i))) {
					xml.lT("precision=\"").lT(attr.i).lT("\" ");
				}
				if (!(Tls.Q(attr.t))) {
					xml.lT("reference=\"").lT(attr.t).lT("\" ");
				}
				if (!(Tls.Q(attr.R))) {
					xml.lT("default=\"").lT(Tls.C(attr.R)).lT("\" ");
				}
				if (attr.dwy) {
					xml.lT("key=\"true\" ");
				}
				if (attr.dwz) {
					xml.lT("readonly=\"true\" ");
				}
				if (attr.A != null && attr.A.B() > 0) {
					xml.lT("values=\"");
					for (int m = 0; m < attr.A.B(); m++) {
						if (m != 0) {
							xml.lT(",");
						}
						xml.lT(Tls.C((string)attr.A.A(m)));
					}

					xml.lT("\" ");
				}
				xml.lT("required=\"").lT(attr.E ? "True" : "False")
					.lT("\" ");
				xml.lT("/>\n");
			}

			for (int o = 0; o < L.B(); o++) {
				Tlk output = (Tlk)L.A(o);
				xml.lT("<output name=\"").lT(output.u).lT("\" ");
				if (!(Tls.Q(output.dwx))) {
					xml.lT("xs:type=\"").lT(output.dwx).lT("\" ");
				}
				if (!(Tls.Q(output.b))) {
					xml.lT("group=\"").lT(output.b).lT("\" ");
				}
				if (!(Tls.Q(output.W))) {
					xml.lT("columnsize=\"").lT(output.W).lT("\" ");
				}
				if (!(Tls.Q(output.i))) {
					xml.lT("precision=\"").lT(output.i).lT("\" ");
				}
				if (!(Tls.Q(output.x))) {
					xml.lT("other=\"").lT(output.x).lT("\" ");
				}
				if (!(Tls.Q(output.k))) {
					xml.lT("alias=\"").lT(output.k).lT("\" ");
				}
				xml.lT("description=\"").lT(output.Q).lT("\"/>\n");
			}

			xml.lT("</").lT(TNm.O(keywordPrefix, "info")).lT(">");
			return xml.ToString();
		}

		/// <summary>
		/// Parses 'name=value' pieces that dEU.E yields for ';' into a map with trimmed,
		/// lower-cased names and trimmed values; pieces without '=' are dropped and 'x=' gives an
		/// empty value. For 'Opt = 1;flag' only opt maps to 1. Returns null when Tls.Q holds for
		/// options.
		/// </summary>
		private dQB<string, string> ParseCompileOptions(string options) {
			if (!Tls.Q(options)) {
				dQB<string, string> parsed = new dQB<string, string>();
				string[] parts = dEU.E(options, ";");
				foreach (string part in parts) {
					if (!Tls.Q(part)) {
						string name = "";
						string value = "";
						int separator = part.IndexOf('=');
						if (separator > -1) {
							name = dEU.L(part, 0, separator).Trim();
							if (separator + 1 < part.Length) {
								value = dEU.s(part, separator + 1).Trim();
							}
							parsed.R(name.ToLower(), value);
						}
					}
				}
				return parsed;
			}
			return null;
		}

		/// <summary>
		/// Looks the lower-cased name up in compileOptions; returns null when no options were
		/// parsed, when Tls.Q holds for f, or when the key is absent.
		/// </summary>
		public string i(string f) {
			if (compileOptions != null && !Tls.Q(f) && compileOptions.ContainsKey(f.ToLower())) {
				return compileOptions.A(f.ToLower());
			}
			return null;
		}

		/// <summary>
		/// Returns g only when i yields null; an option set to empty text is returned as empty.
		/// </summary>
		public string P(string f, string g) {
			string value = i(f);
			if (value != null) { return value; }
			return g;
		}

		/// <summary>
		/// Keeps the previous ecx when f is null or empty.
		/// </summary>
		public void t(string f) {
			if (f != null && !f.Equals("")) {
				ecx = f;
			}
		}

		/// <summary>
		/// Registers g as the script for each comma-separated method name in f, after oCm.Af on
		/// each name; the first script registered for a method stays and later ones are ignored.
		/// Nothing changes when oCm.Ah(f) holds, g is null or no names result.
		/// </summary>
		public void t(string f, TXs g) {
			if (oCm.Ah(f) || g == null) {
				return;
			}
			string[] methods = oCm.RH(f, true, ",");
			if (methods.Length == 0) {
				return;
			}
			if (methodScripts == null) {
				methodScripts = new dQB<string, TXs>();
			}
			for (int i = 0; i < methods.Length; i++) {
				string method = oCm.Af(methods[i]);
				if (!methodScripts.ContainsKey(method)) {
					methodScripts.R(method, g);
				}
			}
		}

		public string cy() {
			return ecx;
		}

		public string cE() {
			return keywordPrefix;
		}

		/// <summary>
		/// Null values and values under 7 characters pass, since neither marker fits in fewer
		/// ('&lt;script' and '&lt;iframe' are exactly 7). Longer values go through Tls.H and fail
		/// if the result contains either marker; Contains here is ordinal and case-sensitive.
		/// </summary>
		private static bool IsSafeValue(string value)
		{
			if (value == null || value.Length < 7)
			{
				return true;
			}
			value = Tls.H(value);
			return !value.Contains("<script") && !value.Contains("<iframe");
		}
	}
}
