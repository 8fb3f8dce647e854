using System;
using EvdeFen;
using EvdeFen.Sql;
using rxo240o;

namespace rxo240o
{
	internal class RemoteFileStore : IFileStore
	{
		private RemoteSourceSettings remote;

		public RemoteFileStore(DataConnectionBase a, OperationContext context)
		{
			OperationRecord settings = context.vg();
			RemoteSourceHelpers.d(context, settings, a);
			remote = new RemoteSourceSettings(context, settings);
		}

		public MJO<WorkbookFile> K(string file, StorageLocation location, bool includeSubdirectories, bool aggregateFiles, int depth, string separator)
		{
			if (aggregateFiles)
			{
				throw new hU("RemoteFile", "The Aggregate Files is not supported for cloud sources.");
			}
			string path = remote.V();
			MJO<WorkbookFile> files = new MJO<WorkbookFile>();
			IRemoteStorageClient client = null;
			try
			{
				if (IsExcelFile(file))
				{
					files.Add(new WorkbookFile(PY.F(path), path, null, location));
					return files;
				}
				remote.X("IncludeSubdirectories", string.Concat(includeSubdirectories));
				remote.X("DirectoryRetrievalDepth", string.Concat(depth));
				client = RemoteStorageClients.w().a(remote);
				ListFiles(new StorageEntry(location, path), client, separator, files);
			}
			catch (Exception inner)
			{
				throw new hU("RemoteFile", PY.GO("Excel file [{0}] does not exist or the driver does not have access to the specified path [{0}].", file), inner);
			}
			finally
			{
				if (client != null)
				{
					client.Nx();
				}
			}
			return files;
		}

		public void Yg(WorkbookFile file, WorkbookOptions options)
		{
			throw new hU("RemoteFile", "The [{0}] operation is not supported for cloud sources.");
		}

		public void Re(WorkbookFile file)
		{
			if (file.J == null)
			{
				Download(file);
			}
			if (file.drr == null)
			{
				file.drr = new StreamedWorkbookFile(file.J);
			}
		}

		public void RD(WorkbookFile file)
		{
			if (file == null)
			{
				return;
			}
			try
			{
				if (file.drr != null)
				{
					file.drr.o();
					file.drr = null;
				}
			}
			finally
			{
				if (file.J != null)
				{
					PY.JV(file.J);
					file.J = null;
				}
			}
		}

		private void ListFiles(StorageEntry folder, IRemoteStorageClient client, string separator, MJO<WorkbookFile> files)
		{
			StorageEntries listing = client.gW(folder);
			JZl<StorageEntry> entries = listing.E();
			try
			{
				while (entries.MoveNext())
				{
					StorageEntry entry = entries.Current;
					if (entry.y() && IsExcelFile(entry.k()) && !PY.m(entry.k(), "", false))
					{
						string fullPath = entry.t();
						string path = PY.pX(PY.pX(fullPath, FileSystemNames.z(), separator), "/", separator);
						files.Add(new WorkbookFile(path, entry.t(), null, entry.u()));
					}
				}
			}
			finally
			{
				if (entries != null)
				{
					((IDisposable)entries).Dispose();
				}
			}
		}

		private bool IsExcelFile(string name)
		{
			return PY.o(name, WorkbookFileManager.U[0], true) || PY.o(name, WorkbookFileManager.U[1], true);
		}

		private void Download(WorkbookFile file)
		{
			IDownloadTarget outputStream = null;
			IRemoteStorageClient client = null;
			try
			{
				string text = PY.b(PY.F(), PY.t() + ".xlsx");
				outputStream = new DownloadTargetFile(text, false);
				remote.t(outputStream);
				client = RemoteStorageClients.w().a(remote);
				StorageEntry source = new StorageEntry(file.drs, file.F, true);
				client.gv(source);
				file.J = text;
			}
			catch (Exception inner)
			{
				throw new hU("DownloadFile", PY.GO("Downloading the excel file failed. Error: {0}", PY.gs(inner)), inner);
			}
			finally
			{
				if (outputStream != null)
				{
					try
					{
						outputStream.Nx();
					}
					catch (Exception)
					{
					}
				}
				if (client != null)
				{
					client.Nx();
				}
			}
		}
	}

