/*
 * Lists SuiteCRM modules as tables from /meta/modules, registering the same pushRepeatElementName
 * claim as the field loader so each attribute entry arrives with a metadata value. Each record
 * becomes a TABLE item with the schema and catalog names captured at initialization. The module
 * name is stored under other:internalTableName, which the field loader and query builder read
 * back.
 */
using EvdeFen.Sql;
namespace SuiteCrmConnector {
internal class TableMetaLoader : TableMetaBase {
    
    private string catalogName;
    private string schemaName;
    public override void InitializeModuleRequest() {
        this.W = c + "/meta/modules";
        base.J = "/json/data/attributes/%";
        schemaName = S.GetSchemaName();
        this.catalogName = S.GetCatalogName();
        ClaimCollection a = new ClaimCollection();
        a.b("/json/data/attributes/%", "metadata");
        f.iW("pushRepeatElementName", a);
    }
    public override void LoadModuleMeta(ListRecord a) {
        string d = a.KN("metadata");
        // When B is set the table name comes from the label, otherwise from the module name. Both
        // pass through NormalizeTableName, which runs StringUtil.NT once for a space and once for
        // a hyphen, each with an empty string.
        string l = B ? a.KN("label") : d;
        TableMetaItem m = new TableMetaItem(NormalizeTableName(l));
        m.b("other:internalTableName", d);
        m.b("TableType", "TABLE");
        m.U(schemaName);
        m.k(this.catalogName);
        U.Add(m);
    }
    private static string NormalizeTableName(string a) {
        a = StringUtil.NT(a, " ", "");
        a = StringUtil.NT(a, "-", "");
        string d = a;
        return d;
    }
    
}
}
