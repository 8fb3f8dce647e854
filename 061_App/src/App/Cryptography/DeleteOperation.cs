/*
 * Deletes entities through an HTTP service, using the parsed SQL that the request context holds
 * under "query". Execute calls this.q and then ExecuteDelete. ExecuteDelete resolves the target
 * table. For a DELETE with plain criteria it sends one DeleteRequest for the id derived from those
 * criteria. For a DELETE fed by a select, BuildBatchDelete reads every source row, writes a
 * multipart batch body with one DELETE part per row, sends it through context.Mo, and hands the
 * responses, the key-column map and one entry per row to this.y.
 */
using System;
using System.Data.Common;

using EvdeFen.Sql;

namespace App.Cryptography
{
    /*
	 * Sends an HTTP DELETE request. When the rows to delete come from a select,
	 * one batch request with a DELETE per row is sent instead.
	 */
    internal class DeleteOperation : FeedQueryBase, ICommand
    {
        /// <summary>
        /// When FeatureFlags.lp returns false for this value, it is sent as the "id" in place of
        /// the one derived from the criteria; it starts as an empty string.
        /// </summary>
        protected internal string OverrideId = "";

        /// <summary>
        /// Returns a new empty string on every call and has no other effect.
        /// </summary>
        public string GetEmptyText()
        {
            string text = "";
			
			return text;
        }

		/*
		 * Executes the DELETE request for the query held by the request context.
		 */
        public void Execute( IRequestContext context )
        {
			// Execute runs this.q before ExecuteDelete; calling ExecuteDelete directly skips that
			// step.
			this.q( context );

            this.ExecuteDelete( context );
		}

		public void ExecuteDelete( IRequestContext context ) {

            // Convert.ToString turns csc into "True" or "False" for the "useidurl" entry; the same
            // csc flag later decides whether batch entries hold the row url or the key values.
            this.a.FP( "useidurl", Convert.ToString( csc ) );

            // The cast throws InvalidCastException if the value stored under "query" is not a
            // SqlParser.
            EvdeFen.Sql.SqlParser parser = (EvdeFen.Sql.SqlParser) context.Qe( "query" );

            // The schema and table name come from the parsed statement, and the TableInfo returned
            // here is used by both the single and the batch path.
            EvdeFen.Sql.TableInfo table = FeedQueryBase.K( this.e , context , this.a , parser.GetStatement().GetTable().GetSchema() , parser.GetStatement().GetTableName() , true );

            // A plain DELETE with criteria, or a statement with no delete node, removes one entity;
            // a DELETE driven by a select goes through the batch path.
            if ( parser.GetDelete() == null || parser.GetDelete().GetSelect() == null )
            {
                EvdeFen.Sql.SqlConditionNode criteria = parser.GetStatement().GetCriteria();
                // The id is computed by this.E from the WHERE criteria, the resolved table and the
                // value of this.s().
                String id = this.E( criteria , table , this.s() );

                this.a.FP( "id" , !FeatureFlags.lp( OverrideId ) ? OverrideId : id );

                this.J( this.a );
                this.f( this.a , table );

                try
                {
                    // Only MirorelException is caught below, so any other exception from this.R
                    // propagates unchanged.
                    this.R( new DeleteRequest() , null );
                }
                catch ( MirorelException ex )
                {
                    // These service messages all mean the target entity could not be found or
                    // addressed, so they are rethrown as an ODataRequestException with the same
                    // text. Any other MirorelException is rethrown as is.
                    if ( FeatureFlags.YH( ex ).Contains( "Resource not found for the segment" ) || FeatureFlags.YH( ex ).Contains( "The specified entity does not exist." ) || FeatureFlags.YH( ex ).Contains( "Resource could not be discovered." ) || FeatureFlags.YH( ex ).Contains( "Id is malformed." ) )
                    {
                        throw new ODataRequestException( FeatureFlags.YH( ex ) );
                    }
                    else
                    {
                        throw ex;
                    }
                }

                // Reached only when the request returned without throwing; the affected-row count
                // is given as the fixed text "1" because this path addresses one id.
                context.Me( "@affectedrows" , "1" );
                context.QX();
            }
            else
            {
                // The already resolved table is passed on, so the batch path does not resolve it
                // again.
                BuildBatchDelete( context , parser , table );
            }
        }