	internal class NJv
	{
		public int W;

		public string H;

		public bool i;

		public NJv()
		{
		}
	}

	internal class NJW : WorkbookOperationBase, IOperation
	{
		public string NO()
		{
			return "";
		}

		public void Ng(OperationContext context)
		{
			IDataConnection dataConnection = (IDataConnection)context.vD("connection");

			IFastWorkbookFile m_connection;
			try
			{
				m_connection = WorkbookOperationBase.j.m(dataConnection.GetConnectionProperty("_userconnection"), context);
			}
			catch (Exception e)
			{
				throw new hU("FastGetHeader", PY.gs(e));
			}

			NMg.k("sheet", context);

			string sheet = context.vh("sheet");
			SheetRowEnumerator tws = null;
			object[] names;
			SheetColumn[] columns;
			string attribute = dataConnection.GetConnectionProperty("Header");
			bool header = PY.Eb(attribute, true);
			string dimension = dataConnection.GetConnectionProperty("Dimension");
			bool ignoredimension = PY.Eb(dataConnection.GetConnectionProperty("IgnoreDimension"), false);
			bool ignorecalcerror = PY.Eb(dataConnection.GetConnectionProperty("ignorecalcerror"), false);
			bool stringDecode = PY.Eb(dataConnection.GetConnectionProperty("StringDecode"), false);
			bool EnableOleDbCompatibility = PY.Eb(dataConnection.GetConnectionProperty("EnableOleDbCompatibility"), false);
			string queryid = (string)context.vD("queryid");
			try
			{
				StreamingReaderOptions niO = new StreamingReaderOptions();
				niO.E = ignorecalcerror;
				niO.W = dimension;
				niO.H = ignoredimension;
				niO.j = stringDecode;
				niO.X = EnableOleDbCompatibility;
				tws = m_connection.b(queryid, sheet, niO);
				tws.Ug();
				tws.UU();
				names = tws.UK();
				columns = tws.Ul();
			}
			catch (Exception e)
			{
				throw new hU("FastGetHeader", PY.gs(e));
			}
			finally
			{
				if (tws != null)
				{
					try
					{
						tws.UR();
					}
					catch (Exception)
					{
					}
				}
			}
			context.Cx("ColumnName", "RowId");
			context.Cx("InternalColumnName", "RowId");
			context.Cx("DataTypeName", "int");
			context.Cx("IsKey", "true");
			context.Cx("IsReadOnly", "true");
			context.Cx("Description", "The auto generated primary key of the table");
			context.vU();
			for (int k = 1; k < columns.Length; k++)
			{
				SheetColumn nix = columns[k];
				if (header)
				{
					context.Cx("ColumnName", string.Concat(names[k]));
				}
				else
				{
					context.Cx("ColumnName", nix.k);
				}
				context.Cx("InternalColumnName", nix.k);
				context.Cx("DataTypeName", ValueKindNames.b(nix.q()));
				context.Cx("IsKey", "false");
				context.Cx("IsReadOnly", "false");
				context.Cx("Description", "The column is auto generated and mapped to a column in the worksheet");
				context.vU();
			}
		}
	}
	internal class ExcelWorksheet
	{
		private IWorkbook workbook;

		private WorkbookOptions options;

		private string sheetName;

		private CellReaderBase reader;

		private HeaderRowReader typeReader;

		private TypedList<ColumnDescription> columns;

		private bool initialized = false;

		private bool created = false;

		private string range = "";

		public ExcelWorksheet(string name, IWorkbook book, WorkbookOptions settings, bool isNew)
		{
			workbook = book;
			options = settings;
			sheetName = name;
			created = isNew;
		}

		public string I()
		{
			return sheetName;
		}

		public void k(string value)
		{
			range = value;
			initialized = false;
		}

		public string V()
		{
			return range;
		}

		public CellReaderBase a()
		{
			EnsureInitialized();
			return reader;
		}

		public void m()
		{
			EnsureInitialized();
			workbook.UO(sheetName);
			reader.Rh(reader.s.x);
			reader.RS(reader.s.f);
		}

