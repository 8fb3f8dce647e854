using System;
using int32 = System.Int32;

namespace rxo240o
{
	internal class SheetOperationBase
	{
		#region Fields (9) 

		protected internal OperationRecord settings;
		protected internal StatementReader queryTranslator;
		private static readonly string[] FilePatterns = {"*.xlsx", "*.xlsm"};
		private static readonly SettingsMap SharedHelper = new SettingsMap();
		protected internal EvdeFen.Sql.SqlParser parser;
		protected internal OperationFactorySelector factorySelector;
		protected internal EvdeFen.Sql.ILogger logger;
		private static readonly object SyncRoot = new object();
		protected internal WorkbookFileManager fileManager;

		#endregion Fields 
		#region Fields (2) 

		protected internal OperationContext context = null;
		protected internal DataConnectionBase connection = null;

		#endregion Fields 

		#region Methods (4) 

		// Public Methods (2) 

		public void Initialize(OperationContext operationContext)
		{
			context = operationContext;
			settings = MRR.m();
			ConfigureSettings(settings);
		}

		public static bool TableExists(DataConnectionBase dataConnection, EvdeFen.Sql.SqlTable table)
		{
			try
			{
				// Any returned entry counts as existing. Lookup errors are wrapped in hU instead
				// of being reported as absent.
				EvdeFen.Sql.TableInfo[] tables = dataConnection.GetTables(table.GetCatalog(), table.GetSchema(), table.GetName());
				if (tables != null && tables.Length > 0)
				{
					return true;
				}
			}
			catch (Exception ex)
			{
				throw new hU("TableExistException", PY.gs(ex), ex);
			}
			return false;
		}

		// Protected Internal Methods (2) 

