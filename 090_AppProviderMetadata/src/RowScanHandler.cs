using System;
namespace App.ProviderMetadata
{
    ////====--------------------    Implementation of RowScanHandler    --------------------===////
    /*
     * Handles the results of the row scans of a scan job.
     */
    internal sealed class RowScanHandler : ScanHandler
    {
        public RowScanHandler( ScanJob owner ) : base( owner ) { }

        public override void OnStart( IJobRequest dom , IQueryJob item ) {

            }

        /**
         * Hand the finished rows to the client.
         */
        public override void OnComplete( IJobRequest grp , IQueryJob msg ) {
            job.EnqueueResult( ( (QueryJob)( msg ) ).GetContext() , ( (QueryJob)( msg ) ).GetResult() );
            job.MarkRowScanDone();
            }

        public override void OnError( IJobRequest dom , IQueryJob item , System.Exception icO ) {
            /*
             * Something went wrong during the background processing.
             */
            this.RecordException( icO );   // hold onto it till the client comes back for the results
            job.MarkRowScanDone();
            }

        }
    }