		public TypedList<ColumnDescription> u()
		{
			EnsureInitialized();
			if (columns == null)
			{
				columns = new TypedList<ColumnDescription>();
				typeReader.RS(typeReader.s.f);
				typeReader.Rh(typeReader.s.x);
				do
				{
					columns.Add(ReadColumn(typeReader, options.g == 0));
				}
				while (typeReader.Ui());
				if (options.g > 0)
				{
					string[] types = DetectTypes(columns, options.g, !options.U);
					for (int i = 0; i < types.Length; i++)
					{
						columns.b(i).b = types[i];
					}
				}
			}
			return columns;
		}

		public int t(string name)
		{
			int num = typeReader.E(name);
			return num;
		}

		public void m(int row, int column)
		{
			EnsureInitialized();
			workbook.YY(row, column);
		}

		private ColumnDescription ReadColumn(HeaderRowReader source, bool asString)
		{
			ColumnDescription nJJ = new ColumnDescription();
			nJJ.N = source.US();
			nJJ.C = source.UN();
			nJJ.b = ((!asString) ? source.UC() : "string");
			nJJ.Q = source.RN(nJJ.b);
			if (nJJ.Q != null)
			{
				nJJ.Q = nJJ.Q.Trim();
			}
			nJJ.s = source.t(source.UN());
			return nJJ;
		}

		private string[] DetectTypes(TypedList<ColumnDescription> list, int rowCount, bool keepExisting)
		{
			string[] types = new string[list.y()];
			if (keepExisting)
			{
				for (int i = 0; i < types.Length; i++)
				{
					types[i] = list.b(i).b;
				}
			}
			reader.RS(reader.s.f);
			reader.Rh(reader.s.x);
			int row = reader.US();
			int rowsRead = 0;
			do
			{
				if (reader.RN("string") != null)
				{
					string type = reader.UC();
					if (row != reader.US())
					{
						rowsRead++;
					}
					row = reader.US();
					int index = reader.UN() - reader.s.f;
					if (PY.FM(types[index]))
					{
						types[index] = type;
					}
					else if (!PY.Er(types[index], type))
					{
						types[index] = "string";
					}
				}
			}
			while (reader.Ui() && rowsRead < rowCount);
			for (int j = 0; j < types.Length; j++)
			{
				if (types[j] == null)
				{
					types[j] = "string";
				}
			}
			return types;
		}

		private void EnsureInitialized()
		{
			if (!initialized)
			{
				Initialize();
				initialized = true;
			}
		}

		private void Initialize()
		{
			if (!created)
			{
				workbook.UO(sheetName);
			}
			bool header = options.U;
			if (options.drw.ContainsKey(sheetName))
			{
				header = options.drw.y(sheetName);
			}
			string orientation = options.o;
			if (options.N.ContainsKey(sheetName))
			{
				orientation = options.N.y(sheetName);
			}
			bool vertical = PY.Er(orientation, "vertical");
			CellArea bounds;
			if (PY.FM(options.B))
			{
				bounds = CellArea.r(workbook.gT());
			}
			else
			{
				CellArea configured = CellArea.r(options.B);
				CellArea used = CellArea.r(workbook.gT());
				if (configured.x == -1)
				{
					configured.x = used.x;
				}
				if (configured.h == -1)
				{
					configured.h = used.h;
				}
				bounds = configured;
			}
			if (!PY.FM(range))
			{
				bounds = NMg.H(CellArea.r(range), bounds);
			}
			CellReaderBase sheetReader;
			if (vertical)
			{
				sheetReader = new AreaCellReader(workbook, bounds);
			}
			else
			{
				sheetReader = new WorkbookCellReader(workbook, bounds);
			}
			typeReader = new HeaderRowReader(sheetReader, header, vertical);
			if (header)
			{
				sheetReader = new DataRowsReader(sheetReader);
			}
			reader = sheetReader;
		}
	}

	internal class ExcelWorkbook
	{
		private IWorkbook workbook;

		private WorkbookOptions options;

		private bool opened;

		private bool modified;