		protected internal void ConfigureSettings(OperationRecord target)
		{
			queryTranslator = new StatementReader();
			connection = (DataConnectionBase) context.vD("connection");
			parser = (EvdeFen.Sql.SqlParser) context.vD("query");
			this.factorySelector = new OperationFactorySelector(connection, parser);
			logger = connection.GetLogger();
			// Each connection caches one file manager under this key, so later operations on the
			// same connection reuse the workbooks it has already opened rather than opening them
			// again.
			string cacheKey = "FileManager_" + (connection.JL());
			ConnectionObjectCache cache = connection.Jd();
			ICacheEntry cached = cache.hQ(cacheKey);
			if (cached is FileManagerCacheEntry)
			{
				fileManager = ((FileManagerCacheEntry) cached).GetFileManager();
			}
			else
			{
				fileManager = new WorkbookFileManager(connection, context);
				cache.iZ(cacheKey, new FileManagerCacheEntry(fileManager));
			}
			connection.G(StatusMessageKind.A, "ReadingLocalFile");
			// BufferChanges defaults to true, which keeps the file open between operations. Only
			// an explicit false makes each operation close it.
			bool bufferChanges = PY.Eb(connection.GetConnectionProperty("BufferChanges"), true);
			if (bufferChanges) target.fU("CloseFile", "false");
			else target.fU("CloseFile", "true");
			string allowFormula = connection.GetConnectionProperty("AllowFormula");
			if (!PY.FM(allowFormula)) target.fU("AllowFormula", allowFormula);
			string crossSheetReferences = connection.GetConnectionProperty("HasCrossSheetReferences");
			if (!PY.FM(crossSheetReferences)) target.fU("HasCrossSheetReferences", crossSheetReferences);
			string emptyValueMode = connection.GetConnectionProperty("emptyvaluemode");
			if (!PY.FM(emptyValueMode)) target.fU("emptyvaluemode", emptyValueMode);
			string nullValueMode = connection.GetConnectionProperty("nullvaluemode");
			if (!PY.FM(nullValueMode)) target.fU("nullvaluemode", nullValueMode);
			bool showEmptyRows = PY.Eb(connection.GetConnectionProperty("ShowEmptyRows"), false);
			if (showEmptyRows) target.fU("ShowEmptyRows", "true");
			bool includeCustomNames = PY.Eb(connection.GetConnectionProperty("includecustomnames"), true);
			if (includeCustomNames) target.fU("includecustomnames", "true");
			else target.fU("includecustomnames", "false");
			string nullValues = connection.GetConnectionProperty("NullValues");
			if (!PY.FM(nullValues)) {
				target.fU("NullValues", nullValues);
			}
			// The sheet is resolved after the file manager is set, because the lookup goes through
			// it.
			ApplySheet(target);
			string enhancedSql = connection.GetConnectionProperty("supportenhancedsql");
			if (!PY.FM(enhancedSql)) {
				target.fU("supportenhancedsql", enhancedSql);
			}
			string detectionScheme = connection.GetConnectionProperty("TypeDetectionScheme");
			int32 scanDepth = PY.EO(connection.GetConnectionProperty("RowScanDepth"), 0);
			// A missing scheme, or "none", gives RowScanDepth 0. "rowscan" and "columnstyle" use
			// the configured depth (default 0), "columnformat" forces -1, and any other value is
			// rejected.
			if (!PY.FM(detectionScheme) && !detectionScheme.ToLower().Equals("none"))
			{
				if (detectionScheme.ToLower().Equals("rowscan"))
				{
					target.fU("RowScanDepth", scanDepth + "");
				}
				else if (detectionScheme.ToLower().Equals("columnformat"))
				{
					target.fU("RowScanDepth", "-1");
				}
				else if (detectionScheme.ToLower().Equals("columnstyle"))
				{
					target.fU("RowScanDepth", scanDepth + "");
				}
				else throw new hU("Excel Exception", "Unknown TypeDetectionScheme [" + detectionScheme + "]");
			}
			else target.fU("RowScanDepth", "0");
			string emptyTextMode = connection.GetConnectionProperty("EmptyTextMode");
			if (!PY.FM(emptyTextMode)) {
				target.fU("EmptyTextMode", emptyTextMode);
			}
			string recalculate = connection.GetConnectionProperty("Recalculate");
			if (!PY.FM(recalculate)) target.fU("Recalculate", recalculate);
			else target.fU("Recalculate", "true");
			string ignoreCalcError = connection.GetConnectionProperty("IgnoreCalcError");
			if (!PY.FM(ignoreCalcError)) target.fU("IgnoreCalcError", ignoreCalcError);
			else target.fU("IgnoreCalcError", "false");
			string formulaExtension = connection.GetConnectionProperty("FormulaExtension");
			if (!PY.FM(formulaExtension)) target.fU("FormulaExtension", formulaExtension);
			string typeDetectionScheme = connection.GetConnectionProperty("TypeDetectionScheme");
			if (!PY.FM(typeDetectionScheme)) target.fU("TypeDetectionScheme", typeDetectionScheme);
			string rowScanDepth = connection.GetConnectionProperty("RowScanDepth");
			if (!PY.FM(rowScanDepth)) target.fU("RowScanDepth", rowScanDepth);
			string header = connection.GetConnectionProperty("Header");
			if (PY.FM(header)) header = "false";
			string orientation = connection.GetConnectionProperty("Orientation");
			if (PY.FM(orientation)) orientation = "vertical";
			// Header and Orientation accept either one value for all sheets, such as "true", or
			// pairs such as "Sheet1=true,Sheet2=false". A bare value is stored under the default
			// key.
			Jfg<string, string> headers = ParseKeyValues(header);
			Jfg<string, string> orientations = ParseKeyValues(orientation);
			MJO<string> keys = new MJO<string>();
			JZh iterator = headers.p();
			// Sheet names are gathered from both settings without duplicates, so a sheet named in
			// only one of them still gets an entry.
			while (iterator.WD()) { string key = (string) iterator.We(); keys.Add(PY.Fa(key)); }
			iterator = orientations.p();
			while (iterator.WD())
			{
				string key = (string) iterator.We();
				if (!keys.Contains(PY.Fa(key))) keys.Add(PY.Fa(key));
			}
			JZB headerLocation = new JZB();
			for (int index = 0; index < keys.hD(); index++)
			{
				string name = keys.hf(index);
				string location = GetHeaderLocation(name, headers, orientations);
				// Builds "name=Location&" for every sheet, for example
				// "sheet1=Top&sheet2=NoneVertical&". The trailing '&' is kept.
				headerLocation.We(PY.Fh(name)).We("=");
				headerLocation.We(location);
				headerLocation.We("&");
			}
			target.fU("headerlocation", headerLocation.ToString());
			// Criteria, ordering and a limit are pushed into the read settings only when a
			// statement is present. A failure to load the column list leaves out only the
			// criteria.
			if (parser != null && parser.GetStatement() != null)
			{
				string tableName = queryTranslator.c(parser.GetStatement());
				EvdeFen.Sql.SqlTable table = parser.GetStatement().GetTable();
				string catalog = table.GetCatalog();
				string schema = table.GetSchema();
				try {
					MCD columns = new MCD(CatalogHelpers.V(connection, catalog, schema, tableName));
					string criteria = queryTranslator.V(parser.GetStatement(), columns, true);
					if (!PY.FM(criteria)) {
						target.fU("criteria", criteria);
					}
				}
				catch (Exception) {
				}
				string orderBy = queryTranslator.o(parser.GetStatement(), true);
				if (!PY.FM(orderBy)) {
					target.fU("OrderBy", orderBy);
				}
				string limit = queryTranslator.I(parser.GetStatement());
				if (!PY.FM(limit)) {
					target.fU("limit", limit);
				}
			}
		}

