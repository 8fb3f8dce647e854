using System;

using EvdeFen;
using EvdeFen.Sql;

namespace rxo240o {
	/// <summary>
	/// Adapter over the workbook engine. It tracks the current cell, caches the sheet list and
	/// named ranges, and applies the null and empty options to the values it reads.
	/// </summary>
	internal class WorkbookAdapter : IWorkbook, IReadWriteEngineListener {
		private ReadWriteWorkbookEngine workbook;

		private WorkbookOptions settings;

		private int column;

		private int row;

		private NJv[] sheets;

		private Jfg<string, string> namedRanges;

		private bool detectByColumnFormat;

		public WorkbookAdapter(ReadWriteWorkbookEngine workbook, WorkbookOptions settings)
		{
			this.workbook = workbook;
			this.settings = settings;
			detectByColumnFormat = settings.g == -1;
			Configure();
		}

		public void gR()
		{
			if (settings.F)
			{
				workbook.p((System.IO.Stream)settings.drx);
				// A stream source is loaded with an empty path, so there is no file to save back
				// to.
				workbook.o("");
			}
			else
			{
				workbook.o(settings.S);
			}
		}

		public void gA()
		{
			workbook.V("ResetWorkbook");
			workbook.Dispose();
			if (settings.F)
			{
				System.IO.Stream stream = (System.IO.Stream)settings.drx;
				try
				{
					stream.Close();
				}
				catch (Exception)
				{
				}
			}
		}

		public void UU(bool overwrite)
		{
			EnsureWritable();
			workbook.L(overwrite || settings.L);
			workbook.s(settings.S);
		}

		public void UR(string sheet)
		{
			EnsureWritable();
			// For an existing file the new sheet is added after the last sheet; for a new file the
			// first sheet is renamed instead.
			if (PY.E(settings.S))
			{
				int index = workbook.n();
				workbook.H(index);
				workbook.G(index);
			}
			else
			{
				workbook.G(0);
			}

			workbook.y(sheet);
		}

		public void UA(string sheet)
		{
			EnsureWritable();
			UO(sheet);
			workbook.m();
		}

		/// <summary>
		/// The sheet list is cached on first use and is not refreshed after sheets are added or
		/// dropped.
		/// </summary>
		public NJv[] gx()
		{
			if (sheets != null)
			{
				return sheets;
			}

			int count = workbook.n();
			sheets = new NJv[count];
			for (int i = 0; i < count; i++)
			{
				workbook.G(i);
				NJv info = new NJv();
				info.W = workbook.u();
				info.H = workbook.V();
				info.i = !workbook.r();
				sheets[i] = info;
			}

			return sheets;
		}

		public Jfg<string, string> gO()
		{
			if (namedRanges != null)
			{
				return namedRanges;
			}

			namedRanges = new Jfg<string, string>();
			string list = workbook.V("ListNamedRanges");
			if (!PY.FM(list))
			{
				string[] entries = PY.Jb(list, ";");
				for (int i = 0; i < entries.Length; i++)
				{
					string[] pair = PY.Jb(entries[i], "=");
					// Entries that do not form a name=target pair, and ranges whose target refers
					// to "#REF!", are skipped.
					if (pair.Length != 2 || pair[1].Contains("#REF!"))
					{
						continue;
					}
					string name = PY.Fa(pair[0]);
					namedRanges.y(name, pair[1]);
				}
			}

			return namedRanges;
		}

		public string Ux(string name)
		{
			string result = workbook.V("NamedRange=" + name);
			return result;
		}

		public string gT()
		{
			string result = workbook.V("RefDimension");
			return result;
		}

		public int gB()
		{
			int result = column;
			return result;
		}

		public int gZ()
		{
			int result = row;
			return result;
		}

		/// <summary>
		/// Order matters: calculation errors become null first, so the null-as-empty option then
		/// applies to them. Values listed as null values become empty or null depending on that
		/// option.
		/// </summary>
		public string UT(string name)
		{
			string value = workbook.E();
			if (settings.drz && CellReferences.H(workbook.a(), value))
			{
				value = null;
			}

			if (value == null)
			{
				if (settings.a)
				{
					value = "";
				}
			}
			else if (value.Equals(""))
			{
				if (settings.dry)
				{
					value = null;
				}
			}
			else if (PY.EU(settings.dsa, value))
			{
				if (settings.a)
				{
					value = "";
				}
				else
				{
					value = null;
				}
			}
			else
			{
				bool isDate = PY.Er(workbook.V("numberFormatCategory"), "Date&Time");
				string columnType = NMg.o(workbook.u(column), isDate);
				string cellType = NMg.o(workbook.X(), isDate);
				// A numeric cell in a string-typed column is formatted with the configured culture
				// before the final conversion.
				if (detectByColumnFormat && PY.Er(cellType, "double") && PY.Er(columnType, "string"))
				{
					value = NMg.d(value, settings.x);
				}

				value = NMg.b(value, UM(), c(), System.Globalization.CultureInfo.InvariantCulture);
			}

			return value;
		}

