/*
 * Sends rows read from a DataReader to the service in batches and turns each response into per-row
 * results. HandleResult builds the URL and request kind. WriteBatchRows then either feeds rows one
 * at a time through AddRowToBatch or, for list membership tables, passes the whole write to
 * ExecuteBatchWrite.
 */
using System.Data.CData.Xml;
using System.Security;
using HubSpotConnector;
using EvdeFen.Sql;

namespace HubSpotConnector {
  internal class BatchRecordWriter : DeleteHandlerBase {
    public override void InitializeRequest(ActionContext b) {
      base.InitializeRequest(b);
    }

    public override void HandleMissingStatement() {
      ((ConnectorBase)this).t.Dispatch();
      dgx = ((ConnectorBase)this).t.GetOutput();

      if (IsListMembershipTable) {
        D = "/json/recordIdsRemoved";
        ((ConnectorBase)this).K = "put";
        ((ConnectorBase)this).F.B(((HubSpotQueryBuilder)(object)((ConnectorBase)this).t).BuildJsonBody());
      }
    }

    public override void HandleResult(DataReader asw1) {
      RequestClient gc = new RequestClient();
      ((HubSpotQueryBuilder)(object)((ConnectorBase)this).t).SetDirectQuery(true);
      ((ConnectorBase)this).t.Dispatch();
      dgx = ((ConnectorBase)this).t.GetOutput();
      ((ConnectorBase)this).K = IsListMembershipTable ? "put" : "post";

      if (IsListMembershipTable) {
        ((ConnectorBase)this).F.V("/json/recordIdsRemoved");
      }

      // The URL and the request kind are recorded here: put for list membership tables, post for
      // every other table.
      e.KK("url", dgx);
      e.KK("requestType", ((ConnectorBase)this).K);
      ColumnMap qo = new ColumnMap(asw1, B, (IDataConnection)((ConnectorBase)this).n);
      T = GetWritableColumns(((ConnectorBase)this).b);
      WriteBatchRows(asw1, qo, gc,this);
      dgz = null;
    }

    protected internal override void WriteBatchRows(DataReader s, ColumnMap rw, RequestClient g, IDefinitionReader tcm) {
      BatchRowIndex = 0;

      if (!IsListMembershipTable) {
        while (s.hf()) {
          AddRowToBatch(s, rw, g, tcm);
        }
      }
      else {
        ExecuteBatchWrite(((ConnectorBase)this).n.GetCatalogAccessor(), rw, g, tcm);
      }
    }

    protected internal override void AddRowToBatch(DataReader s, ColumnMap rw, RequestClient g, IDefinitionReader tcm) {
      CaptureRowValues(s);
      // The slot is the row's position inside the current batch, so with BatchSize 100 the 1st and
      // the 101st rows both use slot 0.
      WriteColumnValues(g, s, rw, BatchRowIndex % BatchSize);

      try {
        if (++BatchRowIndex % BatchSize == 0) {
          batchRowCount = BatchSize;
          SendBatchRequest(g, tcm);
          CompleteBatch(null);
        }
        else if (BatchRowIndex == s.hE()) {
          batchRowCount = BatchRowIndex % BatchSize;
          SendBatchRequest(g, tcm);
          CompleteBatch(null);
        }
      }
      catch (ApiException acs) {
        CompleteBatch(acs);
      }
    }

    protected internal override void OnBatchError(ApiException e) {
      BuildErrorResults(e, Items);
      ColumnLookup.q(T, Session, Items);
      // Clearing both collections keeps the failed batch's rows out of the next batch's results.
      Items.Clear();
      BatchValuesByIndex.Clear();
    }

    protected internal override void WritePropertyValue(RequestClient g, int i, ColumnInfo s, string v) {
      // For list membership tables only the ObjectId column is written, each value at /json[i], so
      // the body becomes an array of ids and other columns are dropped.
      if (!IsListMembershipTable) {
        base.WritePropertyValue(g, i, s, v);
      }
      else if (StringHelper.oE(s.GetColumnName(), "ObjectId"))
        g.C("/json[" + i + "]", v, JsonFieldTypes<RequestMethod>.K);
    }

    public override void CompleteItem(ResultRow s) {
      s.KK("Success", "true");
      dha.Add(s);
    }

    public override void ProcessItem(ResultRow s) {
      if (IsListMembershipTable) {
        ResultRow tbq = RecordFactory.V();
        tbq.KK("ObjectId", s.Oc("recordIdsRemoved"));
        tbq.KK("ListId", CurrentListId);
        tbq.KK("Success", "true");
        tbq.KK("AffectedRows", "1");
        Items.Add(tbq);
      }
      else {
        // One response covers the whole batch, so the same row is added once per sent row and the
        // result count matches the input rows.
        for (int i = 0; i < batchRowCount; i++) {
          Items.Add(s);
        }
      }
    }

    private int batchRowCount = 0;
  }
}