		protected internal string GetSchemaName(EvdeFen.Sql.SqlParser query)
		{
			string schema;
			if (query != null && query.GetStatement() != null && query.GetStatement().GetTable() != null) {
				schema = query.GetStatement().GetTable().GetSchema();
			}
			else schema = null;
			return schema;
		}

		#endregion Methods 
		#region Methods (3) 

		// Private Methods (3) 

		private void ApplySheet(OperationRecord target)
		{
			string schema = PY.EN(context.vh("schema"), context.vh("schemaName"));
			string sheet = PY.EN(context.vh("Table"), context.vh("TableName"));
			if (!PY.FM(sheet)) {
				string normalized = PY.FR(sheet);
				// A name the file manager already maps is used as mapped. Otherwise the table
				// catalog is asked for the real sheet name, and a failure there keeps the name as
				// given.
				NMS mapping = fileManager.X(schema, sheet);
				if (mapping != null) {
					sheet = mapping.a;
				}
				else {
					SheetRangeReference parsed = SheetRangeReference.X(sheet);
					string lookupName = parsed != null ? parsed.o : sheet;
					try {
						EvdeFen.Sql.TableInfo info = CatalogHelpers.X(connection, lookupName, true);
						sheet = PY.pX(sheet, lookupName, info.GetExtraInfo("sheet"));
					}
					catch (Exception) {
					}
				}
				target.fU("sheet", sheet);
			}
		}

		private string GetHeaderLocation(string key, Jfg<string, string> headers, Jfg<string, string> orientations)
		{
			string header;
			if (headers.ContainsKey(key)) {
				// A per-sheet value takes precedence over the default entry, and the default entry
				// over an empty string.
				header = headers.y(key);
			}
			else header = headers.ContainsKey("default_property_key_name") ? headers.y("default_property_key_name") : "";
			string orientation;
			if (orientations.ContainsKey(key)) {
				orientation = orientations.y(key);
			}
			else orientation = orientations.ContainsKey("default_property_key_name") ? orientations.y("default_property_key_name") : "";
			string location;
			// An unparsable or empty header counts as true. Any non-empty orientation other than
			// "vertical" gives Left or NoneVertical; otherwise the result is Top or None.
			if (PY.Eb(header, true)) {
				if (!PY.FM(orientation) && !PY.Er(orientation, "vertical")) {
					location = "Left";
				}
				else location = "Top";
			}
			else {
				if (!PY.FM(orientation) && !PY.Er(orientation, "vertical")) {
					location = "NoneVertical";
				}
				else location = "None";
			}
			string result = location;
			return result;
		}

