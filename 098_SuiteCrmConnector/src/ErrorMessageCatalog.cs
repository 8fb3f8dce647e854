/*
 * Maps error texts to replacement messages and builds connector exceptions through the shared
 * Default instance. The constructor registers two message keys, each with an empty replacement,
 * and CreateError passes Default to ErrorFormatter.n so this table takes part.
 */
using System;
namespace SuiteCrmConnector {
internal class ErrorMessageCatalog : ErrorCatalogBase {
    
    private LookupTable<string, string> messages = null;
    protected internal ErrorMessageCatalog() {
        messages = new LookupTable<string, string>();
        messages.M("Column {0} is required", "");
        messages.M("Operator {0} not supported", "");
    }
    public string ResolveMessage(string a, string c) {
        string d = c;
        string e, f;
        // The table is consulted only when a equals ErrorFormatter.r; otherwise, or when
        // StringUtil.sk holds for the value found, c comes back unchanged.
        bool g = !a.Equals(ErrorFormatter.r);
        if (!g) {
            e = messages.J(c);
            g = StringUtil.sk(e);
            if (!g) {
                d = e;
            }
        }
        f = d;
        return f;
    }
    public static ConnectorException CreateError(string a, string c, params object[] d) {
        ConnectorException e = ErrorFormatter.n((ErrorCatalogBase)Default, a, c, d);
        return e;
    }
    public static ErrorMessageCatalog Default = new ErrorMessageCatalog();
}
}