		private bool alternate;

		private Jfg<string, ExcelWorksheet> sheets = new Jfg<string, ExcelWorksheet>();

		public ExcelWorkbook(WorkbookOptions settings, bool useAlternate)
		{
			options = settings;
			modified = false;
			alternate = useAlternate;
		}

		public void X()
		{
			EnsureWorkbook();
			if (!opened)
			{
				opened = true;
				workbook.gR();
			}
		}

		public void d()
		{
			EnsureWorkbook();
			if (opened)
			{
				if (modified)
				{
					b(true);
				}
				opened = false;
				sheets.Clear();
				workbook.gA();
			}
		}

		public void b(bool close)
		{
			if (workbook != null)
			{
				workbook.UU(close);
			}
		}

		public void F(bool value)
		{
			modified = value;
		}

		public ExcelWorksheet a(string name)
		{
			EnsureWorkbook();
			string key = PY.Fa(name);
			NJv[] array = o();
			if (array != null)
			{
				int num = -1;
				for (int i = 0; i < array.Length; i++)
				{
					if (PY.Er(name, array[i].H))
					{
						num = i;
					}
				}
				if (num == -1)
				{
					throw LocalizedMessageTable.m("ExcelException", "Sheet is invalid: {0}", name);
				}
			}
			ExcelWorksheet nJK;
			if (sheets.ContainsKey(key))
			{
				nJK = sheets.y(key);
			}
			else
			{
				nJK = new ExcelWorksheet(key, workbook, options, false);
				sheets.y(key, nJK);
			}
			return nJK;
		}

		public ExcelWorksheet H(string name)
		{
			EnsureWorkbook();
			string text = PY.Fa(name);
			workbook.UR(name);
			ExcelWorksheet nJK = new ExcelWorksheet(text, workbook, options, true);
			sheets.y(text, nJK);
			return nJK;
		}

		public void j(string name)
		{
			EnsureWorkbook();
			workbook.UA(name);
		}

		public string r(string name)
		{
			EnsureWorkbook();
			return workbook.Ux(name);
		}

		public NJv[] o()
		{
			EnsureWorkbook();
			return workbook.gx();
		}

		public Jfg<string, string> n()
		{
			EnsureWorkbook();
			return workbook.gO();
		}

		public void E()
		{
			if (workbook != null)
			{
				workbook.UJ();
			}
		}

		private void EnsureWorkbook()
		{
			if (workbook == null)
			{
				if (alternate)
				{
					workbook = new ForwardOnlyWorkbookAdapter(new ForwardOnlyWorkbookEngine((IForwardOnlyEngineListener)null, new object()), options);
				}
				else
				{
					workbook = new WorkbookAdapter(new ReadWriteWorkbookEngine((IReadWriteEngineListener)null, new object()), options);
				}
			}
		}
	}
	internal class UpdateRowOperation : WorkbookOperationBase, IOperation
	{
		public string NO()
		{
			return "";
		}