		private Jfg<string, string> ParseKeyValues(string text)
		{
			Jfg<string, string> values = new Jfg<string, string>();
			if (!PY.FM(text)) {
				string[] entries = PY.W(text, true, ',', true, true);
				if (entries != null) {
					for (int index = 0; index < entries.Length; index++) {
						string[] parts = PY.W(entries[index], true, '=', true, true);
						if (parts == null) {
						}
						else if (parts.Length == 1) {
							// An entry without '=' sets the default. If it appears more than once,
							// the later one overwrites the earlier one. Entries that split into
							// more than two parts are dropped.
							values.y("default_property_key_name", parts[0]);
						}
						else if (parts.Length == 2) {
							values.y(PY.Fa(parts[0]), parts[1]);
						}
					}
					return values;
				}
				else return values;
			}
			else return values;
		}

		#endregion Methods 
	}

	internal class CloseOperation : SheetOperationBase, IOperation
	{
		#region Methods (2) 

		// Public Methods (2) 

		public void Ng(OperationContext operationContext)
		{
			try {
				Initialize(operationContext);
				// Initialize is called first because the file manager it closes comes from the
				// connection cache.
				fileManager.V();
			}
			catch (Exception ex) {
				throw new hU("close", PY.gs(ex), ex);
			}
		}

		public string NO()
		{
			string result = "";
			return result;
		}

		#endregion Methods 
	}

	internal sealed class StandardOperationFactory : IOperationFactory
	{
		#region Methods (3) 

		// Public Methods (3) 

		public IOperation Rh()
		{
			IOperation operation = new FastGetOperation();
			return operation;
		}

		public IOperation RC()
		{
			IOperation operation = new FastGetHeaderOperation();
			return operation;
		}

		public IOperation Rf()
		{
			IOperation operation = new InsertOperation();
			return operation;
		}

		#endregion Methods 
	}

	internal sealed class AdvancedOperationFactory : IOperationFactory
	{
		#region Methods (3) 

		// Public Methods (3) 

		public IOperation Rh()
		{
			IOperation operation = new GetSheetOperation();
			return operation;
		}

		public IOperation RC()
		{
			IOperation operation = new GetHeaderOperation();
			return operation;
		}

		public IOperation Rf()
		{
			IOperation operation = new InsertOperation();
			return operation;
		}

		#endregion Methods 
	}

	internal sealed class UnboundOperationFactory : IOperationFactory
	{
		#region Methods (3) 

		// Public Methods (3) 

		public IOperation Rh()
		{
			IOperation operation = new FastGetOperation();
			return operation;
		}

		public IOperation RC()
		{
			IOperation operation = new NJW();
			return operation;
		}

		public IOperation Rf()
		{
			IOperation operation = new InsertOperation();
			return operation;
		}

		#endregion Methods 
	}

	internal sealed class OperationFactorySelector
	{
		#region Fields (2) 

		private readonly EvdeFen.Sql.IDataConnection connection = null;
		private readonly EvdeFen.Sql.SqlParser parser = null;

		#endregion Fields 

		#region Constructors (1) 

		public OperationFactorySelector(EvdeFen.Sql.IDataConnection dataConnection, EvdeFen.Sql.SqlParser queryParser)
		{
			connection = dataConnection;
			parser = queryParser;
		}

		#endregion Constructors 

		#region Methods (1) 

		// Public Methods (1) 

