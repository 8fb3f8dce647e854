namespace EvdeFen.Sql;


/// <summary>
/// Formula builder that can construct <see cref="formula">formula</see> based on
/// the <see cref="SqlExpression">SqlExpression</see>.
/// This decouples the formula building from Sql Expression.
/// </summary>
public interface IFormulaBuilder
{
  /// <summary>
  /// Attempt to build a reusable formula based on the Sql Expression <i>expr</i>
  /// </summary>
  /// <param name="expr">The Sql Expression as input</param>
  /// <returns>A reusable formula object</returns>
  IFormula Build(SqlExpression expr);
}