		public void Ng(OperationContext context)
		{
			WorkbookFileManager fileManager = (WorkbookFileManager)context.vD("ExcelFileManager");
			WorkbookFile file = (WorkbookFile)context.vD("ExcelFile");
			if (fileManager == null || file == null)
			{
				throw new hU("Update", PY.GO("The necessary object {0} is missing", "ExcelFileManager or ExcelFile"));
			}
			NMg.k("sheet", context);
			string sheetName = context.vh("sheet");
			bool allowformula = PY.Eb(context.vh("allowformula"), true);
			WorkbookOptions options = WorkbookOperationBase.G(context);
			ExcelWorkbook workbook = null;
			try
			{
				workbook = fileManager.a(file, options);
				workbook.X();
				ExcelWorksheet sheet = WorkbookOperationBase.r(workbook, sheetName);
				CellReaderBase reader = sheet.a();
				NMg.p("cell", context.vv());
				int[] cells = WorkbookOperationBase.E(sheet, WorkbookOperationBase.s(context, "cell"));
				string[] dataTypes = WorkbookOperationBase.s(context, "dataType");
				if (cells.Length == 0)
				{
					throw LocalizedMessageTable.m("CoreException", "No cells specified");
				}
				string[] valueAttributes = WorkbookOperationBase.s(context, "RowValueAttr");
				if (valueAttributes.Length == 0)
				{
					string[] defaults = new string[1] { "value" };
					valueAttributes = defaults;
					NMg.p("value", context.vv());
				}
				for (int i = 0; i < valueAttributes.Length; i++)
				{
					string[] values = WorkbookOperationBase.s(context, valueAttributes[i]);
					if (cells.Length != values.Length)
					{
						throw LocalizedMessageTable.m("CoreException", "The cells and values must match.");
					}
					int rowId = PY.EO(context.CA("rowid", i), -1);
					int row = WorkbookOperationBase.F(rowId);
					t(reader, row, cells, values, dataTypes, allowformula);
					context.Cx("RowId#", string.Concat(rowId));
				}
				bool flag = PY.Eb(context.vh("recalculate"), true);
				if (flag)
				{
					workbook.E();
				}
				if (PY.Eb(context.vh("CloseFile"), false))
				{
					workbook.b(true);
				}
				else
				{
					workbook.F(true);
				}
				context.Cx("file", file.J);
				context.Cx("sheet", sheet.I());
				context.Cx("range", sheet.V());
				context.CO("Updated workbook: " + file.J, "Cell updated in " + sheet.I());
			}
			catch (Exception ex)
			{
				throw new hU("Update", PY.gs(ex), ex);
			}
		}
	}

	internal class WorkbookCellReader : CellReaderBase
	{
		private IWorkbook workbook;

		public WorkbookCellReader(IWorkbook target, CellArea bounds)
		{
			workbook = target;
			s.f = bounds.x;
			s.drm = bounds.h;
			s.x = bounds.f;
			s.h = bounds.drm;
			RS(s.f);
			Rh(s.x);
		}

		public override bool Ui()
		{
			bool result = base.Ui();
			workbook.UZ(US());
			workbook.UB(UN());
			return result;
		}

		public override string RN(string type)
		{
			return workbook.UT(type);
		}

		public override string Uh()
		{
			return workbook.UQ();
		}

		public override string UC()
		{
			return workbook.UM();
		}

		public override void RS(int column)
		{
			base.RS(column);
			workbook.UB(column);
		}

		public override void Rh(int row)
		{
			base.Rh(row);
			workbook.UZ(row);
		}

		public override void RC(string value)
		{
			base.RC(value);
			workbook.RQ(value);
		}

		public override void Rf(string value)
		{
			base.Rf(value);
			workbook.RM(value);
		}

		public override void RP(string value)
		{
			base.RP(value);
			workbook.RJ(value);
		}

		public override void Yl(int index, int count)
		{
			workbook.YC(index, count);
		}

		public override void Yv(int index, int count)
		{
			workbook.Yh(index, count);
		}

		public override void YW(int index, int count)
		{
			workbook.YP(index, count);
		}

		public override void YK(int index, int count)
		{
			workbook.Yf(index, count);
		}

		public override bool Uf()
		{
			return false;
		}
	}

	internal abstract class PartReaderBase : IXmlEventReceiver, IPartCharReader
	{
		private string prefix = null;

		protected StreamLeafHandler dsh;

		protected PushXmlParser dsi;

		protected JZB N;

		protected object dsj;

		protected bool dsk;

		protected PartReaderBase(StreamLeafHandler package, object state)
		{
			dsh = package;
			dsh.j(this);
			dsj = state;
			dsi = new PushXmlParser(this);
			dsi.z("CacheContent=false");
			dsi.z("CheckPendingException=false");
			dsi.I(false);
			dsi.q(false);
			N = new JZB();
			dsk = false;
		}

		public virtual void UP()
		{
			dsh.UD();
		}

		public virtual void NB(char[] buffer, int offset, int length)
		{
			dsi.c(buffer, offset, length);
		}

		public virtual void YU(string name, bool isEmpty)
		{
		}

		public virtual void YR(string name, bool isEmpty)
		{
		}

		public void MO(string a)
		{
		}

		public void MT(string a)
		{
		}