		public string UQ()
		{
			string value = workbook.c();
			if (settings.drz && CellReferences.H(workbook.a(), value))
			{
				value = null;
			}

			if (value == null)
			{
				if (settings.a)
				{
					value = "";
				}
			}
			else if (value.Trim().Equals(""))
			{
				if (settings.dry)
				{
					value = null;
				}
			}
			else
			{
				bool isDate = PY.Er(workbook.V("numberFormatCategory"), "Date&Time");
				string columnType = NMg.o(workbook.u(column), isDate);
				string cellType = NMg.o(workbook.X(), isDate);
				if (detectByColumnFormat && PY.Er(cellType, "double") && PY.Er(columnType, "string"))
				{
					value = NMg.d(value, settings.x);
				}

				value = NMg.b(value, UM(), c(), System.Globalization.CultureInfo.InvariantCulture);
			}

			return value;
		}

		public string UM()
		{
			string result = NMg.o(detectByColumnFormat ? workbook.u(column) : workbook.X(), PY.Er(workbook.V("numberFormatCategory"), "Date&Time"));
			return result;
		}

		/// <summary>
		/// Selects a single cell at the current row and column; setting the column does the same.
		/// </summary>
		public void UB(int value)
		{
			row = value;
			workbook.c(row, column, 1, 1);
		}

		public void UZ(int value)
		{
			column = value;
			workbook.c(row, column, 1, 1);
		}

		public void RQ(string value)
		{
			EnsureWritable();
			workbook.c(value);
		}

		public void RM(string value)
		{
			EnsureWritable();
			workbook.d(NMg.j(value));
		}

		public void RJ(string value)
		{
			EnsureWritable();
			workbook.t(value);
		}

		public void Ri(string value)
		{
			EnsureWritable();
			workbook.q(column, value);
		}

		public void UJ()
		{
			workbook.q();
		}

		public void Yh(int start, int count)
		{
			EnsureWritable();
			workbook.y(start, count);
		}

		public void YC(int start, int count)
		{
			EnsureWritable();
			workbook.n(start, count);
		}

		public void Yf(int start, int count)
		{
			EnsureWritable();
			workbook.a(start, count);
		}

		public void YP(int start, int count)
		{
			EnsureWritable();
			workbook.H(start, count);
		}

		public void UO(string sheet)
		{
			NJv[] list = gx();
			int index = -1;
			for (int i = 0; i < list.Length; i++)
			{
				if (PY.Er(sheet, list[i].H))
				{
					index = i;
					break;
				}
			}

			if (index == -1)
			{
				throw LocalizedMessageTable.m("ExcelException", "Sheet is invalid: {0}", sheet);
			}

			workbook.G(index);
			// Each sheet selection resets null reading to false; the null and empty options are
			// applied to values after they are read.
			workbook.V("ReadNullAsEmpty=false");
			workbook.V("LoadSelectedSheet");
		}

		/// <summary>
		/// Any failure while reading the 1904 date setting is treated as the 1900 date system.
		/// </summary>
		public bool c()
		{
			try
			{
				bool result = PY.Eb(workbook.V("Use1904Dates"), false);
				return result;
			}
			catch (Exception)
			{
				bool result = false;
				return result;
			}
		}

		public void YY(int start, int count)
		{
			EnsureWritable();
			workbook.p(start, count);
		}

		public void Ye(int index, string error)
		{
			if (settings.D != null)
			{
				settings.D.Log(MessageLevel.VERBOSE, ExcelLogModule.wf, "Formula Error: {0}", error);
			}
		}

		public void NT(string name, string parameter, string[] arguments)
		{
			if (settings.D != null)
			{
				settings.D.Log(MessageLevel.VERBOSE, ExcelLogModule.wf, "Custom function: {0}, function parameter: {1}", name, parameter);
			}
		}

		private void EnsureWritable()
		{
			// Stream sources are read-only; every write and save goes through this check.
			if (settings.F)
			{
				throw LocalizedMessageTable.m("ExcelException", "The stream data could not be modified");
			}
		}

		private void Configure()
		{
			workbook.k(this);
			// When the file is not to be closed, it is kept after saving.
			workbook.V("DeleteOnSave=" + !settings.J);
			SetLoadAllSheets(settings.R);
			SetIgnoreCalculationErrors(settings.drz);
		}

		private void SetLoadAllSheets(bool enabled)
		{
			if (enabled)
			{
				workbook.V("LoadAllSheet=true");
			}
			else
			{
				workbook.V("LoadAllSheet=false");
			}
		}

		private void SetIgnoreCalculationErrors(bool enabled)
		{
			if (enabled)
			{
				workbook.V("IgnoreCalculationErrors=true");
			}
			else
			{
				workbook.V("IgnoreCalculationErrors=false");
			}
		}
	}
}
