using System;
using System.Globalization;

using System.IO;

namespace rxo240o {
	internal class WorkbookOperationBase {
		public static string[] x = { ".xlsx", ".xlsm" };
		protected static OpenWorkbooks j = new OpenWorkbooks();

		protected static bool y(OperationContext context)
		{
			object file = context.vD("file");
			bool result = file is Stream;
			
			return result;
		}

		/// <summary>
		/// Makes every name unique without regard to case by appending a counter to repeats; the
		/// array is changed in place and also returned. Example: { "Id", "id", "ID" } becomes {
		/// "Id", "id1", "ID2" }.
		/// </summary>
		protected static string[] E(string[] names)
		{
			NJY<string, string> seen = new NJY<string, string>();
			for (int i = 0; i < names.Length; i++)
			{
				string name = names[i];
				string key = name.ToLower();
				int suffix = 0;
				while (seen.m(key))
				{
					// The counter keeps growing from the same base name, so a name that already
					// ends in a digit can still be suffixed again.
					key = name.ToLower() + (++suffix);
				}
				if (suffix > 0)
				{
					name += suffix;
				}
				names[i] = name;
				seen.y(name.ToLower(), "");
			}
			
			return names;
		}

		/// <summary>
		/// Builds the connection settings from the context; a "file" value that is a Stream takes
		/// precedence over a path.
		/// </summary>
		protected static WorkbookOptions G(OperationContext context)
		{
			WorkbookOptions settings = new WorkbookOptions();
			ReadHeaderLocations(context, settings);
			ReadTypeDetection(context, settings);

			object file = context.vD("file");
			if (file is Stream)
			{
				settings.F = true;
				settings.S = null;
				settings.drx = file;
			}
			else
			{
				settings.F = false;
				settings.S = context.vh("file");
				settings.drx = null;
			}

			// CloseFile defaults to true here, while the operations that save read it with a
			// default of false.
			settings.J = PY.Eb(context.vh("CloseFile"), true);
			settings.w = a(context, "logfile", "");
			settings.D = (EvdeFen.Sql.ILogger)context.vD("logger");
			settings.L = PY.Eb(context.vh("overwrite"), false);
			settings.dry = false;
			settings.a = false;
			string emptyValueMode = context.vh("emptyvaluemode");
			if (!PY.FM(emptyValueMode) && emptyValueMode.ToLower().Equals("readasnull"))
			{
				settings.dry = true;
			}

			string nullValueMode = context.vh("nullvaluemode");
			if (!PY.FM(nullValueMode) && nullValueMode.ToLower().Equals("readasempty"))
			{
				settings.a = true;
			}

			settings.drz = PY.Eb(context.vh("ignorecalcerror"), false);
			settings.R = false;
			if (PY.Eb(context.vh("hascrosssheetreferences"), false))
			{
				settings.R = true;
			}

			settings.x = ResolveCulture(context.vh("Culture"), CultureInfo.InvariantCulture);
			settings.B = context.vh("Dimension");
			settings.dsa = PY.Ja(context.vh("NullValues"), ',');

			return settings;
		}

		/// <summary>
		/// A key given without a value is stored under "default_property_key_name" with the key
		/// itself as the value, so a bare "top" acts as the default for every sheet.
		/// </summary>
		protected static Jfg<string, string> I(string value)
		{
			Jfg<string, string> properties = new Jfg<string, string>();
			if (PY.FM(value))
			{
				return properties;
			}

			ObjectList keys = new ObjectList();
			ObjectList values = new ObjectList();
			PY.pW(value, keys, values);
			for (int i = 0; i < keys.s(); i++)
			{
				string key = PY.FX((string)keys.V(i));
				string propertyValue = (string)values.V(i);
				if (PY.FM(propertyValue))
				{
					properties.y("default_property_key_name", key);
				}
				else
				{
					properties.y(key, propertyValue);
				}
			}

			return properties;
		}