		public void MW(int a, string b)
		{
		}

		public void MK(string a, string[] b)
		{
		}

		public void MZ(string a)
		{
		}

		public void JQ(string a)
		{
		}

		public void Mg(string a, string b)
		{
		}

		public void MU(string a, string b)
		{
		}

		public virtual void f(string namespaceUri, string name, string qualifiedName, bool isEmpty)
		{
			if (name.StartsWith("x:"))
			{
				name = StringUtil.o(name, "x:".Length);
				if (null == prefix)
				{
					prefix = "x:";
				}
			}
			YU(name, isEmpty);
		}

		public virtual void C(string namespaceUri, string name, string qualifiedName, bool isEmpty)
		{
			if (name.StartsWith("x:"))
			{
				name = StringUtil.o(name, "x:".Length);
				prefix = "x:";
			}
			YR(name, isEmpty);
		}

		public string E()
		{
			return prefix;
		}

		public virtual void Mx(string text)
		{
			if (dsk)
			{
				N.We(text);
			}
		}

		public virtual void MB(string text)
		{
			if (dsk)
			{
				N.We(text);
			}
		}

		public virtual void UY()
		{
			dsi.Dispose();
			dsh.Ue();
		}
	}
	internal sealed class WorkbookPartReader : PartReaderBase
	{
		public sealed class CF
		{
			public string A;

			public string s;

			public string O;

			public bool U;

			public CF()
			{
			}
		}

		private sealed class DefinedName
		{
			public string Name;

			public string LocalSheetId;

			public string Reference;

			public bool Hidden;

			public DefinedName()
			{
			}
		}

		private string definedName;

		private string localSheetId;

		private string hiddenFlag;

		private MJO<CF> sheets = new MJO<CF>();

		private MJO<DefinedName> definedNames = new MJO<DefinedName>();

		private bool date1904 = false;

		public WorkbookPartReader(StreamLeafHandler package, object state)
			: base(package, state)
		{
			dsh.RW("xl/workbook.xml");
		}

		public string j(string sheetName)
		{
			int num = 0;
			string result;
			while (true)
			{
				if (num < sheets.hD())
				{
					CF cF = sheets.hf(num);
					if (PY.Er(cF.A, sheetName))
					{
						result = cF.O;
						break;
					}
					num++;
					continue;
				}
				result = null;
				break;
			}
			return result;
		}

		public string w(string name, bool includeDefinedNames)
		{
			if (includeDefinedNames)
			{
				string text = j(name);
				if (!PY.FM(text))
				{
					return text;
				}
				for (int i = 0; i < definedNames.hD(); i++)
				{
					DefinedName entry = definedNames.hf(i);
					if (PY.Er(entry.Name, name))
					{
						int separator = entry.Reference.IndexOf("!");
						return (separator < 0) ? null : j(CellReferences.V(entry.Reference.Substring(0, separator)));
					}
				}
				return null;
			}
			return j(name);
		}

		public MJO<CF> j()
		{
			return sheets;
		}

		public override void YU(string name, bool isEmpty)
		{
			if (name.Equals("sheet"))
			{
				string text = PY.FN(dsi.L("name"));
				string sheetId = dsi.L("sheetId");
				string text2 = dsi.L("id");
				string text3 = dsi.L("state");
				CF cF = new CF();
				cF.A = text;
				cF.s = sheetId;
				cF.O = text2;
				if (PY.FM(text3) || !PY.Er(text3, "hidden"))
				{
					cF.U = false;
				}
				else
				{
					cF.U = true;
				}
				sheets.Add(cF);
			}
			else if (name.Equals("workbookPr"))
			{
				if ("1".Equals(dsi.L("date1904")))
				{
					date1904 = true;
				}
			}
			else if (name.Equals("definedName"))
			{
				definedName = dsi.L("name");
				localSheetId = dsi.L("localSheetId");
				hiddenFlag = dsi.L("hidden");
				dsk = true;
			}
		}

