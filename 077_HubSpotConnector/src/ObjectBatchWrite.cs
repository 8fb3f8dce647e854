/*
 * Writes batches of HubSpot object rows and maps each service response back to its input row.
 * PrepareRequest loads metadata, dispatches the builder and sets the URL and JSON body, switching
 * to PUT for the AssociationsLabelsInternal table. ExecutePush builds a POST to the builder's
 * direct-query URL, registers /json/results and /json/errors, chooses the key column and hands the
 * rows to WriteBatchRows. Responses carry an objectWriteTraceId, which CopyIdToRecord and
 * CopyIdFromTrace use to find the submitted values in BatchValuesByIndex and copy the key into the
 * result record.
 */
using System.Data.Common;
using System.Transactions;
using EvdeFen.Sql;

namespace HubSpotConnector
{
    internal class ObjectBatchWrite : rNz
    {
        /// <summary>
        /// True when the first mapped column is flagged hasUniqueValue; that column then replaces
        /// Id as the key and is added to the request columns.
        /// </summary>
        private bool useUniqueKey = false;

        private EvdeFen.Sql.ColumnInfo keyColumn;

        public override void PrepareRequest()
        {
            this.LoadTableAndMetadata();
            ((ConnectorBase)this).t.Dispatch();
            this.dgx = ((ConnectorBase)this).t.GetOutput();
            ((ConnectorBase)this).F.B(((HubSpotQueryBuilder)((ConnectorBase)this).t).BuildJsonBody());
            if (StringHelper.oE("AssociationsLabelsInternal", this.dgv))
            {
                ((ConnectorBase)this).K = "put";
                this.J = true;
            }
        }

        public override void ExecutePush(DataReader reader)
        {
            RequestClient client = new RequestClient();
            ((HubSpotQueryBuilder)((ConnectorBase)this).t).SetDirectQuery(true);
            ((ConnectorBase)this).t.Dispatch();
            this.dgx = ((ConnectorBase)this).t.GetOutput();
            ((ConnectorBase)this).K = "POST";
            ((ConnectorBase)this).F.IJ(this.dgx);
            ((ConnectorBase)this).F.t(((ConnectorBase)this).K);
            ((ConnectorBase)this).F.V("/json/results");
            ((ConnectorBase)this).F.V("/json/errors");
            this.RepeatPath = "/json/results";
            this.e.KK("PushRepeatPath", "true");
            ColumnMap columnMap = new ColumnMap(reader, this.B, (EvdeFen.Sql.IDataConnection)((ConnectorBase)this).n);
            // Only the first incoming column decides the key: if it has other:hasUniqueValue it
            // becomes keyColumn, otherwise the Id column is used.
            string firstColumnName = columnMap.buj[0];
            EvdeFen.Sql.ColumnInfo firstColumn = ColumnLookup.i(firstColumnName, ((ConnectorBase)this).b);
            this.useUniqueKey = StringHelper.ob(firstColumn.GetExtraInfo("other:hasUniqueValue"), false);
            if (this.useUniqueKey)
            {
                this.keyColumn = firstColumn;
            }
            else
            {
                this.keyColumn = ColumnLookup.i("Id", ((ConnectorBase)this).b);
            }

            // The request columns are computed after keyColumn and useUniqueKey are set, because
            // GetRequestColumns appends the key column.
            this.T = this.GetRequestColumns(((ConnectorBase)this).b);
            this.WriteBatchRows(reader, columnMap, client, this);
            this.dgz = null;
        }

        /// <summary>
        /// When a batch fails, error rows are built for the pending rows in L and written out, and
        /// then both L and the trace-id value map are cleared so the next batch starts empty.
        /// </summary>
        protected internal override void HandleError(ApiException error)
        {
            this.BuildErrorResults(error, this.L);
            this.FlushRecords();
            this.L.Clear();
            this.BatchValuesByIndex.Clear();
        }

        public override void AddSuccessRecord(ResultRow row)
        {
            row.KK("Success", "true");
            this.dha.Add(row);
        }

        public override void CollectRecord(ResultRow row)
        {
            this.ProcessResponseRecord(row, this.L);
        }

        /// <summary>
        /// Applies only to unique-key writes: the response's trace id selects the submitted values,
        /// whose key is copied into the record, and a missing entry leaves the record unchanged.
        /// </summary>
        protected internal override void CopyIdFromTrace(ResultRow response, ResultRow record)
        {
            if (!this.useUniqueKey)
            {
                return;
            }

            int traceId = StringHelper.jo(response.Oc("objectWriteTraceId"));
            LookupDictionary<string, string> values = this.BatchValuesByIndex.C(traceId);
            if (values != null)
            {
                string key = values.C(this.keyColumn.GetColumnName());
                record.KK(this.keyColumn.GetColumnName(), key);
            }
        }

        /// <summary>
        /// Does the same trace-id lookup as CopyIdFromTrace, but for whichever key column is in
        /// use.
        /// </summary>
        protected internal override void CopyIdToRecord(ResultRow response, ResultRow record)
        {
            int traceId = StringHelper.jo(response.Oc("objectWriteTraceId"));
            LookupDictionary<string, string> values = this.BatchValuesByIndex.C(traceId);
            if (values != null)
            {
                string key = values.C(this.keyColumn.GetColumnName());
                record.KK(this.keyColumn.GetColumnName(), key);
            }
        }

        public override void FlushRecords()
        {
            this.WriteRows(this.w, this.L, this.T);
        }

        /// <summary>
        /// Returns the non-key columns from SelectNonKeyColumns, with the unique key column
        /// appended last when one is used, copied into an array.
        /// </summary>
        protected internal override EvdeFen.Sql.ColumnInfo[] GetRequestColumns(PropertyGroup table)
        {
            ItemList<ColumnInfo> columns = HubSpotBatchConnector.SelectNonKeyColumns(table);
            if (this.useUniqueKey)
            {
                columns.Add(this.keyColumn);
            }

            ColumnInfo[] result = new ColumnInfo[columns.Eh()];
            for (int index = 0; index < result.Length; index++)
            {
                result[index] = columns.IQ(index);
            }

            return result;
        }
    }
}
