/*
 * Inserts entities through an HTTP service, using the parsed SQL that the request context holds
 * under "query". Execute calls this.q, loads the parser and its insert node into fields, and runs
 * ExecuteInsert, which sends one insert through this.u when the statement has no select. For
 * INSERT ... SELECT, ExecuteBatchInsert reads every source row, writes a multipart batch body with
 * one POST part and payload per row, sends it through context.Mo and passes the responses to
 * this.y. Parser and InsertStatement are shared fields, so ExecuteInsert reloads them when both
 * are null.
 */
using System;
using System.Data.Common;

using EvdeFen.Sql;

namespace App.Cryptography
{
    /*
	 * Sends an HTTP POST request. When the rows to insert come from a select,
	 * one batch request with a POST per row is sent instead.
	 */
    internal class InsertOperation : FeedQueryBase, ICommand
    {
        /// <summary>
        /// When not null, this replaces tableHref as the start of each batch POST url.
        /// </summary>
        protected internal string TargetUrlOverride;

		protected internal EvdeFen.Sql.SqlXsertStatement InsertStatement;
        protected internal EvdeFen.Sql.SqlParser Parser;
        internal NamedDictionary<string, EvdeFen.Sql.ColumnInfo> ColumnsByName = new NamedDictionary<string, EvdeFen.Sql.ColumnInfo>() ;

		/// <summary>
		/// EntityPath and EntityNamespace are passed to this.u on the single-insert path; both
		/// start empty.
		/// </summary>
		protected internal string EntityPath = "";
		protected internal string EntityNamespace = "";
		/// <summary>
		/// While true, which is the default, a trailing "/" is added to each batch POST url.
		/// </summary>
		protected internal bool UseTrailingSlash = true;
        
        public string GetEmptyText()
        {
            string text = "";
			
			return text;
        }

		/*
		 * Executes the POST request for the query held by the request context.
		 */
        public void Execute( IRequestContext context )
        {
			this.q( context );
            // LoadStatement runs after this.q and before ExecuteInsert, which reads the fields it
            // sets.
            this.LoadStatement (context);
            this.ExecuteInsert( context );
		}
		
