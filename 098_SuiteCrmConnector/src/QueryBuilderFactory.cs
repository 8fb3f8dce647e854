/*
 * Supplies a SuiteCrmQueryBuilder as the query builder J.
 */
namespace SuiteCrmConnector {
internal class QueryBuilderFactory : QueryBuilderFactoryBase {
    
    public override void CreateQueryBuilder() {
        J = new SuiteCrmQueryBuilder();
    }
    
}
}