		public override void YR(string name, bool isEmpty)
		{
			if (name.Equals("definedName"))
			{
				dsk = false;
				DefinedName entry = new DefinedName();
				entry.Name = definedName;
				entry.LocalSheetId = localSheetId;
				entry.Reference = N.ToString();
				entry.Hidden = PY.Er(hiddenFlag, "1");
				if (!PY.m(definedName, "", true))
				{
					definedNames.Add(entry);
				}
				N.G(0);
			}
		}

		public string y(string reference)
		{
			string sheetName = null;
			string name = reference;
			if (reference.Contains("!"))
			{
				string[] array = StringUtil.X(reference, "!");
				if (array != null && array.Length == 2)
				{
					sheetName = array[0];
					name = array[1];
				}
			}
			for (int i = 0; i < definedNames.hD(); i++)
			{
				DefinedName entry = definedNames.hf(i);
				if (PY.Er(entry.Name, name))
				{
					if (sheetName != null)
					{
						int num = PY.EO(entry.LocalSheetId, -1);
						if (num != -1 && num < sheets.hD() && PY.Er(sheetName, sheets.hf(num).A))
						{
							return entry.Reference;
						}
					}
					else if (PY.FM(entry.LocalSheetId))
					{
						return entry.Reference;
					}
				}
			}
			return null;
		}

		public Jfg<string, string> y()
		{
			Jfg<string, string> jfg = new Jfg<string, string>();
			if (definedNames != null)
			{
				for (int i = 0; i < definedNames.hD(); i++)
				{
					DefinedName entry = definedNames.hf(i);
					JZB key = new JZB();
					if (!entry.Hidden && IsValidReference(entry.Reference, entry.LocalSheetId))
					{
						if (PY.FM(entry.LocalSheetId))
						{
							key.We(entry.Name);
						}
						else
						{
							int num = PY.FU(entry.LocalSheetId) + 1;
							key.We(FindSheetName(PY.Ft(num))).We("!").We(entry.Name);
						}
						jfg.y(PY.Fa(key.ToString()), entry.Reference);
					}
				}
			}
			return jfg;
		}

		private string FindSheetName(string sheetId)
		{
			int num = 0;
			string result;
			while (true)
			{
				if (num < sheets.hD())
				{
					CF cF = sheets.hf(num);
					if (PY.Er(cF.s, sheetId))
					{
						result = cF.A;
						break;
					}
					num++;
					continue;
				}
				result = null;
				break;
			}
			return result;
		}

