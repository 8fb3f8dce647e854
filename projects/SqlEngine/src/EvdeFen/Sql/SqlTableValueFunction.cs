/*
 * Holds a table function's schema, name and argument list, and clones it with its own argument
 * collection.
 */
namespace EvdeFen.Sql {
	/// <summary>
	/// A function used as a table (FROM schema.function(arguments)): its name, schema and argument expressions.
	/// </summary>
	public class SqlTableValueFunction {
		private readonly string _schema;
		private readonly string _name;
		private SqlCollection<SqlExpression> _values;

		public SqlTableValueFunction(string schema, string name, SqlCollection<SqlExpression> values) {
			_schema = schema;
			_name = name;
			// A null argument list becomes an empty one, so GetValues and Clone never see null.
			_values = values ?? new SqlCollection<SqlExpression>();
		}

		public string GetSchema() { return _schema; }
		public string GetName() { return _name; }
		public SqlCollection<SqlExpression> GetValues() { return _values; }

		public SqlTableValueFunction Clone() {
			SqlTableValueFunction c = (SqlTableValueFunction)MemberwiseClone();
			// MemberwiseClone would share the list; a new collection keeps the clone's arguments
			// apart from the original's.
			c._values = new SqlCollection<SqlExpression>();
			foreach(SqlExpression e in _values) {
				c._values.Add(SqlExpression.CloneOf(e));
			}
			return c;
		}
	}
}
