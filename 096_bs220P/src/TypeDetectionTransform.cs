/*
 * Infers column types from the first rows of a result, then writes one column description per
 * detected column into the OperationContext. uN(cfg) must run first. It builds the TypeScanner
 * from the culture, percentage and date-format settings, and it resets the row counter and the
 * ordinal maps. ui counts each row toward the scan depth. uQ feeds the row's keyed values to the
 * scanner and records name-to-ordinal pairs in both directions. ur then scans the context's
 * pending record and writes the primary key column first, followed by the remaining columns, each
 * through Y.
 */
using System.Data.Common;
using System;
using EvdeFen.Sql;

namespace bs220P {
	internal class TypeDetectionTransform : RowTransformBase {

		private bool useColumnOrder;
		private TypeScanner scanner;
		private Rzh<int, string> ordinalNames;
		private int scanDepth;
		private int rowsScanned;
		private string tableName;
		private string primaryKey;
		private bool useSimpleNames;
		private string typeDetectionScheme;
		private Rzh<string, int> nameOrdinals;

		/// <summary>
		/// Not cleared in uN(cfg), so names generated under UseSimpleNames stay reserved for the
		/// life of this instance.
		/// </summary>
		private RtV<string> usedNames = new RtV<string>();

		    public TypeDetectionTransform()  : base(false, true) {
		    }

		    public override void uN(OperationContext cfg) {
				    TypeScanSettings settings = new TypeScanSettings();
				    settings.e = WK.hB( cfg.Pt( "PercentageToDecimal" ) , 
			false );
				
				    String culture = cfg.Pt("culture");
				    EvdeFen.Sql.IDataConnection connection;
				    String dateFormats;
				    
				    bool skip = WK.hq( culture );
				    if (!skip) {
				        settings.L = culture;
				    }
				    connection = (EvdeFen.Sql.IDataConnection) cfg.PJ("connection");
				    dateFormats = connection.GetConnectionProperty("PreferredDateFormats");
				    
				    skip = WK.hq( dateFormats );
				    if (!skip) {
				        // The scanner's date formats are set only when the connection supplies
				        // PreferredDateFormats; the property text is passed through WK.jM first.
				        settings.o = WK.jM( dateFormats, true );
				    }
				    scanner = new TypeScanner(settings);
					    // Defaults to 100 rows when RowScanDepth is not given.
					    scanDepth = WK.hP( cfg.Pt( "RowScanDepth" ) , 
			100 );
					    this.rowsScanned = 0;
					    tableName = cfg.Pt("TableName");
					    useSimpleNames = WK.hB( cfg.Pt( "UseSimpleNames" ) , 
			false );
						primaryKey = WK.ha( cfg.Pt( "PrimaryKey" ) , 
			"" );
						typeDetectionScheme = cfg.Pt("TypeDetectionScheme");

				    ordinalNames = new Rzh<int, string>();
				    nameOrdinals = new Rzh<string, int>();
		    }

			    public override void ui(Record row) {
				
				    this.rowsScanned++;
			    }

			    public override void uQ(Record row) {
				    
				    String[] keys = row.PQ();
				    
				    for (int i = 0; i < keys.Length; i++)
				    {
				        String key = keys[i];
				        // Keys missing from the row's PS() map, and keys WK.hq reports true for,
				        // are not scanned, because they have no ordinal to record.
				        bool skip = !row.PS().ContainsKey(key) || WK.hq(key);
				        
				        if (!skip) {
				            int ordinal = (int)row.PS()[key];
				            // The two maps let ur look up a name by ordinal for ordered output,
				            // and an ordinal by name otherwise.
				            nameOrdinals.n(key, ordinal);
				            ordinalNames.n(ordinal, key);
				            scanner.q(key, row.Pi(key));
				        }
				    }
			    }

			    public override bool uN() {
				
				    // Checked after ui has counted the row. With the default depth of 100, rows 1
				    // to 100 give true and row 101 gives false.
				    bool result = this.rowsScanned <= scanDepth;
				    
				    return result;
			    }