		private bool IsValidReference(string reference, string sheetIndex)
		{
			int num = reference.IndexOf("!");
			try
			{
				if (num != -1 && !reference.Contains("#REF!"))
				{
					string text = CellReferences.V(StringUtil.X(reference, 0, num));
					if (!PY.FM(sheetIndex) && !PY.Er(text, sheets.hf(PY.FU(sheetIndex)).A))
					{
						return false;
					}
					string text2 = StringUtil.o(reference, num + 1);
					string[] array = PY.Jb(text2, ":");
					if (array.Length == 2)
					{
						CellReferences.j(array[0]);
						CellReferences.j(array[1]);
						return true;
					}
					if (array.Length == 1)
					{
						CellReferences.j(array[0]);
						return true;
					}
				}
				return false;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public bool w()
		{
			return date1904;
		}
	}

	internal sealed class SharedStringsPartReader : PartReaderBase, IXmlTokenizerReceiver
	{
		private XmlTokenizer decoder;

		private JZB text;

		private JZB run;

		private int state = 0;

		private ObjectList strings = null;

		private string element = null;

		public SharedStringsPartReader(StreamLeafHandler package, object lockObject)
			: base(package, lockObject)
		{
			dsh.RW("xl/sharedStrings.xml");
			decoder = new XmlTokenizer(this, lockObject);
			strings = new ObjectList();
			text = new JZB();
			run = new JZB();
		}

		public override void NB(char[] buffer, int offset, int length)
		{
			decoder.a(buffer, offset, length);
		}

		public void Mx(string value)
		{
			if (element != null && element.Equals("t"))
			{
				run.We(value);
			}
		}

		public override void YU(string name, bool isEmpty)
		{
			element = name;
			if (name.Equals("si"))
			{
				text.G(0);
				state = 0;
			}
			else if (name.Equals("rPh"))
			{
				state = 1;
			}
			else if (name.Equals("r"))
			{
				state = 2;
			}
			else if (name.Equals("t"))
			{
				run.G(0);
			}
			dsk = true;
		}

		public override void YR(string name, bool isEmpty)
		{
			if (name.Equals("si"))
			{
				strings.Add(text.ToString());
				state = 0;
			}
			else if (name.Equals("r") || name.Equals("rPh"))
			{
				state = 0;
			}
			else if (name.Equals("t") && (state == 0 || state == 2))
			{
				text.We(run.ToString());
			}
		}

		public override void UY()
		{
			base.UY();
			decoder.c();
		}

		public void Rl(string value)
		{
		}

		public string Rv(int index)
		{
			return (string)strings.V(index);
		}

		public void MB(string value)
		{
			if (element != null && element.Equals("t"))
			{
				if (decoder.d())
				{
					value = PY.pX(value, "\r\n", "\n");
				}
				run.We(value);
			}
		}

		public void RW(bool value)
		{
			decoder.k(value);
		}

		public void RK(bool value)
		{
			decoder.F(value);
		}
	}

	internal sealed class RelationshipsPartReader : PartReaderBase
	{
		private SettingsMap relationships;

		public RelationshipsPartReader(StreamLeafHandler package, object state)
			: base(package, state)
		{
			dsh.RW("xl/_rels/workbook.xml.rels");
			relationships = new SettingsMap();
		}

		public RelationshipsPartReader(StreamLeafHandler package, object state, string partName)
			: base(package, state)
		{
			dsh.RW(partName);
			relationships = new SettingsMap();
		}

		public override void YU(string name, bool isEmpty)
		{
			if (name.Equals("Relationship"))
			{
				relationships.j(dsi.L("Id").ToUpper(), dsi.L("Target"));
			}
		}

		public string F(string id)
		{
			if (relationships.ContainsKey(id.ToUpper()))
			{
				string text = (string)relationships.a(id.ToUpper());
				if (text.StartsWith("/"))
				{
					return StringUtil.o(text, 1);
				}
				return "xl/" + text;
			}
			return null;
		}

		public MJO<string> F()
		{
			MJO<string> mJO = new MJO<string>();
			foreach (object item in relationships.p())
			{
				mJO.Add(string.Concat(item));
			}
			return mJO;
		}
	}

	internal sealed class StylesPartReader : PartReaderBase
	{
		private SettingsMap numberFormats;

		private ObjectList formatIds;

		private int section = 0;

		public StylesPartReader(StreamLeafHandler package, object state)
			: base(package, state)
		{
			dsh.RW("xl/styles.xml");
			numberFormats = new SettingsMap();
			formatIds = new ObjectList();
		}

		public override void YU(string name, bool isEmpty)
		{
			if (name.Equals("cellXfs"))
			{
				section = 2;
			}
			else if (name.Equals("numFmts"))
			{
				section = 1;
			}
			else if (section == 1 && name.Equals("numFmt"))
			{
				numberFormats.j(dsi.L("numFmtId"), PY.Lb(dsi.L("formatCode")));
			}
			else if (section == 2 && name.Equals("xf"))
			{
				formatIds.L(dsi.L("numFmtId"));
			}
		}

		public override void YR(string name, bool isEmpty)
		{
			if (name.Equals("cellXfs"))
			{
				section = 0;
			}
			else if (name.Equals("numFmts"))
			{
				section = 0;
			}
		}

		public string c(int styleIndex)
		{
			string text = (string)formatIds.V(styleIndex);
			string result;
			if (PY.FM(text))
			{
				result = null;
			}
			else if (numberFormats.ContainsKey(text))
			{
				result = (string)numberFormats.a(text);
			}
			else
			{
				result = BuiltInNumberFormats.y(text);
			}
			return result;
		}

		public int L(int styleIndex)
		{
			string text = (string)formatIds.V(styleIndex);
			int result;
			if (PY.FM(text))
			{
				result = 16;
			}
			else
			{
				result = BuiltInNumberFormats.E(text);
			}
			return result;
		}
	}
}
