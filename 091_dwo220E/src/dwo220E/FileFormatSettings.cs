/*
 * Gathers the read options for one table from an item's attributes into public fields, with a
 * default for each one. A schema description built for the file's location can then replace the
 * delimiter, fixed-width flag, row scan depth, header flag and charset. E(string) turns the FMT
 * value into the delimiter string the parser uses, and J gives the column widths in fixed-width
 * mode.
 */
using System;
using MelmeTro;
using EvdeFen.Sql;

namespace dwo220E
{
	internal class FileFormatSettings
	{
		public Px t;
		public string W;
		public string m;
		public bool f;
		public bool k;
		public string l;
		public string B;
		public int dba;
		public int u;
		public int j;
		public bool x;
		public int V;
		public bool dbb;
		public SchemaIniFile e;
		public bool U;
		public string R;
		public bool b;
		public string dbc;
		public bool N;
		public string I;
		public bool y;
		public string S;
		public bool d;
		public string D;
		public bool r;
		public char Q;
		public char dbd;
		public bool dbe;
		public bool dbf;
		public string dbg;
		public bool g;
		public int dbh;
		public bool A;
		public string dbi;
		public bool H;
		public int dbj;
		public bool O;
		public string X;
		public bool c;

		/// <summary>
		/// Instances come only from F or E.
		/// </summary>
		private FileFormatSettings()
		{
		}

		public static FileFormatSettings F(MelmeTro.MIRORELContext context, MelmeTro.MIRORELItem item, ConnectionStateStore source)
		{
			FileFormatSettings settings = E(context, item, item.GetAttr("TableName"), source);
			return settings;
		}

		public static FileFormatSettings E(MelmeTro.MIRORELContext context, MelmeTro.MIRORELItem item, string tableName, ConnectionStateStore source)
		{
			FileFormatSettings settings = new FileFormatSettings();
			string charset = item.GetAttr("Charset");
			if (Vn.cm(charset))
			{
				charset = "utf-8";
			}
			settings.t = new Px(charset);
			settings.B = item.GetAttr("logFile");
			settings.l = item.GetAttr("URI");
			settings.k = Vn.Oc(item.GetAttr("IncludeEmptyHeaders"), false);
			settings.dbb = Vn.Oc(item.GetAttr("pushrowsnext"), false);
			settings.f = Vn.Oc(item.GetAttr("HDR"), false);
			settings.U = Vn.Oc(item.GetAttr("userownumbers"), false);
			settings.u = Vn.OJ(item.GetAttr("rowScanDepth"), 1000);
			settings.dba = Vn.OJ(item.GetAttr("verbosity"), 3);
			settings.V = Vn.OJ(item.GetAttr("limit"), -1);
			settings.j = Vn.OJ(item.GetAttr("skipTop"), 0);
			settings.x = Vn.Oc(item.GetAttr("skipHeaderComments"), false);
			settings.R = Vn.Or(item.GetAttr("secondarypath"), null);
			settings.y = Vn.Oc(item.GetAttr("IncludeSubDirectories"), false);
			settings.dbh = Vn.OJ(item.GetAttr("DirectoryRetrievalDepth"), -1);
			settings.b = Vn.Oc(item.GetAttr("ColumnsFromRSD"), false);
			settings.dbc = Vn.Or(item.GetAttr("Method"), "GET");
			settings.I = Vn.Or(item.GetAttr("Data"), "");
			settings.S = Vn.Or(item.GetAttr("IncludeFiles"), "CSV,TXT,TAB");
			settings.A = Vn.Oc(item.GetAttr("ExcludeFileExtensions"), false);
			settings.D = Vn.Or(item.GetAttr("MetadataDiscoveryURI"), "");
			settings.r = Vn.Oc(item.GetAttr("AggregateFiles"), false);
			settings.d = Vn.Oc(item.GetAttr("IncludeResourceColumns"), false);
			// Only the first character is taken, so the NONE case is handled separately below.
			settings.Q = Vn.Or(item.GetAttr("QuoteCharacter"), "\"")[0];
			settings.dbd = Vn.Or(item.GetAttr("QuoteEscapeCharacter"), "\0")[0];
			settings.dbe = Vn.Oc(item.GetAttr("PushEmptyValuesAsNull"), false);
			settings.dbf = Vn.Oc(item.GetAttr("PushNullTextAsNull"), false);
			settings.dbg = Vn.Or(item.GetAttr("NullValues"), "");
			settings.g = Vn.Oc(item.GetAttr("IgnoreBlankRows"), false);
			settings.H = Vn.Oc(item.GetAttr("IgnoreIncompleteRows"), false);
			settings.dbi = Vn.Or(item.GetAttr("PathSeparator"), "_");
			settings.dbj = Vn.OJ(item.GetAttr("MaxCellLength"), -1);
			settings.O = Vn.Oc(item.GetAttr("TrimSpaces"), false);
			settings.X = Vn.Or(item.GetAttr("BatchNamingConvention"), "Timestamp_BatchNumber");
			settings.c = Vn.Oc(item.GetAttr("CreateBatchFolder"), true);
			// Without this check, NONE would have set the quote character to 'N'; it is replaced
			// with '\0'.
			if (Vn.OQ(Vn.Or(item.GetAttr("QuoteCharacter"), "\""), "NONE"))
			{
				settings.Q = '\0';
			}
			settings.W = E(item.GetAttr("FMT"));
			settings.m = Vn.Or(item.GetAttr("RowDelimiter"), null);
			bool skipSchemaIni = Vn.Oc(item.GetAttr("SkipSchemaIni"), false);
			if (!skipSchemaIni)
			{
				string schemaIniLocation = item.GetAttr("schemaIniLocation");
				string location = settings.l;
				rg connection = (rg)context.GetObject("connection");
				// When files are aggregated, the schema is looked up at a location from FuS.X
				// instead of the URI.
				if (settings.r)
				{
					location = FuS.X((IDataConnection)connection, item);
				}
				SchemaIniFile schema = new SchemaIniFile(location, schemaIniLocation, tableName, source, connection, settings.r, settings.S);
				// The schema is stored only when both checks pass. Otherwise e stays null, and the
				// reader falls back to header or input column names.
				if (schema.m(context, item) && schema.E())
				{
					settings.W = schema.k();
					settings.N = schema.G();
					settings.e = schema;
				}
				// -1 means the schema gave no scan depth, so the attribute value or 1000 stays.
				if (schema.L() != -1)
				{
					settings.u = schema.L();
				}
				if (schema.X())
				{
					settings.f = schema.J();
				}
				if (schema.h())
				{
					settings.t = new Px(schema.F());
				}
			}
			// The baseuri fallback comes after the schema lookup, so that lookup saw the
			// unmodified URI.
			if (Vn.cm(settings.l))
			{
				settings.l = item.GetAttr("baseuri");
			}
			return settings;
		}

