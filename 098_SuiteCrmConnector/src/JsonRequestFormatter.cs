/*
 * Shapes outgoing JSON requests. BuildJsonRequest starts a request document and, when the
 * pushRepeatElementName claim set stored by the metadata loaders is present, adds it to the
 * builder. SetJsonHeaders puts application/json in both content headers, and HandleJsonError turns
 * certain server texts into a ValidationException.
 */
using System;
using EvdeFen.Sql;
using System.Xml.XPath;
namespace SuiteCrmConnector {
internal class JsonRequestFormatter : JsonRequestBase {
    
    public override RequestDocument BuildJsonRequest() {
        RequestDocumentBuilder c = new RequestDocumentBuilder(l);
        c.b.b(JsonConstants.ajh);
        ClaimCollection d = (ClaimCollection)l.Kj("pushRepeatElementName");
        RequestDocument e;
        bool g = d == null;
        if (!g) {
            c.b.M(d);
        }
        e = c;
        return e;
    }
    public override void SetJsonHeaders() {
        a.Au("application/json");
        a.b("application/json");
    }
    public override void HandleJsonError(System.Exception c) {
        string d = y.N();
        // Texts containing is invalid or is not found raise a ValidationException with an empty
        // message; everything else goes to the base handler.
        bool e = !d.Contains("is invalid") && !d.Contains("is not found");
        if (!e) {
            throw new ValidationException("");
        }
        base.HandleJsonError(c);
    }
    
}
}