		public IOperationFactory Select()
		{
			string excelFile = connection.GetConnectionProperty("ExcelFile");
			string uri = connection.GetConnectionProperty("URI");
			// With neither ExcelFile nor URI set, no workbook is bound, so the unbound factory is
			// used whatever the header or orientation settings are.
			if (PY.FM(excelFile) && PY.FM(uri)) {
				return new UnboundOperationFactory();
			}
			string orientation = connection.GetConnectionProperty("Orientation");
			// Horizontal orientation, or a per-sheet list such as
			// "Sheet1=horizontal,Sheet2=vertical", needs the advanced handlers. A comma in Header
			// selects them in the same way.
			if (PY.Er("Horizontal", orientation) || (orientation != null && orientation.IndexOf(",") != -1)) {
				return new AdvancedOperationFactory();
			}
			else {
				string header = connection.GetConnectionProperty("Header");
				if (header != null && header.IndexOf(",") != -1) {
					return new AdvancedOperationFactory();
				}
				else if (parser != null) {
					// The statement is dereferenced without a null check, so when a parser is
					// supplied it is assumed to hold a statement.
					EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns = parser.GetStatement().GetColumns();
					if (OperationFactorySelector.FormulaColumnDetector.HasFormulaColumns(columns)) {
						return new AdvancedOperationFactory();
					}
					else return new StandardOperationFactory();
				}
				else return new StandardOperationFactory();
			}
		}

		#endregion Methods 

		#region Nested Classes (1) 

		internal static class FormulaColumnDetector
		{
			#region Fields (1) 

			private static readonly string RtfSuffix = "!RTF";

			#endregion Fields 

			#region Methods (1) 

			// Public Methods (1) 

			public static bool HasFormulaColumns(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns)
			{
				bool found = false;
				EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlColumn> enumerator = columns.GetEnumerator();
				try {
					while (enumerator.MoveNext())
					{
						EvdeFen.Sql.SqlColumn column = enumerator.Current;
						if (column is EvdeFen.Sql.SqlFormulaColumn)
						{
							found = true;
							break;
						}
						string columnName = column.GetColumnName();
						// A column whose name ends with "!RTF" counts as a formula column even
						// when the dialect did not turn it into a formula column.
						if (columnName.EndsWith(RtfSuffix))
						{
							found = true;
							break;
						}
					}
				}
				finally {
					// The enumerator is disposed even when the loop stops early on the first
					// match.
					if (enumerator != null) {
						enumerator.Dispose();
					}
				}
				bool result = found;
				return result;
			}

			#endregion Methods 
		}

		#endregion Nested Classes 
	}

	internal class FileManagerCacheEntry : ICacheEntry
	{
		#region Fields (1) 

		private WorkbookFileManager fileManager;

		#endregion Fields 

		#region Constructors (1) 

		public FileManagerCacheEntry(WorkbookFileManager manager)
		{
			this.fileManager = manager;
		}

		#endregion Constructors 

		#region Methods (2) 

		// Public Methods (2) 

		public WorkbookFileManager GetFileManager()
		{
			WorkbookFileManager manager = this.fileManager;
			return manager;
		}

		public void Nx()
		{
			if (this.fileManager != null)
			{
				// Closing the cached manager also clears the reference, so a second call does
				// nothing.
				this.fileManager.V();
				this.fileManager = null;
			}
		}

		#endregion Methods 
	}

	internal class CreateSheetOperation : SheetOperationBase, IOperation
	{
		#region Methods (5) 

		// Public Methods (2) 

		public string NO()
		{
			string result = "";
			return result;
		}

		public void Ng(OperationContext operationContext)
		{
			Initialize(operationContext);
			// Both checks run before anything is registered in the context, so a rejected
			// statement changes nothing.
			if (fileManager.E()) throw LocalizedMessageTable.m("ExecuteOperationException", "The operations CREATE, DROP, INSERT, UPDATE, DELETE are not permitted when AggregateFiles is set to true.");
			if (fileManager.n()) throw LocalizedMessageTable.m("ExecuteOperationException", "The [{0}] operation is not supported for cloud sources.", new object[] {"Create Sheet"});
			context.fQ("ExcelFileManager", fileManager);
			// A statement without CREATE TABLE creates the workbook file itself. Otherwise it adds
			// a sheet to the workbook named by the table's schema.
			if (parser.GetCreateTable() == null) CreateFile(context);
			else CreateSheet(settings, parser.GetCreateTable());
		}

		// Private Methods (3) 

