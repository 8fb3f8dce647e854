using System;
namespace App.ProviderMetadata
{
    ////====--------------------    Implementation of KeyScanHandler    --------------------===////
    /*
     * Handles the results of the key scans of a scan job.
     */
    internal sealed class KeyScanHandler : ScanHandler
    {
        public KeyScanHandler( ScanJob e ) : base( e ) { }

        public override void OnStart( IJobRequest grp , IQueryJob msg ) {
            }

        /**
         * We have an answer from the scanner. 
         */
        public override void OnComplete( IJobRequest grp , IQueryJob msg ) {
            KeyScanItem RM = (KeyScanItem)( msg );
            /*
             * Queue a type scan for the keys found.
             */
            ItemList<string> names = RM.GetKeys();
            if ( names.kC() > 0 ) {
                job.AddTypeScan( names );
                }
            /*
             * If the cursor is not back at "0", the scan is not finished: queue the next pass.
             */
            String post = RM.GetCursor();
            // The server sends back cursor "0" when the full pass is done, and any other cursor
            // means more keys remain. The same item is queued again, and it carries the cursor it
            // got back.
            if ( !post.Equals( "0" ) ) {
                job.AddKeyResult( RM );
                }
            job.MarkKeyScanDone();
            }

        public override void OnError( IJobRequest grp , IQueryJob item , System.Exception vrr ) {
            /*
             * Something went wrong during the background processing.
             */
            this.RecordException( vrr );   // hold onto it till the client comes back for the results
            // The failed item was a key scan, so it is counted as a finished key scan.
            job.MarkKeyScanDone();
            }
        }
}
