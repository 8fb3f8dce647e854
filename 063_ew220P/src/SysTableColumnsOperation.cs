namespace ew220P
{
  /// <summary>
  /// The implementation of the SYSTABLECOLUMNS command. The columns of a table are discovered
  /// by sampling its documents.
  /// </summary>
  internal class SysTableColumnsOperation : OperationBase, IOperation, IRowHandler
  {
    private ScannedColumns columns = null;

    public void FB(OperationContext context)
    {
      E(context);
      columns = new ScannedColumns();
      e = context.RT("tablename").ToLower();
      A = MetadataLookups.U(context, e, true);

      int rowScanDepth = vm.RE(T.Rj("RowScanDepth"), CloudantHelpers.Q);
      bool isTable = vm.ec(A.GetExtraInfo(CloudantHelpers.R));
      string path = isTable ? vm.ew(e) + "/_all_docs" : A.GetExtraInfo(CloudantHelpers.R);

      // Only the first RowScanDepth documents are sampled, so fields found only in later documents
      // produce no columns.
      T.pR("url", ckw + "/" + path + "?include_docs=true&limit=" + rowScanDepth);
      T.pR("requesttype", "get");
      T.pR("repeatelementxpath", "/json/rows/doc");

      context.Bj(new RequestBuilder(), T, this, (NamedValues)null);

      // When sampling finds no columns, _id and _rev are still reported, and PartitionKey is
      // always added.
      if (columns.k().H() == 0)
      {
        columns.P("_id", "");
        columns.P("_rev", "");
      }

      columns.P("PartitionKey", "");
      CloudantHelpers.E(context, columns, e, false);
    }

    public void FK(NamedValues row)
    {
      // The fields of the index design documents that _all_docs lists are no columns.
      if (!(row.Rj("_id") ?? "").StartsWith("_design/"))
      CloudantHelpers.r(row, columns, base.P);
    }

    public string Fj()
    {
      return null;
    }
  }
}
