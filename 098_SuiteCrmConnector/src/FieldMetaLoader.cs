/*
 * Loads column metadata for one SuiteCRM module. InitializeFieldRequest aims the request at
 * /meta/fields/ plus the module's internalTableName, taken from the table info ConnectionHelper.r
 * returns. It also stores a pushRepeatElementName claim so that each entry under
 * /json/data/attributes arrives as a record carrying a metadata value. LoadFieldMeta turns each
 * such record into a FieldMetaItem with id, required, filter, operator and data type settings, and
 * ExecuteWithErrorTolerance lets a Not Allowed response pass instead of failing.
 */
using System;
using EvdeFen.Sql;
namespace SuiteCrmConnector {
internal class FieldMetaLoader : FieldMetaBase {
    
    public override void InitializeFieldRequest() {
        EvdeFen.Sql.TableInfo a = ConnectionHelper.r(f, u, false);
        this.W = c + "/meta/fields/" + a.GetExtraInfo("other:internalTableName");
        J = "/json/data/attributes/*";
        ClaimCollection d = new ClaimCollection();
        d.b("/json/data/attributes/%", "metadata");
        f.iW("pushRepeatElementName", d);
    }
    public override void ExecuteWithErrorTolerance() {
        try {
            base.ExecuteWithErrorTolerance();
        }
        catch (ConnectorException a) {
            // A ConnectorException is rethrown unless StringUtil.NN matches its StringUtil.EX text
            // against the Not Allowed marker; a match is dropped and the method returns normally.
            bool d = StringUtil.NN(StringUtil.EX(a), "[400] [SuiteCRM] [API] [Not Allowed]", true);
            if (!d) {
                throw a;
            }
        }
    }
    public override void LoadFieldMeta(ListRecord a) {
        string d = a.KN("metadata");
        string l = a.KN("dbType").ToLower();
        string m = StringUtil.lb(a.KN("source"), "");
        FieldMetaItem p = new FieldMetaItem(d);
        p.A = StringUtil.lp(d, "id");
        p.m = StringUtil.lM(a.KN("required"), false);
        // Filterable columns advertise the six comparison operators; among the others, every
        // column that does not match date_entered gets Q set.
        p.cqv = IsFilterable(d, l, m);
        bool q = !p.cqv;
        if (!q) {
            p.w("other:supportedoperators", "<,<=,>=,>,=,!=");
        }
        else {
            q = StringUtil.lp(d, "date_entered");
            if (!q) {
                p.Q = true;
            }
        }
        p.w("other:internalColumnName", d);
        p.D = this.MapDataType(l);
        this.b.Add(p);
    }
    private bool IsFilterable(string a, string d, string l) {
        // A column is filterable only when its dbType is neither link nor relate, its source is
        // neither non-db nor custom_fields, and its name is neither date_entered nor
        // date_modified.
        bool m = !StringUtil.li(d, "link") && !StringUtil.li(d, "relate") && !StringUtil.lp(l, "non-db") && !StringUtil.lp(l, "custom_fields") && !StringUtil.lp(a, "date_entered") && !StringUtil.lp(a, "date_modified");
        return m;
    }
    private string MapDataType(string a) {
        string d;
        // Checks run in order and the first hit wins, so datetime is tested well before the date
        // check at the end; anything unmatched maps to string.
        bool l = !StringUtil.li(a, "datetime");
        if (!l) {
            d = "datetime";
        }
        else {
            l = !StringUtil.li(a, "bool");
            if (!l) {
                d = "boolean";
            }
            else {
                l = !StringUtil.li(a, "float") && !StringUtil.li(a, "double");
                if (!l) {
                    d = "double";
                }
                else {
                    d = StringUtil.li(a, "int") ? "int" : StringUtil.li(a, "decimal") || StringUtil.li(a, "currency") ? "decimal" : StringUtil.lp(a, "date") ? "date" : "string";
                }
            }
        }
        return d;
    }
    
}
}