		private void CreateFile(OperationContext operationContext)
		{
			string file = operationContext.vh("file");
			WorkbookFile excelFile;
			try {
				excelFile = fileManager.E(file);
				if (excelFile == null) {
					excelFile = new WorkbookFile(PY.F(file), file, file, (StorageLocation)13);
					fileManager.r(excelFile);
				}
			}
			catch (Exception ex) {
				throw new hU("CreateWorksheetException", PY.gs(ex), ex);
			}
			context.fQ("ExcelFile", excelFile);
			operationContext.CT(new CreateWorkbookOperation(), operationContext.vv());
			if (connection.Jg("AutoReopenFile", true)) {
				fileManager.L(excelFile);
			}
		}

		private void CreateSheet(OperationRecord target, EvdeFen.Sql.SqlCreateTableStatement statement)
		{
			OperationRecord options = MRR.m();
			string sheetName = statement.GetTableName();
			if (PY.FM(sheetName)) {
				throw LocalizedMessageTable.m("CreateWorksheetException", "Sheet is invalid: {0}", new object[] {sheetName});
			}
			EvdeFen.Sql.SqlTable table = statement.GetTable();
			if (SheetOperationBase.TableExists(connection, table)) {
				// With IF NOT EXISTS, an existing sheet makes the statement succeed without doing
				// anything.
				if (statement.GetCreateIfNotExists()) {
					return;
				}
				if (!statement.GetCreateIfNotExists()) {
					throw LocalizedMessageTable.m("CreateWorksheetException", "The \"{0}\" sheet already exists.", new object[] {sheetName});
				}
			}
			WorkbookFile excelFile;
			try {
				excelFile = fileManager.E(table.GetSchema());
				if (excelFile == null) {
					// A schema not yet known to the file manager is taken as a file name relative
					// to the manager's base location, and the new file is registered.
					string path = PY.JE(fileManager.u()) + table.GetSchema();
					excelFile = new WorkbookFile(PY.F(path), path, path, (StorageLocation)13);
					fileManager.r(excelFile);
				}
			}
			catch (Exception ex) {
				throw new hU("CreateWorksheetException", PY.gs(ex), ex);
			}
			context.fQ("ExcelFile", excelFile);
			options.fU("file", excelFile.J);
			options.fU("sheet", sheetName);
			JZB columnNames = new JZB();
			JZB columnFormats = new JZB();
			EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlColumnDefinition> enumerator = statement.GetColumnDefinitions().GetEnumerator();
			try {
				while (enumerator.MoveNext())
				{
					EvdeFen.Sql.SqlColumnDefinition definition = enumerator.Current;
					// The comma is added before every column except the first, so names and
					// formats stay aligned by position, e.g. "id,name" with "#.######,@".
					if (columnNames.F() != 0)
					{
						columnNames.We(",");
						columnFormats.We(",");
					}
					columnNames.We(definition.ColumnName);
					columnFormats.We(GetColumnFormat(definition.DataType));
				}
			}
			finally {
				if (enumerator != null) {
					enumerator.Dispose();
				}
			}
			options.fU("columnnames", columnNames.ToString());
			options.fU("columnformats", columnFormats.ToString());
			context.CT(new CreateWorkbookOperation(), options);
			// AutoReopenFile defaults to true, so the workbook is reopened after a write unless it
			// is turned off.
			if (connection.Jg("AutoReopenFile", true)) {
				fileManager.L(excelFile);
			}
		}

		private string GetColumnFormat(string dataType)
		{
			string format;
			// Numeric types get a numeric format and date/time types a date format. Any other
			// type, including an unknown one, is stored as text ("@").
			if (PY.Er(dataType, "INTEGER") || PY.Er(dataType, "SMALLINT") || PY.Er(dataType, "BIGINT") || PY.Er(dataType, "BIT") || PY.Er(dataType, "DECIMAL") || PY.Er(dataType, "DOUBLE") || PY.Er(dataType, "FLOAT"))
			{
				format = "#.######";
			}
			else if (PY.Er(dataType, "TIMESTAMP") || PY.Er(dataType, "DATE") || PY.Er(dataType, "TIME"))
			{
				format = "m/d/yyyy h:mm";
			}
			else format = "@";
			return format;
		}

