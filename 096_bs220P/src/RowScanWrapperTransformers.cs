/*
 * Row transforms that are set up once from an OperationContext in uN(cfg) and then receive each
 * Record through ui and uQ. The parameterless uN() returns a flag computed from what those calls
 * saw. State lives in fields filled during configuration, so uN(cfg) must run before any row
 * arrives. Two of the transforms track keys or row counts: one flags rows with no keys, the other
 * builds a follow-up page URL. The other two rewrite row values, either turning numeric fields
 * into date-time text or applying column definitions loaded for a table.
 */
using System.Collections;
using System.Data.Common;

using System;
using EvdeFen.Sql;

namespace bs220P {
	internal class KRB : RowTransformBase {

		/// <summary>
		/// Set again for every row in ui: true when the row's key list PQ() is empty.
		/// </summary>
		protected internal bool B;
		protected internal bool N;

		    public KRB()  : base(true, true) {
		    }

			    public override void uN(OperationContext cfg) {
				
				    N = WK.hB( cfg.Pt( "showemptyrows" ) , 
			false );
			    }

			    public override void ui(Record row) {
				
				    this.B = row.PQ().Length == 0;
			    }
			    public override void uQ(Record row) {
			    }
			    public override bool uN() {
				
				    // Example: for a row with no keys and showemptyrows unset, the result is true;
				    // with showemptyrows set to true, the result is always false.
				    bool result = this.B && !N;
				    
				    return result;
			    }
			    public override bool uQ() {
				    
				    bool result = uN();
				    
				    return result;
			    }
		}

	internal class KRW : RowTransformBase {
		    public KRW()  {
		    }
			
			private static string PageSizeKey = "transform:pageSize"; 
			
		    private string lastKey;
		    private string keyAttribute;
		    private string urlParam;
		    private int pageSize;
		    private int rowCount;
			
		    internal bool X = true;
	public override void uN(OperationContext cfg) {
		    this.keyAttribute = WK.ha( cfg.Pt( "KeyAttr" ) , 
			"Id" );
		    urlParam = cfg.Pt("UrlParam");
		    rowCount = 0;
		    // Defaults to -1 when the setting is absent, so after the first row rowCount >=
		    // pageSize always holds and X stays true.
		    pageSize = WK.hP( cfg.Pt( PageSizeKey ) , 
			-1 );
			X =	! WK.hB( cfg.Pt("isSingleRow"), false );
	}

	public override void ui(Record row) {
		    // The row is counted before the comparison, so with pageSize 50 X first becomes true
		    // on the 50th row.
		    X = ( rowCount = rowCount + 1 ) >= pageSize;
	}

	public override void uQ(Record row) {
		    this.lastKey= row.Pi(this.keyAttribute);
	}

	public override void ur(OperationContext cfg) {
		    
		    String orig = cfg.Pt("url");
		
		    // When WK.hq reports true for the last key, no new URL is handed to the page provider.
		    bool skip = WK.hq( lastKey );
		    if (!skip) {
		        String param = "&" + urlParam + "=";
		        // An existing parameter has its value replaced by the last key. Because the match
		        // needs a leading "&", a parameter in first position is appended again instead.
		        int index = orig.IndexOf(param);
		        String u = "";
		        skip = index <= 0;
		        if (!skip) {
		            // valueEnd marks the next & after the old value; text from there on is kept
		            // after the new key, and when no & follows, nothing is appended after it.
		            int valueEnd = orig.IndexOf('&', index + param.Length);
		            u = Cxg.C( orig, 0, (index + param.Length) )+ lastKey + (valueEnd < 0 ? "" : orig.Substring(valueEnd));
		        } else {
		            u = orig + param + lastKey;
		        }
		        ((zQ) cfg.PJ("pageprovider")).Fv(u);
		    }
	}

    public override bool uN() {
	        return X;
		}
	}

	internal class KRt : RowTransformBase {
		 
		    public override void uN(OperationContext cfg) {
		        EvdeFen.Sql.ColumnInfo column;
				String columnName;
				EvdeFen.Sql.ColumnInfo[] columns = IM.p(cfg, cfg.Pt("query:table")).k();
				for ( int i = 0; i < columns.Length; i++ ) {
					column = columns[ i ];
		            columnName = column.GetColumnName();
		
		            // Only columns whose data type code equals 6 are collected for conversion.
		            bool skip = !(column.GetDataType() ==6);
		            if (!skip) {
						// The OutputName extra info is preferred; when WK.hq reports true for it,
						// the column name is used instead, and either one is lowercased.
						Y.Add( WK.hq( column.GetExtraInfo( "other:OutputName" ) ) ? columnName.ToLower() : column.GetExtraInfo( "other:OutputName").ToLower() );
		            }
		        }
		    }

		    private Cgn<string> Y = new Cgn<string>();
		    public override void uQ(Record row) {
				string name;
				string value;
				long number;
				DateTimeValue converted;
				System.Collections.IEnumerator enumerator = Y.GetEnumerator();
				try {
					while ( enumerator.MoveNext() ) {
		            name = (String)enumerator.Current;
		            value = row.Pi( name );

					if ( !WK.hq( value ) ) {
						// long.Parse throws on text that is not an integer within long range, so
						// every collected column must hold whole numbers or values WK.hq skips.
						number = long.Parse( value );
						converted = DateTimeValue.H( number , true );
						value = converted.ToString();
					}
					// The value is written back even when it was not converted.
					row.tP( name, value );
		    }
				} finally {
					var disposable = enumerator as IDisposable;
		            if ( disposable != null ) disposable.Dispose();
		        }
		}

	}

	internal class KRs : RowTransformBase {
		 
		    protected internal ColumnDefinitions s;
		    protected internal string O;
		
		    public override void uN( OperationContext cfg ) {
		        this.O = cfg.Pt("transform:tableName");
		        this.s = IM.B( (EvdeFen.Sql.IDataConnection) (SmartsheetDataConnection) cfg.PJ( "connection" ), this.O );
		    }

		    public override void uQ( Record row ) {
		        IM.p( (CxL) (object) row.PS() , this.s, "other:internalname" );
				// Once a single row has been processed, uN() returns false.
				S =	true;
			}
		
		    public override bool uN() {
		        return (alwaysDone) ? true :
			! S;
			}
		
			protected internal bool S = false;
		
		    private bool alwaysDone = false;
		    }
} // namespace bs220P
