using System;
using System.Data.SqlTypes;
using EvdeFen.Sql;

namespace bz220n {
internal class ProviderErrors : IMessageTranslator {
  public static ProviderErrors U = new ProviderErrors();

  private aZm<string, string> messages = null;

  protected internal ProviderErrors () {
  messages = new aZm<string, string>();
  // Empty translations leave the message as given, because y keeps the original when the lookup is
  // empty.
  messages.q("Column {0} is required", "");
  messages.q("Operator {0} not supported", "");
  }

  public static mo i (string code, string message, params System.Object[] args) {

  mo error = ErrorFactory.L(bz220n.ProviderErrors.U, code, message, args);
  return error;
  }

  public string y (string kind, string message) {
  string result = message;

  // Only messages of kind ErrorFactory.U are looked up in the table.
  if (kind.Equals(ErrorFactory.U)) {
  string translated = messages.u(message);

  if (!pq.Lb(translated)) {
  result = translated;
  }
  }
  return result;
  }


}
}