		#endregion Methods 
	}

	internal class DropSheetOperation : SheetOperationBase, IOperation
	{
		#region Methods (2) 

		// Public Methods (2) 

		public string NO()
		{
			string result = "";
			return result;
		}

		public void Ng(OperationContext operationContext)
		{
			Initialize(operationContext);
			EvdeFen.Sql.SqlParser query = (EvdeFen.Sql.SqlParser) context.vD("query");
			DataConnectionBase dataConnection = (DataConnectionBase) context.vD("connection");
			EvdeFen.Sql.SqlDropStatement statement = query.GetDrop();
			if (fileManager.E()) throw LocalizedMessageTable.m("ExecuteOperationException", "The operations CREATE, DROP, INSERT, UPDATE, DELETE are not permitted when AggregateFiles is set to true.");
			if (fileManager.n()) throw LocalizedMessageTable.m("ExecuteOperationException", "The [{0}] operation is not supported for cloud sources.", new object[] {"Drop Sheet"});
			context.fQ("ExcelFileManager", fileManager);
			EvdeFen.Sql.SqlTable table = statement.GetTable();
			// A missing sheet with IF EXISTS ends the drop quietly. Without it, the drop fails
			// before the file is touched.
			if (!SheetOperationBase.TableExists(dataConnection, table)) {
				if (statement.GetDropIfExist()) {
					return;
				}
				throw LocalizedMessageTable.m("DropWorksheetException", "The \"{0}\" sheet does not exist", new object[] {table.GetName()});
			}
			string schema = table.GetSchema();
			WorkbookFile excelFile = fileManager.E(schema);
			context.fQ("ExcelFile", excelFile);
			string sheetName = statement.GetTableName();
			if (PY.FM(sheetName))
			{
				throw LocalizedMessageTable.m("DropWorksheetException", "Sheet is invalid: {0}", new object[] {sheetName});
			}
			OperationRecord options = MRR.m();
			options.fU("file", excelFile.J);
			options.fU("sheet", sheetName);
			// The workbook is written back in place, with the sheet removed.
			options.fU("overwrite", "true");
			context.CT(new DropWorksheetOperation(), options);
			if (connection.Jg("AutoReopenFile", true)) {
				fileManager.L(excelFile);
			}
		}

		#endregion Methods 
	}

	internal class ExcelDialect : EvdeFen.Sql.Dialect
	{
		#region Methods (1) 

		// Public Methods (1) 

		public override EvdeFen.Sql.SqlExpression ReadTerm(EvdeFen.Sql.SqlTokenizer tokenizer)
		{
			EvdeFen.Sql.SqlToken token = tokenizer.LookaheadToken2();
			// Only a quoted token of kind 0 that contains '!' is taken as a formula column, e.g.
			// "Notes!RTF" splits into column "Notes" and function "RTF". Returning null leaves the
			// token unconsumed so the base dialect can read it another way.
			if ((int32)(token.Kind) == 0 && token.Value.Contains("!") && token.WasQuoted)
			{
				string value = token.Value;
				// This is the first '!', so in "A!B!RTF" the column is "A" and the function is
				// "B!RTF", which does not match RTF.
				int32 separator = value.IndexOf('!');
				string columnName = StringUtil.X(value, 0, separator);
				string functionName = StringUtil.o(value, separator + 1);
				if (PY.Er(functionName, "RTF"))
				{
					// The lookahead token is consumed only after the suffix is confirmed as RTF;
					// any other suffix must leave the tokenizer where it was.
					tokenizer.NextToken();
					EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression> arguments = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression>();
					arguments.Add(new EvdeFen.Sql.SqlGeneralColumn(columnName));
					EvdeFen.Sql.SqlFormulaColumn formula = new EvdeFen.Sql.SqlFormulaColumn(functionName, columnName, arguments);
					return formula;
				}
				else return null;
			}
			else return null;
		}

		#endregion Methods 
	}
}