        /// <summary>
        /// Example with two source rows: when Q is true the body has --batch_guid, one changeset
        /// header, two parts each opened by --changeset_guid, then --changeset_guid-- and
        /// --batch_guid--. When Q is false, every row gets its own batch header and changeset
        /// (guid_1, guid_2 in test mode), each closed after its part, and only --batch_guid--
        /// follows the loop.
        /// </summary>
        private void BuildBatchDelete(IRequestContext context, SqlParser parser, TableInfo table) {

            // testMode is set when FeatureFlags.lp returns false for the HTTPTestFile property;
            // boundary ids are then the fixed text "guid" instead of values from FeatureFlags.m.
            bool testMode = ! FeatureFlags.lp( this.e.GetConnectionProperty( "HTTPTestFile" ) );
            string batchId = testMode ? "guid" : FeatureFlags.m();

            TextBuilder body = new TextBuilder();

            // With Q true, the batch header and one shared changeset header are written once here,
            // before any row; with Q false they are written for each row inside the loop.
            if( Q ) {
                
                body.PB( "--batch_" ).PB( batchId ).PB( "\r\n" );
            }
                
            string changesetId = testMode ? "guid" : FeatureFlags.m();

            if( Q ) {
                
                body.PB( "Content-Type: multipart/mixed; boundary=changeset_" ).PB( changesetId ).PB( "\r\n\r\n" );
                
            }
                
            String tableName = table.GetTableName();
            String tableHref = table.GetExtraInfo("other:TableHref");
            // The rows to delete are read from the table named in the select, not from the delete
            // target.
            String sourceTable = parser.GetDelete().GetSelect().GetTable().GetName();
            String host = StringHelper.J( tableHref , tableHref.IndexOf("://") + 3 );

            if( host.Contains("/") ) {
                
                host = StringHelper.A( host , 0 , host.IndexOf("/") );
                
            }

            // columns maps each lowercased column name to its ColumnMeta; keyColumns maps each key
            // column's internal name to its column name. The loop below fills both from the target
            // table's column metadata.
            NamedDictionary<String , ColumnMeta> columns = new NamedDictionary<String , ColumnMeta>();
                
            NamedDictionary<String , String> keyColumns = new NamedDictionary<String , String>();
                
            EvdeFen.Sql.ColumnInfo[] columnInfos = SqlHelper.u( context , table.GetCatalogName() , table.GetSchemaName() , tableName );

            for (int i = 0; i < columnInfos.Length; i++)
            {
                ColumnMeta column = new ColumnMeta();

                column.H = columnInfos[i].GetColumnName();
                column.cvn = columnInfos[i].GetExtraInfo("other:internalcolumnname");
                
                // Columns whose internal name starts with "EvdeFen." are left out of both maps,
                // so they never take part in building a row URL or a key entry.
                if( column.cvn.StartsWith("EvdeFen.") ) {
                    
                    continue;
                }

                column.i = columnInfos[i].GetDataType();
                column.A = columnInfos[i].GetExtraInfo("other:internaldatatype");
                column.X = columnInfos[i].GetExtraInfo("other:schemanamespace");
                column.d = columnInfos[i].GetIsKey();

                if( column.d ) {
                    
                    keyColumns.R( column.cvn , column.H );
                }

                columns.R( column.H.ToLower() , column );

            }
                
            DataConnection connection = this.e.kB();
            ResultSet rows = null;
            EntityReader reader = null;

            try {
                // The EntityReader gets the select's column list twice, plus the delete target
                // table; a failure while opening the rows or building the reader becomes a
                // DataAccessException with text from ExceptionFormatter.J.
                rows = connection.s( new SqlTable( sourceTable ) ); reader = new EntityReader( rows , parser.GetDelete().GetSelect().GetColumns() , parser.GetDelete().GetSelect().GetColumns() , parser.GetDelete().GetTable() , this.e ) ;
            } catch ( System.Exception ex ) {
                
                throw new DataAccessException( ExceptionFormatter.J( ex ) );

            }

            PageInfo pages = new PageInfo();

            int etagIndex = -1;
            // With no rows the loop is skipped but the closing boundaries below are still written,
            // so with Q false the body holds only --batch_<id>--.
            if( rows.dG() > 0 ) {
                    
                for (int index = 0; rows.dF() ; index++) {
                        
                    ResponseParameters row = FeedQueryBase.g( csa , rows , reader );
                    
                    // The row's entity URL is built by t from the column map, the table, this.s()
                    // and the row parameters.
                    String url = t( columns , table , this.s() , false , row , ""  );
                        
                    // The etag column is looked up once, on the first row, and that position is
                    // reused for later rows; if the column is absent, etagIndex stays -1 and each
                    // etag starts empty before this.qk.
                    if( index == 0 && rows.ke( "etag" ) > -1 ) {
                        
                        etagIndex = rows.ke( "etag" );
                    }
                        
                    String etag = "";
                        
                    if( etagIndex > -1 ) {
                        
                        etag = rows.kh( etagIndex );
                    }
                        
                    etag = this.qk( etag );
                         
                    if( !Q ) {
                    
                        // In test mode, per-row changeset ids run guid_1, guid_2 and so on, in
                        // step with the Content-ID values.
                        changesetId = testMode ? "guid_" + ( index + 1 ) : FeatureFlags.m();
                
                        body.PB( "--batch_" ).PB( batchId ).PB( "\r\n" );
                        body.PB( "Content-Type: multipart/mixed; boundary=changeset_" ).PB( changesetId ).PB( "\r\n\r\n" );
                            
                    }
                
                    body.PB( "--changeset_" ).PB( changesetId ).PB( "\r\n" );
                    body.PB( "Content-Type: application/http\r\nContent-Transfer-Encoding: binary\r\n\r\n" );
                    // Content-ID counts from 1, so the part for row index 0 carries Content-ID 1;
                    // the value of this.V() is appended directly after the url.
                    body.PB( "DELETE " ).PB( url  ).PB( this.V() ).PB( " HTTP/1.1\r\nHost: " ).PB( host ).PB( "\r\nAccept-Encoding: gzip, deflate\r\nContent-ID: " ).PB( ( index + 1 ) ).PB( "\r\n" );

                    // When T is set, the cookie and CSRF token kept as connection properties are
                    // copied into every part.
                    if ( T ) {

                        body.PB( "Cookie: " ).PB( this.e.GetConnectionProperty( "_sapcookie" ) ).PB( "\r\n" );
                        body.PB( "X-CSRF-Token: " ).PB( this.e.GetConnectionProperty( "_sapcsrftoken" ) ).PB( "\r\n" );
                        
                    }
                
                    if( this.i ) {

                        // If FeatureFlags.lp returns true for the etag, the wildcard "If-Match: *"
                        // is sent instead.
                        body.PB( !FeatureFlags.lp( etag ) ? "If-Match: " + etag + "\r\n" : "If-Match: *\r\n" );
                    }
                        
                    // One entry per row is added to pages in row order, so entries line up with
                    // the batch parts: with csc the entry holds the row url as "Id", otherwise it
                    // holds the row's key values.
                    if( csc ) {
                        
                        JsonDictionary idEntry = new JsonDictionary();
                        idEntry.t( "Id" , url );

                        pages.Add( idEntry );

                    } else {

                        JsonDictionary keyEntry = new JsonDictionary();
                        KeyEnumerator keys = keyColumns.A();

                        while( keys.Pe() ) {
                            
                            String internalName = ( String )keys.PB();
                            String columnName = keyColumns.y( internalName );
                                
                            // Key columns are matched to result columns by lowercased name; a key
                            // that is missing from the result or null in this row is left out, so
                            // an entry can be empty.
                            if( rows.ke( columnName.ToLower() ) > -1 ) {
                            
                                String value = rows.kh( rows.ke( columnName.ToLower() ) );
                                    
                                if( value != null ) {
                                    
                                    keyEntry.t( columnName , value );
                                        
                                }

                            }
                            
                        }
                        
                        pages.Add( keyEntry );

                    }
                    
                    
                    body.PB( "\r\n\r\n" );
                    
                    if( !Q ) {
                        
                        body.PB( "--changeset_" ).PB( changesetId ).PB( "--\r\n\r\n" );
                        
                    }
                }
            }                          

            // With Q true, the single shared changeset is closed once after all parts; the batch
            // delimiter is always closed last.
            if( Q ) {
                
                body.PB( "--changeset_" ).PB( changesetId ).PB( "--\r\n\r\n" );
            }

            body.PB( "--batch_" ).PB( batchId ).PB( "--\r\n" );

            this.a.FP( "batchid" , batchId );
            this.a.FP( "postdata" , body.ToString() );
            // With Q false, continueonerror is always "true"; with Q true it takes the
            // ContinueOnError connection property.
            this.a.FP( "continueonerror" , Q ? (this.e.GetConnectionProperty( "ContinueOnError" ) ) : "true" );

            this.J( this.a );

            this.a.FP("parentType", "Singleton");

            // The batch is sent through context.Mo with a new ResponseHandler, and this.y receives
            // the responses together with the per-row pages entries.
            ResponseParameters[] responses = context.Mo (new ResponseHandler(), this.a );
                
            this.y( context , connection , keyColumns , responses , csc , pages );
        }
    }
}
