/*
 * Declares one abstract step that turns a named function call and its argument expressions into a
 * SqlBuilder2.
 */
using EvdeFen.Sql;
namespace PostgresDriver
{
	internal abstract class ExpressionTranslator
	{
		public abstract SqlBuilder2 Translate(SqlBuilder2 target, SqlBuilder builder, SqlCollection<SqlExpression> arguments, string functionName);
	}
}