			    public override void ur(OperationContext cfg) {
				    ScannedColumn column;
				    String name, key;
				    // The record held by the context is also scanned when its Pd() collection is
				    // not empty.
				    bool skip = cfg.PJ().Pd().Count <= 0;
				    if (!skip) {
				        uQ(cfg.PJ());
				    }

				    skip = WK.hq( primaryKey );
				    if (!skip) {
				        column = scanner.T().U(primaryKey);
				        // If the key is not part of the scanned metadata,
				        // add it to the bindings.
				        skip = ! ( column == null );
				        if ( !skip) {
				            // A key the scanner never saw is described as a string column.
				            column = new ScannedColumn(primaryKey);
				            column.D("string");  
				        }
				        // The primary key is emitted before any other column, with ordinal 1.
				        AddColumn(cfg, column, 1);
				    }

				    skip = ! useColumnOrder;
				    if ( !skip) {

				        // Iterate over the order of the table information
				        // and add each non-system column as a header item.
				        for (int i = 0; i < ordinalNames.j(); i++) {
				            name = ordinalNames.U(i);
				            // rows@next and the primary key are left out here, because the key was
				            // already written above.
				            skip = WK.hf( name, "rows@next" ) || WK.hf( name, primaryKey ) || name==null;
				            if ( !skip ) {
					            AddColumn( cfg, scanner.T().U(name), i );
					        }
				        }
					} else {

				        String[] names = WK.si( scanner.E().D() );
				        for (int l = 0; l < names.Length; l++) {
				            key = names[l];
				            skip = WK.hf( key, "rows@next" ) || WK.hf( key, primaryKey);
					        if ( !skip ) {
					            // The ordinal comes from the name recorded during uQ, not from the
					            // loop position.
					            AddColumn( cfg, scanner.T().U(key), nameOrdinals.U(key) );
					        }
				        }
					}
				}

				private void AddColumn(OperationContext cfg, ScannedColumn col , int ordinal) {
				        Y( cfg, col, ordinal, true );
				    }

				    protected internal virtual void Y(OperationContext cfg, ScannedColumn col, int ordinal, bool storeRow) {
				
				        cfg.PJ().PS((string)null);
				        // When WK.hf matches the scheme against none, every column is typed as
				        // string, whatever the scanner detected.
				        String type = WK.hf(this.typeDetectionScheme, "none") ? "string" : col.r();

				        // With UseSimpleNames, the scanned name goes through WK.Fn and then WK.R
				        // against usedNames. Otherwise the scanned name is used unchanged.
				        String colName = useSimpleNames ? WK.R(usedNames, WK.Fn(col.S()), true) : col.S();
				        bool skip = !WK.hf(colName, primaryKey);
				        if (!skip) {
				        cfg.Xh("ColumnName", colName);
				        // A key column is forced to ordinal 1, whatever ordinal the caller passed.
				        ordinal = 1;
				        cfg.Xh("IsKey", "true");
				        } else {
				
				        cfg.Xh("IsKey", "false");
				        }
				
				        cfg.Xh("Ordinal", ordinal.ToString());
				        cfg.Xh("other:Ordinal", ordinal.ToString());
				
				        cfg.Xh("ColumnName", colName);
				
				        cfg.Xh("TableName", tableName);
				        // The scanned name is stored as other:internalname even when ColumnName
				        // was simplified.
				        cfg.Xh("other:internalname", col.S());
				        // unknown becomes string, and currency becomes decimal with an
				        // other:iscurrency flag; every other detected type is written unchanged.
				        skip = !Cxg.V(type, "unknown");
				        if ( !skip ) {
				            type = "string";
				        } else {
				            skip = !Cxg.V(type, "currency" );
				            if (!skip) {
				                type = "decimal";
				                cfg.Xh("other:iscurrency", "true");
				            }
				        }
				        cfg.Xh("DataTypeName", type);
				
				        cfg.Xh("IsReadOnly", "false");
				        cfg.Xh("Description", "autogenerated.");
				        // AddColumn always passes true, so PK() runs for every column that ur
				        // emits.
				        skip = !storeRow;
				        if ( !skip) {
				        cfg.PK();
				        }
				    }
			}
} // namespace bs220P