		public int[] J()
		{
			// Returns null unless the fixed-width flag was set from the schema. Widths default to
			// 0 when columnsize is missing.
			if (!N)
			{
				return null;
			}
			Ogr<MelmeTro.MIRORELItem> columns = e.b();
			int[] sizes = new int[columns.xt()];
			for (int index = 0; index < columns.xt(); index++)
			{
				sizes[index] = Vn.OJ(columns.fe(index).GetAttr("columnsize"), 0);
			}
			return sizes;
		}

		public static string E(string format)
		{
			string delimiter = ",";
			if (Vn.cm(format))
			{
				return delimiter;
			}
			string lower = format.ToLower();
			// Named formats map to a comma, a tab or the marker string FixedLength. Any
			// unrecognised text is returned as the delimiter itself.
			if (Vn.OQ(format, "CSVDelimited"))
			{
				delimiter = ",";
			}
			else if (Vn.OQ(format, "TabDelimited"))
			{
				delimiter = "\t";
			}
			else if (Vn.OQ(format, "FixedLength"))
			{
				delimiter = "FixedLength";
			}
			else if ((lower.StartsWith("delimiter(") || lower.StartsWith("delimited(")) && lower.EndsWith(")"))
			{
				int start = format.IndexOf("(") + 1;
				int end = format.Length - 1;
				// For "Delimited()", '(' is at 9, so start and end are both 10 and the exception
				// is thrown.
				if (start - end == 0)
				{
					throw new MelmeTro.MIRORELException("300", "Please pass the delimiter between the parenthesis. For eg. Delimited(|) or delimiter(|).");
				}
				delimiter = Enw.F(format, format.IndexOf("(") + 1, format.Length - 1);
			}
			else if (format.StartsWith("0x"))
			{
				// Each two-character hex pair after 0x becomes one character; for example, 0x7C
				// gives char 124.
				string hex = Enw.U(format, 2);
				Ena builder = new Ena();
				for (int index = 0; index < hex.Length; index += 2)
				{
					string pair = Enw.F(hex, index, index + 2);
					char character = (char)int.Parse(pair, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
					builder.VY(character);
				}
				delimiter = builder.ToString();
			}
			else
			{
				delimiter = format ?? "";
			}
			return delimiter;
		}
	}
}