		public void ExecuteInsert( IRequestContext context ) {

            this.a.FP( "useidurl", Convert.ToString( csc ) );
            
            // The statement is reloaded only when both fields are null; a set Parser with a null
            // InsertStatement is kept and takes the single-insert path.
            if (Parser == null && InsertStatement == null) {
                this.LoadStatement(context);
            }
            
            // A plain INSERT with values, or an absent insert node, sends one request;
            // INSERT ... SELECT goes through the batch path.
            if ( InsertStatement == null || InsertStatement.GetSelect() == null ) {
                                
                this.u( context , ColumnsByName , new InsertRequestFactory() , this.EntityNamespace , this.EntityPath , "" , "insert" , null );
                
            } else {

                this.ExecuteBatchInsert( context );
            }

        }
    
     
        /// <summary>
        /// Uses the same layout as the delete batch: with Q true, one shared changeset wraps all
        /// POST parts; otherwise each row gets its own changeset (guid_1, guid_2 in test mode).
        /// Content-ID counts rows from 1.
        /// </summary>
        private void ExecuteBatchInsert(IRequestContext context) {
            
            bool testMode = ! FeatureFlags.lp( this.e.GetConnectionProperty( "HTTPTestFile" ) );
            string batchId = testMode ? "guid" : FeatureFlags.m();

            TextBuilder body = new TextBuilder();

            if( Q ) {
                
                body.PB( "--batch_" ).PB( batchId ).PB( "\r\n" );
                
            }

            string changesetId = testMode ? "guid" : FeatureFlags.m();

            if( Q ) {
                
                body.PB( "Content-Type: multipart/mixed; boundary=changeset_" ).PB( changesetId ).PB( "\r\n\r\n" );
                
            }
          
            EvdeFen.Sql.TableInfo table = FeedQueryBase.K( this.e , context , this.a , Parser.GetStatement().GetTable().GetSchema() , Parser.GetStatement().GetTableName() , true );
            String sourceTable = InsertStatement.GetSelect().GetTable().GetName();
            String tableName = table.GetTableName();
            // The table href is the result of FeatureFlags.vJ applied to the "batch_tablehref"
            // value from this.a.QS and to the table's own TableHref extra info.
            String tableHref = FeatureFlags.vJ( this.a.QS( "batch_tablehref" ) , table.GetExtraInfo( "other:TableHref" ) );

            // The host starts just past "://" (IndexOf plus 3); if it still contains "/",
            // StringHelper.A is called with 0 and the index of that first "/".
            String host = StringHelper.J( tableHref , tableHref.IndexOf("://") + 3 );

            if( host.Contains("/") ) {
                
                host = StringHelper.A( host , 0 , host.IndexOf("/") );  
            }
                
                
            double version = this.s() ; 
            String contentType = qc( table );

            NamedDictionary<String , ColumnMeta> columns = new NamedDictionary<String , ColumnMeta>();
                
            NamedDictionary<String , String> keyColumns = new NamedDictionary<String , String>();
                
            EntityKeyContext keyContext = new EntityKeyContext();
                
            // u is called with the column map, the key-column map and the key context before any
            // row is read.
            u( tableName , context , columns , keyColumns , keyContext );
                
            DataConnection connection = this.e.kB();
            ResultSet rows = null;
            EntityReader reader = null;

            // testFileMode is set when FeatureFlags.lp returns false for either
            // GenerateHTTPTestFile or HTTPTestFile, and it is passed to j for every payload.
            bool testFileMode = ! FeatureFlags.lp( this.e.GetConnectionProperty( "GenerateHTTPTestFile" ) ) || ! FeatureFlags.lp( this.e.GetConnectionProperty( "HTTPTestFile" ) );

            try {
                // The reader pairs the select's columns with the insert's column list; any failure
                // while opening the rows or building the reader becomes a DataAccessException.
                rows = connection.s( new SqlTable( sourceTable ) ); reader = new EntityReader( rows , InsertStatement.GetSelect().GetColumns() , InsertStatement.GetColumns() , InsertStatement.GetTable() , this.e );
            } catch ( System.Exception ex ) {
                
                throw new DataAccessException( ExceptionFormatter.J( ex ) );

            }
                

            if( rows.dG() > 0 ) {
                    
                for (int index = 0; rows.dF() ; index++) {
                        
                        // The suffix from this.qe for the current row is appended to both the url
                        // and the Host header value.
                        String entitySuffix = this.qe( rows );
                         
                        if( !Q ) {
                    
                            changesetId = testMode ? "guid_" + ( index + 1 ) : FeatureFlags.m(); 
                
                            body.PB( "--batch_" ).PB( batchId ).PB( "\r\n" );
                            body.PB( "Content-Type: multipart/mixed; boundary=changeset_" ).PB( changesetId ).PB( "\r\n\r\n" );
                            
                        }
                
                        body.PB( "--changeset_" ).PB( changesetId ).PB( "\r\n" );
                        body.PB( "Content-Type: application/http\r\nContent-Transfer-Encoding: binary\r\n\r\n" );

                        // With TargetUrlOverride null, an empty suffix and UseTrailingSlash true,
                        // the url is tableHref followed by "/".
                        String url = ( this.TargetUrlOverride != null ? this.TargetUrlOverride : tableHref ) + entitySuffix + ( this.UseTrailingSlash == true ? "/" : "" );
                        
                        body.PB( "POST " ).PB( url ).PB( " HTTP/1.1\r\nHost: " ).PB( host ).PB( entitySuffix ).PB( "\r\nAccept-Encoding: gzip, deflate\r\nContent-Type: " ).PB( contentType ).PB( "\r\nContent-ID: " ).PB( ( index + 1 ) ).PB( "\r\n" );
                        
                        if ( T ) {

                            body.PB( "Cookie: " ).PB( this.e.GetConnectionProperty( "_sapcookie" ) ).PB( "\r\n" );
                            body.PB( "X-CSRF-Token: " ).PB( this.e.GetConnectionProperty( "_sapcsrftoken" ) ).PB( "\r\n" );

                        }

                        // Only the exact type application/atom+xml gets the XML accept list; every
                        // other content type asks for JSON.
                        if( contentType.Equals( "application/atom+xml" ) ) {
                        
                            body.PB( "accept: application/atom+xml,application/atomsvc+xml,application/xml\r\n" );
                            
                        } else {
                        
                            body.PB( "accept: application/json\r\n" );
                        }
                        
                        String payload = j( rows , contentType , version , keyContext , columns , keyColumns , reader , "" , "" , "insert" , testFileMode );
                        
                        // An XML declaration is prepended only when FeatureFlags.lp returns false
                        // for the payload and the content type contains "xml".
                        if( ! FeatureFlags.lp( payload ) &&  contentType.Contains( "xml" ) ) {

                            payload = "<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>\r\n" + payload;
                        }

                        // Content-Length is the Length of FeatureFlags.YF(payload), taken after
                        // any XML declaration was added.
                        body.PB( "Content-Length: " ).PB( FeatureFlags.YF( payload ).Length ).PB( "\r\n" );

                        body.PB( "\r\n" ).PB( payload ).PB( "\r\n\r\n" );

                        if( !Q ) {
                            
                            body.PB( "--changeset_" ).PB( changesetId ).PB( "--\r\n\r\n" );
                        }
                    }
                
                    // For each i below reader.k.Length, the value at column reader.e[i] is
                    // checked. A value containing "#temp" past position 0 is passed to
                    // TempTableCleaner.R with a new connection from this.e.kB(); a value that
                    // starts with "#temp" is skipped. A failure there becomes a
                    // DataAccessException.
                    for ( int i = 0 ; i < reader.k.Length ; i++ )  {
                    
                    String value = rows.kh( reader.e[ i ] );
                    
                    if( value != null && value.ToLower().IndexOf( "#temp" ) > 0 ) {
                    
                        try {
                        
                            TempTableCleaner.R( this.e.kB() , value );
          
                        } catch ( System.Exception ex ) {
                
                            throw new DataAccessException( ex );
                        }
                    }
                }
            }

            if( Q ) {
                
                body.PB( "--changeset_" ).PB( changesetId ).PB( "--\r\n\r\n" );
            }

            body.PB( "--batch_" ).PB( batchId ).PB( "--\r\n");

            this.a.FP("batchid", batchId );
            this.a.FP("postdata", body.ToString());
            // With Q false, continueonerror is always "true"; with Q true it takes the
            // ContinueOnError connection property.
            this.a.FP("continueonerror", Q ? this.e.GetConnectionProperty("ContinueOnError") : "true");


            this.J( this.a );

            this.a.FP( "parentType" , "Singleton" );
            
            // For content types containing "xml", "RepeatPath" is set to the properties element
            // under each entry.
            if ( contentType.Contains( "xml" ) ) {
                
                this.a.FP( "RepeatPath" , "/entry/content/properties" );

            }
                
            ResponseParameters[] responses = context.Mo (new ResponseHandler(), this.a );
                
            // No per-row entries are kept for inserts, so this.y gets null where the delete batch
            // passes its pages.
            this.y( context , connection , keyColumns , responses , csc , null);

        }
        

		/// <summary>
		/// Reads the parser from the context under "query" and keeps its insert node; both fields
		/// are overwritten on every call.
		/// </summary>
		private void LoadStatement(IRequestContext context) {

		    this.Parser = (EvdeFen.Sql.SqlParser) context.Qe("query");
		    this.InsertStatement = Parser.GetInsert();

		}
    }
}
