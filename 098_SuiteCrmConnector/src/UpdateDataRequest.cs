/*
 * Builds the JSON body sent to /module. The type comes from cqi.x(), the id, when present, goes to
 * data.id, and the remaining fields become data.attributes through BuildUpdateBody. UPDATE
 * statements switch the method to patch. Response rows are read from /json/data and collected by
 * AddRequestItem.
 */
using EvdeFen.Sql;
namespace SuiteCrmConnector {
internal class UpdateDataRequest : UpdateRequestBase {
    private JsonWriter bodyWriter = new JsonWriter();
    public override void InitializeUpdateRequest() {
        cqi.I();
        this.W = c + "/module";
        u = cqi.x();
        LookupTable<string, FieldItem> a;
        bool d = !(((SuiteCrmQueryBuilder)(object)cqi).GetStatementType() == EvdeFen.Sql.StatementType.UPDATE);
        if (!d) {
            this.r = "patch";
        }
        a = cqi.r();
        bodyWriter.V("/json/data/type", u, JsonFormatOptions<JsonFormatKind>.l);
        if (a.J("id") != null) {
            bodyWriter.V("/json/data/id", a.J("id").w(), JsonFormatOptions<JsonFormatKind>.l);
        }
        // id is removed after being written to data.id, so it does not appear again among the
        // attributes.
        a.o("id");
        bodyWriter.V("/json/data/attributes", BuildUpdateBody(a, "JSON"), JsonFormatOptions<JsonFormatKind>.R);
        j.I(bodyWriter.ToString());
        ((RestRequestBase)this).J = "/json/data";
    }
    public override string BuildUpdateBody(object a, string d) {
        JsonWriter l = new JsonWriter();
        ClaimEnumerator m = ((LookupTable<string, FieldItem>)a).g();
        string w;
        while (m.mX()) {
            FieldItem p = ((LookupTable<string, FieldItem>)a).J((string)m.mR());
            string q = p.w();
            int s = p.A().GetDataType();
            DateTimeParser v;
            bool x = StringUtil.sk(p.A().GetExtraInfo("other:aggregate"));
            // Fields for which StringUtil.sk does not hold on other:aggregate are written as they
            // are with option R. The rest get a ConnectionHelper.Cb format chosen by data type;
            // type 6 values are first rewritten as yyyy-MM-dd HH:mm:ss, with a space rather than
            // the T used in filters.
            if (!x) {
                l.V(p.r(), q, JsonFormatOptions<JsonFormatKind>.R);
            }
            else {
                x = !(s == 6);
                if (!x) {
                    v = DateTimeParser.x(q);
                    q = v.u().Yj("yyyy-MM-dd HH:mm:ss");
                }
                l.V(p.r(), q, ConnectionHelper.Cb(s, JsonFormatOptions<JsonFormatKind>.l));
            }
        }
        w = l.ToString();
        return w;
    }
    public override void AddRequestItem(ListRecord a) {
        cql.Add(a);
    }
    
}
}
