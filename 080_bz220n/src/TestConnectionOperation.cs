using System.Data.SqlTypes;
using EvdeFen.Sql;

namespace bz220n {
internal class TestConnectionOperation : OperationBase, IOperation {
  public void lz (OperationContext context) {
  this.d(context);

  this.E.Ag("requesttype", "GET");

  this.E.Ag("url", this.csz);

  this.E.Ag("repeatElementXPath", "/json/paths/");

  NamedValues[] rows = context.CI(new MagentoRequestOperation(), this.E);

  // An answer shorter than 1500 characters is taken to mean the credentials were rejected.
  if (rows[0].My().Length < 1500) {
  throw ProviderErrors.i("500", "Invalid Credentials.");
  }
  }

  public string tR () {
  return null;
  }

  public TestConnectionOperation () {
  }


}
}
