using System;
namespace App.ProviderMetadata
{
    ////====--------------------    Implementation of TypeScanHandler    --------------------===////
    sealed class TypeScanHandler : ScanHandler
    {
        public TypeScanHandler( ScanJob owner ) : base( owner ) { }

        public override void OnStart( IJobRequest grp , IQueryJob msg ) {
            }

        /**
         * Queue a row scan for the keys and the types found.
         */
        public override void OnComplete( IJobRequest grp , IQueryJob item ) {
            TypeScanItem rh = (TypeScanItem)( item );
            // Row scans use the job's start ticks as their deadline, the same value the key and
            // type scans were given.
            job.AddRowScan( job.GetStartTicks() , rh.GetTypeKeys() , rh.GetResults() );
            job.MarkTypeScanDone();
            }

        public override void OnError( IJobRequest grp , IQueryJob item , System.Exception icO ) {
            /*
             * Something went wrong during the background processing.
             */
            this.RecordException( icO );   // hold onto it till the client comes back for the results
            job.MarkTypeScanDone();
            }

        }
    }
