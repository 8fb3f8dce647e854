using System.Data.SqlTypes;
using EvdeFen.Sql;

namespace bz220n {
internal class MagentoOptionsExtension : OptionsExtensionBase {
  public override void Initialize () {
  EvdeFen.Sql.DbOptionBuilder options = new EvdeFen.Sql.DbOptionBuilder();
  // Splits the configuration into the query evaluator, the key slicer and server-side Contains
  // support under the "magento" name.
  options.Config((EvdeFen.Sql.DbOptions)89, new string[] { "Columns" });
  options.Config(EvdeFen.Sql.DbOptions.QueryEvaluation, typeof(QueryEvaluator));
  options.Config(EvdeFen.Sql.DbOptions.QuerySlicer, typeof(KeyQuerySlicer));
  options.Config(EvdeFen.Sql.DbOptions.SQLCapabilityCriteria, QueryEvaluationBase.v);
  options.Config(EvdeFen.Sql.DbOptions.ServerSideFunctions, "Contains");
  this.W("magento", options);
  }

  protected internal override string AE () {
  return pq.Lu("magento");
  }

  public MagentoOptionsExtension () {
  }


}
}
