/*
 * Writes one response value as an output row, in column token for token requests or result
 * otherwise, and removes double quotes unless the request is an update.
 */
using System.Data.SqlTypes;
using EvdeFen.Sql;

namespace bz220n {
internal sealed class ResultValueReader : SingleValueReader {
  private readonly bool keepRawValue;

  private string valueColumn = "result";

  internal ResultValueReader (OperationContext context, bool isTokenRequest, bool isUpdate) : base(context) {
  this.keepRawValue = isUpdate;

  if (isTokenRequest) {
  valueColumn = "token";
  }
  }

  public override void UJ () {
  x.MU().Mw(true);
  x.CU(this.valueColumn, this.keepRawValue ? C.y() : pq.yj(C.y(), "\"", ""));
  x.MJ();
  }


}
}
