/*
 * Shared base for the key, type and row scan handlers: each owns one WorkQueue built with itself
 * and 1, Enqueue passes scan items to it, and subclasses supply OnStart, OnComplete and OnError.
 */
using System;
namespace App.ProviderMetadata
{
    ////====--------------------    Implementation of ScanHandler    --------------------===////
    /*
     * Base for the handlers that run the items of a scan job on a background work queue.
     */
    internal abstract class ScanHandler : IRequestHandler
    {
        protected internal ScanJob job;
        public WorkQueue queue;
        protected internal ItemList<System.Exception> exceptions = null;   // errors raised by the background items

        public abstract void OnStart( IJobRequest grp , IQueryJob item );
        public abstract void OnComplete( IJobRequest grp , IQueryJob item );
        public abstract void OnError( IJobRequest grp , IQueryJob item , System.Exception vrr );

        protected internal ScanHandler( ScanJob owner ) {
            job = owner;
            queue = new WorkQueue( this , 1 );
            }

        public void Enqueue( IQueryJob j ) {
            queue.u( j );
            }

        /// <summary>
        /// ScanJob.Stop calls this on each handler it has created.
        /// </summary>
        public void Close() {
            if (( queue != null )) {
                queue.o();
                }
            }

        /// <summary>
        /// Every error is kept in exceptions, created on first use; a RedisTimeoutException is also
        /// passed to job.SetError, which makes ScanJob.TakeResult throw it to the client.
        /// </summary>
        public void RecordException( System.Exception error ) {
            if ( error is RedisTimeoutException ) {
                job.SetError( (RedisTimeoutException)error );
                }
            if ( exceptions == null ) {
                exceptions = new ItemList<Exception>();
                }
            exceptions.Add(error);
            }

        /// <summary>
        /// A RedisCommandException from ResolveConnection is recorded instead of thrown, and Np is
        /// then not called, so the request stays as it was.
        /// </summary>
        public void AssignConnection( IJobRequest grp ) {
            /*
             * Give the request a connection if it has none yet
             */
            object field = grp.jT();
            if ( field == null ) {
                RedisConnection connection = null;
                try {
                    connection = job.ResolveConnection ();
                    }
                catch ( RedisCommandException nx ) {
                    this.RecordException( nx );
                    }
                if (( connection != null )) {
                    grp.Np( connection );
                    }
                }
            }

        public void OnOpening( IJobRequest grp ) {

            }

        public void OnClosing( IJobRequest grp ) {

            }


        }
    }
