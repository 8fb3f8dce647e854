/*
 * Pages through module records. InitializePaging starts at page 1 and takes the page size from
 * PageSize, with 500 as the StringUtil.lJ fallback, before cqi.I() runs. InitializePagingPaths
 * maps total-pages and records-on-this-page and reads rows from /json/data. AdvancePage requests
 * the next page only after a full one.
 */
using EvdeFen.Sql;
using System.Xml.XPath;
namespace SuiteCrmConnector {
internal class PagedRecordReader : PagedReaderBase {
    
    public override void InitializePaging(ImportRequest a) {
        s = "1";
        base.InitializePaging(a);
        cqi.k(ConnectionHelper.k(a, u));
        L = 1;
        cre = StringUtil.lJ(cqg.KN("PageSize"), 500);
        cqi.I();
    }
    protected internal override void ApplyPagingState() {
        // A query that used an id filter clears H; ConsumeSkipFlag returns that flag and resets
        // the builder's sortApplied.
        H &= !((SuiteCrmQueryBuilder)(object)cqi).ConsumeSkipFlag();
        bool a = H || !((object)X is zy);
        if (!a) {
            ((zy)(object)X).C(true);
        }
        base.ApplyPagingState();
    }
    public override void InitializePagingPaths() {
        this.W = ((RestRequestBase)this).c + cqi.V();
        j.b("numberOfPages", "/json/meta/total-pages");
        j.b("numberOfRecords", "/json/meta/records-on-this-page");
        J = "/json/data/attributes";
        j.J("/json/data");
    }
    public override void AdvancePage(ListRecord a) {
        int l;
        bool m = !(E == cre);
        if (!m) {
            // Only a full page, with E equal to cre, moves on: with s at 1 the page written is 2,
            // while a short page leaves the page number alone.
            l = StringUtil.lJ(s, 1) + 1;
            X.Ye(string.Concat((object)l));
        }
    }
    
}
}
