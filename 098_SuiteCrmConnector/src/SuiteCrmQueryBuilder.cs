/*
 * Translates a parsed SQL statement into a SuiteCRM JSON API path. BuildRequestUrl picks between a
 * single-record path keyed by an id equality filter and a list path carrying filter, fields, sort
 * and paging parameters. The fields and sort parts are accumulated beforehand by BuildFieldList,
 * AddColumnField and BuildSortClause into fieldsClause and sortClause. PagedRecordReader reaches
 * hasIdFilter and sortApplied through ConsumeSkipFlag, and UpdateDataRequest reads the statement
 * type through GetStatementType.
 */
using System;
using EvdeFen.Sql;
namespace SuiteCrmConnector {
internal class SuiteCrmQueryBuilder : QueryBuilderBase {
    
    private string fieldsClause = "";
    private string sortClause = "";
    internal JsonBuilder filterBuilder;
    private bool hasIdFilter = false;
    private bool sortApplied = false;
    /// <summary>
    /// Returns whether an id equality filter was seen and clears sortApplied, so the next
    /// BuildSortClause call builds a sort again; hasIdFilter itself stays as it is.
    /// </summary>
    public bool ConsumeSkipFlag() {
        sortApplied = false;
        bool a = hasIdFilter;
        return a;
    }
    public override string BuildRequestUrl() {
        cqq = cqp.GetExtraInfo("other:internalTableName");
        base.H = "/module/" + cqq;
        string a, d;
        // Only an id condition using EQUAL sets hasIdFilter; other operators on id fall into the
        // list path as ordinary filters.
        bool e = !cqr.ContainsKey((object)"id") || !(cqr.J("id").D() == EvdeFen.Sql.ComparisonType.EQUAL);
        if (!e) {
            hasIdFilter = true;
        }
        // DELETE and UPDATE always take the single-record branch and need the id filter, or they
        // get a 500 ConnectorException; SELECT takes it only with the id filter, giving
        // /module/<table>/<id>.
        e = cqo != EvdeFen.Sql.StatementType.DELETE && cqo != EvdeFen.Sql.StatementType.UPDATE && (cqo != EvdeFen.Sql.StatementType.SELECT || !hasIdFilter);
        if (!e) {
            e = hasIdFilter;
            if (!e) {
                throw new ConnectorException("500", "ID is required");
            }
            d = base.H + "/" + cqr.J("id").w();
        }
        else {
            // The list path is /module/<table>? followed by filters, fields, sort, then
            // page[number] from i and page[size] from Y. For example, a Desc sort on Name with i =
            // 2 and Y = 500 ends in &sort=-name&page[number]=2&page[size]=500.
            base.H += "?";
            filterBuilder = new JsonBuilder();
            this.BuildFilter(cqr);
            object[] f = new object[4];
            f[0] = "&page[number]=";
            f[1] = this.i;
            f[2] = "&page[size]=";
            f[3] = Y;
            a = string.Concat(f);
            base.H = string.Concat((object)base.H, (object)filterBuilder);
            base.H += fieldsClause;
            base.H += sortClause;
            base.H += a;
            d = base.H;
        }
        return d;
    }
    private void BuildFilter(LookupTable<string, FieldItem> a) {
        ClaimEnumerator d;
        FieldItem e;
        string f;
        DateTimeParser j;
        // No conditions means no filter parameters at all, not even filter[operator]=and.
        bool l = a.q() <= 0;
        if (!l) {
            filterBuilder.mf("&filter[operator]=and");
            d = a.g();
            while (d.mX()) {
                e = a.J((string)d.mR());
                f = e.w();
                // Values of data type 6 are parsed by DateTimeParser and rewritten as
                // yyyy-MM-dd'T'HH:mm:ss before being added.
                l = !(e.A().GetDataType() == 6);
                if (!l) {
                    j = DateTimeParser.x(f);
                    f = j.u().Yj("yyyy-MM-dd'T'HH:mm:ss");
                }
                // Each condition adds &filter[<e.k()>][<operator>]=<StringUtil.sw(value)>; a
                // comparison that MapOperator does not know leaves the operator brackets empty.
                filterBuilder.mf("&filter[").mf(e.k()).mf("][").mf(MapOperator(e.D())).mf("]=").mf(StringUtil.sw(f));
            }
        }
    }
    public override void BuildFieldList(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> a) {
        fieldsClause = "";
        base.BuildFieldList(a);
        bool d = StringUtil.sk(fieldsClause);
        if (!d) {
            // The character cut off through StringSlicer.y with 0 and Length - 1 is the comma
            // AddColumnField appends, so name,id, becomes &fields[<table>]=name,id. An empty list
            // adds no fields parameter.
            fieldsClause = "&fields[" + cqp.GetExtraInfo("other:internalTableName") + "]=" + StringSlicer.y(fieldsClause, 0, fieldsClause.Length - 1);
        }
    }
    public override bool AddColumnField(EvdeFen.Sql.SqlColumn a) {
        string d;
        bool e;
        // A wildcard column is accepted without adding a field, so SELECT * sends no fields
        // parameter. A general column adds its internalColumnName once, and any other column kind
        // is refused with false.
        bool f = !((object)a is EvdeFen.Sql.SqlWildcardColumn);
        if (!f) {
            e = true;
        }
        else {
            f = !((object)a is EvdeFen.Sql.SqlGeneralColumn);
            if (!f) {
                d = base.n.Of(a.GetColumnName(), "other:internalColumnName");
                f = fieldsClause.Contains(d);
                if (!f) {
                    fieldsClause = string.Concat((object)fieldsClause, (object)d, (object)',');
                }
                e = true;
            }
            else {
                e = false;
            }
        }
        return e;
    }
    public override bool BuildSortClause(EvdeFen.Sql.SqlOrderSpec a) {
        bool d;
        // The first order spec sets sortApplied and builds the clause, with Desc adding a leading
        // minus to the lowercased name. Any later call before ConsumeSkipFlag empties sortClause
        // and returns false.
        bool e = !sortApplied;
        if (!e) {
            sortClause = "";
            d = false;
        }
        else {
            sortApplied = true;
            sortClause = "&sort=" + (a.GetOrder() == EvdeFen.Sql.SortOrder.Desc ? "-" : "") + a.GetResolvedColumnName().ToLower();
            d = true;
        }
        return d;
    }
    public override void ApplyColumnPath(FieldItem a) {
        base.ApplyColumnPath(a);
        // After the base settings, points each field's path at /json/ plus a.k().
        a.r("/json/" + a.k());
    }
    public EvdeFen.Sql.StatementType GetStatementType() {
        EvdeFen.Sql.StatementType a = cqo;
        return a;
    }
    private string MapOperator(EvdeFen.Sql.ComparisonType a) {
        string d;
        EvdeFen.Sql.ComparisonType e = a;
        // Six comparisons map to EQ, GTE, GT, LTE, LT and NEQ; any other gives an empty string.
        switch (e) {
            case EvdeFen.Sql.ComparisonType.EQUAL:
                d = "EQ";
                break;
            case EvdeFen.Sql.ComparisonType.BIGGER_EQUAL:
                d = "GTE";
                break;
            case EvdeFen.Sql.ComparisonType.BIGGER:
                d = "GT";
                break;
            case EvdeFen.Sql.ComparisonType.SMALLER_EQUAL:
                d = "LTE";
                break;
            case EvdeFen.Sql.ComparisonType.SMALLER:
                d = "LT";
                break;
            case EvdeFen.Sql.ComparisonType.NOT_EQUAL:
                d = "NEQ";
                break;
            default:
                d = "";
                break;
        }
        return d;
    }
    
}
}
