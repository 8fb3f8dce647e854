/*
 * Fills a DataTable's schema and rows from a source while reporting progress; disposing releases
 * what the filler holds.
 */
using System;
using System.Data;
using Syrilix.CloudConnector.Common;

namespace Syrilix.Data.Synchronization.Base
{
    internal interface ITableFiller : IDisposable, IProgressIndicator
    {
        void FillSchema(DataTable table);
        void Fill(DataTable table, int count);
    }
}
