/*
 * RegisterModuleList runs a TableMetaLoader through f.ie with cqg; InitializeModuleList does
 * nothing.
 */
using System.Xml.XPath;
namespace SuiteCrmConnector {
internal class TableListCommand : ListCommandBase {
    
    public override void RegisterModuleList() {
        f.ie((IOperation)new TableMetaLoader(), cqg);
    }
    public override void InitializeModuleList() {
    }
    
}
}
