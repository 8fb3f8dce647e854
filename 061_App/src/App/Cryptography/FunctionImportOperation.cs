using System;
using System.Data.Common;

using EvdeFen.Sql;

namespace App.Cryptography
{
    /*
     * Sends a function import request and passes the results back to the request context.
     */
    internal class FunctionImportOperation : FeedQueryBase, ICommand, IColumnSink
    {

        public string GetEmptyText()
        {
            string text = "";
			
			return text;
        }

		/*
		 * Executes the function import request for the query held by the request context.
		 */
        public void Execute( IRequestContext context )
        {
            this.q( context );

            this.ExecuteFunctionImport( context );
		}

		/*
		 * Uses a search request for the "odataSearch" operation and sets the id
		 * from the source table when one is given.
		 */
        public void ExecuteFunctionImport( IRequestContext context )
        {
            ICommand request = null ;
            string operationName = csa.QG( "operationname" );

            // Only "odataSearch" gets a request object; for any other operation name, null is
            // passed on.
            if( operationName.Equals( "odataSearch" ) ) {

                request = new PipelineStage();
            }
                
            string sourceTable = csa.QG( "sourcetable" );

            // The id is set only when a source table name is given; otherwise the request keeps
            // the id it already has.
            if( !FeatureFlags.lp( sourceTable ) ) {
                
                this.a.FP( "id" , this.h( null , sourceTable , this.s() , false , this.a , "" ) );
            }
                
            context.ka( request , this.a , this );
        }

		/// <summary>
		/// Called when the responses are complete; it ends the result output on csa.
		/// </summary>
		public void Finish( ResponseParameters parameters )
        {
            csa.QX();
		}
	}
}
