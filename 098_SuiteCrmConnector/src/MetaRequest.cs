/*
 * After cqi.I(), requests the base address plus cqi.V(), reads /json/meta and adds every returned
 * record to cql.
 */
using EvdeFen.Sql;
namespace SuiteCrmConnector {
internal class MetaRequest : MetaRequestBase {
    
    public override void InitializeRequestPath() {
        cqi.I();
        this.W = c + cqi.V();
        J = "/json/meta";
    }
    public override void AddRequestItem(ListRecord a) {
        cql.Add(a);
    }
    
}
}