		protected static TypedList<ColumnDescription> H(string sheet, ExcelWorkbook workbook)
		{
			try
			{
				workbook.X();
				ExcelWorksheet table = r(workbook, sheet);
				return table.u();
			}
			catch (Exception ex)
			{
				throw new hU("Core", PY.gs(ex), ex);
			}
		}

		/// <summary>
		/// Returns one slot per column; columns not named in the list stay null. The values list is
		/// indexed by the position of the name, so it must have at least as many entries as the
		/// names list.
		/// </summary>
		protected static string[] H(string[] columns, string names, string values)
		{
			string[] result = new string[columns.Length];
			if (!PY.FM(names))
			{
				string[] nameList = PY.Jb(names, ";");
				string[] valueList = PY.Jb(values, ";");
				if (nameList != null)
				{
					for (int i = 0; i < nameList.Length; i++)
					{
						string name = nameList[i];
						for (int k = 0; k < columns.Length; k++)
						{
							if (PY.Er(name, columns[k]))
							{
								result[k] = valueList[i];
								break;
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// A column that is not a field and is not "RowId" is resolved by name through the table;
		/// "RowId" with no matching field keeps index 0.
		/// </summary>
		protected static int[] E(ExcelWorksheet table, string[] columns)
		{
			if (columns == null)
			{
				return new int[0];
			}
			TypedList<ColumnDescription> fields = table.u();
			int[] indexes = new int[columns.Length];
			bool found = false;
			for (int i = 0; i < columns.Length; i++)
			{
				found = false;
				for (int k = 0; k < fields.y(); k++)
				{
					ColumnDescription field = fields.b(k);
					if (PY.Er(field.s, columns[i]))
					{
						indexes[i] = field.C;
						found = true;
						break;
					}
				}
				if (!found && !PY.Er("RowId", columns[i]))
				{
					indexes[i] = table.t(columns[i]);
				}
			}
			return indexes;
		}

		protected static string[] s(OperationContext context, string name)
		{
			OperationRecord inputs = context.vv();
			int count = inputs.vA(name);
			string[] values = new string[count];
			for (int i = 0; i < count; i++)
			{
				string value = inputs.fg(name, i);
				if ((object)value != NullMarker.y)
				{
					values[i] = inputs.fg(name, i);
				}
			}
			return values;
		}

		/// <summary>
		/// A "sheet#range" reference is split directly; otherwise the reference is tried as a named
		/// range of the form "Sheet!$A$1:$B$2", with "$" stripped from the range part. If neither
		/// applies, the whole reference is taken as the sheet name with an empty range.
		/// </summary>
		protected static string[] V(ExcelWorkbook workbook, string reference)
		{
			string sheet = reference;
			string range = "";
			int index = -1;
			if ((index = reference.IndexOf('#')) > -1)
			{
				sheet = StringUtil.X(reference, 0, index);
				range = StringUtil.o(reference, index + 1);
			}
			else
			{
				string namedRange = workbook.r(reference);
				if (!PY.FM(namedRange))
				{
					index = namedRange.IndexOf("!");
					if (index > 0)
					{
						sheet = StringUtil.X(namedRange, 0, index);
						sheet = CellReferences.V(sheet);
						range = PY.pX(StringUtil.o(namedRange, index + 1), "$", "");
					}
				}
			}
			return new string[2] { sheet, range };
		}

		protected static ExcelWorksheet r(ExcelWorkbook workbook, string reference)
		{
			string[] parts = V(workbook, reference);
			string sheet = parts[0];
			ExcelWorksheet table = workbook.a(sheet);
			if (!PY.FM(parts[1]))
			{
				table.k(parts[1]);
			}
			return table;
		}

		protected static int H(int value)
		{
			int result = value + 1;
			return result;
		}

		protected static int F(int value)
		{
			int result = value - 1;
			return result;
		}

		/// <summary>
		/// A column index of -1 marks a value that has no target cell and is skipped.
		/// </summary>
		protected void t(CellReaderBase cells, int row, int[] columns, string[] values, string[] formats, bool allowFormulas)
		{
			cells.Rh(row);
			for (int i = 0; i < columns.Length; i++)
			{
				if (columns[i] == -1)
				{
					continue;
				}
				cells.RS(columns[i]);
				// A leading "=" is written as a formula only when allowFormulas is set; otherwise
				// it is stored as plain text.
				if (values[i] != null && values[i].StartsWith("=") && allowFormulas)
				{
					cells.RP(values[i].Substring(1));
					continue;
				}
				string type;
				if (formats != null && formats.Length > i)
				{
					// Format codes are parsed with 16 as the fallback, which maps to "string".
					int format = PY.EO(formats[i], 16);
					type = MapFormatToType(format);
				}
				else
				{
					type = "string";
				}
				cells.Rf(type);
				cells.RC(values[i]);
			}
		}

		protected static string a(OperationContext context, string name, string defaultValue)
		{
			string value = context.vh(name);
			if (PY.FM(value))
			{
				value = defaultValue;
			}
			return value;
		}

		/// <summary>
		/// Unknown location words leave the default of vertical with no header. "nonevertical" sets
		/// a horizontal orientation despite its name.
		/// </summary>
		private static void ReadHeaderLocations(OperationContext context, WorkbookOptions settings)
		{
			Jfg<string, string> locations = I(a(context, "headerlocation", "NONE"));
			JZh keys = locations.p();
			settings.o = "vertical";
			settings.U = false;
			settings.drw = new Jfg<string, bool>();
			settings.N = new Jfg<string, string>();
			while (keys.WD())
			{
				string key = PY.Fa((string)keys.We());
				if (!locations.ContainsKey(key))
				{
					continue;
				}
				string location = locations.y(key).ToLower();
				bool hasHeader = false;
				string orientation = "vertical";
				if (location.CompareTo("top") == 0)
				{
					orientation = "vertical";
					hasHeader = true;
				}
				else if (location.CompareTo("none") == 0)
				{
					orientation = "vertical";
					hasHeader = false;
				}
				else if (location.CompareTo("left") == 0)
				{
					orientation = "horizontal";
					hasHeader = true;
				}
				else if (location.CompareTo("nonevertical") == 0)
				{
					orientation = "horizontal";
					hasHeader = false;
				}
				if (PY.Er("default_property_key_name", key))
				{
					settings.o = orientation;
					settings.U = hasHeader;
				}
				else
				{
					settings.drw.y(key, hasHeader);
					settings.N.y(key, orientation);
				}
			}
		}

		private static void ReadTypeDetection(OperationContext context, WorkbookOptions settings)
		{
			// -1 means type detection by column format, 0 means no detection, and a positive value
			// is a row scan depth.
			settings.g = -1;
			string scheme = a(context, "typedetectionscheme", "");
			if (!PY.FM(scheme))
			{
				if (PY.Er(scheme, "none"))
				{
					settings.g = 0;
				}
				else if (PY.Er(scheme, "rowscan"))
				{
					// A missing or unreadable scan depth falls back to -1, which means
					// column-format detection.
					settings.g = PY.EO(context.vh("rowScandepth"), -1);
				}
				else if (PY.Er(scheme, "columnformat"))
				{
					settings.g = -1;
				}
			}
		}

		private static CultureInfo ResolveCulture(string name, CultureInfo defaultCulture)
		{
			if (!PY.FM(name))
			{
				if (StringUtil.n(name, "Current"))
				{
					return CultureInfo.CurrentCulture;
				}
				if (name.ToLowerInvariant().Equals("invariant"))
				{
					return CultureInfo.InvariantCulture;
				}
				return CultureInfo.GetCultureInfo(name);
			}
			return defaultCulture;
		}

		private static string MapFormatToType(int format)
		{
			switch (format)
			{
				case 16:
					return "string";
				case 7:
				case 8:
				case 10:
				case 11:
				case 12:
				case 14:
				case 15:
					return "double";
				case 3:
					return "bool";
				case 5:
				case 6:
				case 17:
					return "datetime";
				default:
					return "string";
			}
		}
	}
}
