using System;


namespace FacebookConnector {
  internal class OperationBase : IResponseListener {
    protected internal SelectRequest Context;

    public string NormalizeValue(string value) {
      try {
        long.Parse(value);
        return value;
      } catch (Exception) {
        return "" + DateRangeParser.F(value, false, true).mq();
      }
    }

    public string ResolveValue(DateRangeParser parser, string value) {
      DateRangeParser resolved = parser.N(value, false, true);
      string result = resolved.hl("");
      return result;
    }

    /// <summary>
    /// Gets a string from a SelectRequest object. If the string is null or empty, an exception is thrown.
    /// </summary>
    /// <param name="name">The name of the input you want to check for null or empty.</param>
    /// <param name="request">The SelectRequest object that contains the inputs.</param>
    /// <param name="operationName">The name of the operation calling the method.</param>
    /// <returns>The input that was successfully gotten from the request.</returns>
    public string RequireField(string name, SelectRequest request, string operationName) {
      bool flag = !StringHelper.qP(request.fJ(name));
      if (!flag) {
        throw ErrorMessages.CreateException("CoreException", "The [{0}] must be specified to execute a {1} operation.", name, operationName);
      }

      string value = request.fJ(name);
      return value;
    }

    private RowList<DataRow> rows = new RowList<DataRow>();

    /// <summary>
    /// Collects the row of an operation result.
    /// </summary>
    /// <param name="request"></param>
    public void AddResult(SelectRequest request) {
      rows.Add(request.fR());
    }

    public void ProcessResults(StringList<DataRow> results) {
    }
  }
}
