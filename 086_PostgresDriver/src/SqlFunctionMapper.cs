using System;
using System.Data.Common;
using EvdeFen.Sql;

namespace PostgresDriver
{
	/// <summary>
	/// Supports functions defined for PostgreSQL
	/// </summary>
	internal class SqlFunctionMapper
	{
		/// <summary>Function handlers</summary>
		private static KeyValueMap<string, ExpressionTranslator> functionHandlers = new KeyValueMap<string, ExpressionTranslator>();

		/// <summary>Aggregate function names</summary>
		private static KeyValueMap<string, string> aggregateFunctions = new KeyValueMap<string, string>();

		/// <summary>Suffixes appended to formula expressions</summary>
		private static KeyValueMap<string, string> formulaSuffixes = new KeyValueMap<string, string>();

		/// <summary>Compatible function handlers</summary>
		private static KeyValueMap<string, ExpressionTranslator> compatibleHandlers = new KeyValueMap<string, ExpressionTranslator>();

		/// <summary>Generic function name mapping</summary>
		private static KeyValueMap<string, string> functionNameMap = new KeyValueMap<string, string>();

		static SqlFunctionMapper()
		{
            functionHandlers.Ak("CAST", new CastTranslator());
            functionHandlers.Ak("CONTAINS", new ContainsTranslator());
            functionHandlers.Ak("STARTSWITH", new StartsWithTranslator());
            functionHandlers.Ak("ENDSWITH", new EndsWithTranslator());
            functionHandlers.Ak("LOCATE", new LocateTranslator());
            functionHandlers.Ak("SPLIT", new SplitTranslator());
            functionHandlers.Ak("STRTODATE", new StrToDateTranslator());
            functionHandlers.Ak("SPACE", new SpaceTranslator());
            functionHandlers.Ak("LEN", new LengthTranslator());
            functionHandlers.Ak("CURRENT_DATE", new CurrentDateTranslator());
            functionHandlers.Ak("CURRENT_TIMESTAMP", new CurrentTimestampTranslator());
            functionHandlers.Ak("DATEPART", new ExtractTranslator());
            functionHandlers.Ak("DATE_TRUNC2", new DateTruncTranslator());
            functionHandlers.Ak("MODULUS", new ModulusTranslator());
            functionHandlers.Ak("ROUND", new RoundTranslator());
            // The registered setting decides which translator serves DATEDIFF and the other dual
            // entries. This runs once in the static constructor, so later changes to the setting
            // have no effect.
            if (DataAccessFactory.isRegistered)
            {
                functionHandlers.Ak("CONCAT", new ConcatTranslator());
                functionHandlers.Ak("DATEDIFF", new DateDiffTranslator());
                functionHandlers.Ak("DATEADD", new TimestampAddTranslator());
            }
            else
            {
                functionHandlers.Ak("DATEDIFF", new TimestampDiffTranslator());
                functionHandlers.Ak("DATEADD", new TimestampAddTranslator());
            }
            aggregateFunctions.Ak("STDEV", "STDDEV_SAMP");
            aggregateFunctions.Ak("STDEVP", "STDDEV_POP");
            aggregateFunctions.Ak("VAR", "VAR_SAMP");
            aggregateFunctions.Ak("VARP", "VAR_POP");
            aggregateFunctions.Ak("LOG10", "LOG");
            aggregateFunctions.Ak("LOG", "LN");
            // SUBSTRING is renamed to SUBSTR only when the setting is off.
            if (!DataAccessFactory.isRegistered)
            {
                aggregateFunctions.Ak("SUBSTRING", "SUBSTR");
            }

            // MariaDB compatible Functions
            if (DataAccessFactory.isRegistered)
            {
                compatibleHandlers.Ak("INSERT", new InsertTranslator());
                compatibleHandlers.Ak("CURTIME", new CurrentTimeTranslator());
                compatibleHandlers.Ak("NOW", new CurrentTimestampTranslator());
                compatibleHandlers.Ak("TIMESTAMPDIFF", new DateDiffTranslator());
            }
            else
            {
                compatibleHandlers.Ak("INSERT", new InsertLegacyTranslator());
                compatibleHandlers.Ak("CURTIME", new CurrentTimeCastTranslator());
                compatibleHandlers.Ak("TIMESTAMPDIFF", new TimestampDiffTranslator());
            }
            compatibleHandlers.Ak("CURDATE", new CurrentDateTranslator());
            compatibleHandlers.Ak("USER", new CurrentUserTranslator());
            compatibleHandlers.Ak("EXTRACT", new ExtractTranslator());     // (KeyWord extractField FROM extractSource)

            compatibleHandlers.Ak("DAYNAME", new DayNameTranslator());
            compatibleHandlers.Ak("MONTHNAME", new MonthNameTranslator());
            compatibleHandlers.Ak("DAYOFMONTH", new DayOfMonthTranslator());
            compatibleHandlers.Ak("DAYOFWEEK", new DayOfWeekTranslator());
            compatibleHandlers.Ak("DAYOFYEAR", new DayOfYearTranslator());
            compatibleHandlers.Ak("MONTH", new MonthTranslator());
            compatibleHandlers.Ak("YEAR", new YearTranslator());
            compatibleHandlers.Ak("QUARTER", new QuarterTranslator());
            compatibleHandlers.Ak("WEEK", new WeekTranslator());
            compatibleHandlers.Ak("HOUR", new HourTranslator());
            compatibleHandlers.Ak("MINUTE", new MinuteTranslator());
            compatibleHandlers.Ak("SECOND", new SecondTranslator());
            compatibleHandlers.Ak("TIMESTAMPADD", new TimestampAddTranslator());

            // SQL builder compatible functions
            compatibleHandlers.Ak("DEGREES", new DegreesTranslator());
            compatibleHandlers.Ak("RADIANS", new RadiansTranslator());
            compatibleHandlers.Ak("SQUARE", new SquareTranslator());

            // Generic Function Mapping 
            functionNameMap.Ak("CHAR", "CHR");
            functionNameMap.Ak("LCASE", "LOWER");
            functionNameMap.Ak("UCASE", "UPPER");
            functionNameMap.Ak("RAND", "RANDOM");
            functionNameMap.Ak("TRUNCATE", "TRUNC");
            functionNameMap.Ak("DATABASE", "CURRENT_DATABASE");
            functionNameMap.Ak("IFNULL", "COALESCE");
		}

		/// <summary>PostgreSQL specific function handler</summary>
		private class CastTranslator : ExpressionTranslator
		{
			private static KeyValueMap<string, string> typeNames = new KeyValueMap<string, string>();

			static CastTranslator()
			{
				// Each mapped name carries its own leading space because it is appended directly
				// after " AS".
				typeNames.Ak("DOUBLE", " DOUBLE PRECISION");
				typeNames.Ak("TINYINT", " SMALLINT");
				typeNames.Ak("FLOAT", " REAL");
				typeNames.Ak("DATETIME", " TIMESTAMP");
				typeNames.Ak("STRING", " VARCHAR");
			}

			/// <summary>Constructs and returns a native function query</summary>
			/// <param name="query">Query buffer</param>
			/// <param name="builder">SQL builder</param>
			/// <param name="parameters">Parameter collection</param>
			/// <param name="functionName">Function name</param>
			/// <returns>Query buffer</returns>
			public override SqlBuilder2 Translate(SqlBuilder2 query, SqlBuilder builder, SqlCollection<SqlExpression> parameters, string functionName)
			{
				// At least the value and the type are required. Optional further arguments become
				// the length, precision or scale list.
				if (parameters.Size() < 2)
				{
					return null;
				}

				query.CM("CAST(");
				query.CM(builder.BuildExpr(parameters.Get(0)));
				query.CM(" AS");

				// A type argument that is not a literal value writes no type name after AS.
				if (parameters.Get(1) is SqlValueExpression)
				{
					string typeName = parameters.Get(1).Evaluate().GetValueAsString("").ToUpper();

					if (typeNames.ContainsKey(typeName))
					{
						query.CM(typeNames.a(typeName));
					}
					else
					{
						query.CM(" " + typeName);
					}
				}

				if (parameters.Size() > 2 && parameters.Get(2) is SqlValueExpression)
				{
					query.CM("(");
					string precAndScaleOrLength = parameters.Get(2).Evaluate().GetValueAsString("").ToUpper();
					query.CM(precAndScaleOrLength);

					// Non-literal arguments from the fourth onward are skipped without a
					// separator.
					for (int i = 3; i < parameters.Size(); i++)
					{
						if (parameters.Get(i) is SqlValueExpression)
						{
							precAndScaleOrLength = parameters.Get(i).Evaluate().GetValueAsString("").ToUpper();
							query.CM(",").CM(precAndScaleOrLength);
						}
					}

					query.CM(")");
				}

				query.CM(")");

				return query;
			}
		}

		/// <summary>Integrates contains() function</summary>
		private class ContainsTranslator : ExpressionTranslator
		{
			/// <summary>Constructs and returns a native function query</summary>
			/// <param name="query">Query buffer</param>
			/// <param name="builder">SQL builder</param>
			/// <param name="parameters">Parameter collection</param>
			/// <param name="functionName">Function name</param>
			/// <returns>Query buffer</returns>
			public override SqlBuilder2 Translate(SqlBuilder2 query, SqlBuilder builder, SqlCollection<SqlExpression> parameters, string functionName)
			{
				if (parameters.Size() != 2)
				{
					return null;
				}

				string pattern = builder.BuildExpr(parameters.Get(1));
				string text = builder.BuildExpr(parameters.Get(0));

				// POSITION returns 0 when there is no match, and the CASE turns that into a
				// boolean.
				query.CM("CASE WHEN POSITION((");
				query.CM(pattern);
				query.CM(") IN (");
				query.CM(text);
				query.CM(")) > 0 THEN TRUE ELSE FALSE END");

				return query;
			}
		}

		/// <summary>Integrates startswith() function</summary>
		private class StartsWithTranslator : ExpressionTranslator
		{
			/// <summary>Constructs and returns a native function query</summary>
			/// <param name="query">Query buffer</param>
			/// <param name="builder">SQL builder</param>
			/// <param name="parameters">Parameter collection</param>
			/// <param name="functionName">Function name</param>
			/// <returns>Query buffer</returns>
			public override SqlBuilder2 Translate(SqlBuilder2 query, SqlBuilder builder, SqlCollection<SqlExpression> parameters, string functionName)
			{
				if (parameters.Size() != 2)
				{
					return null;
				}

				string pattern = builder.BuildExpr(parameters.Get(1));
				string text = builder.BuildExpr(parameters.Get(0));

				// Comparing the LEFT prefix with the pattern's own LENGTH avoids LIKE, so wildcard
				// characters in the pattern are matched literally.
				query.CM("(LEFT((");
				query.CM(text);
				query.CM("), LENGTH(");
				query.CM(pattern).CM("))=(").CM(pattern);
				query.CM("))");

				return query;
			}
		}

		/// <summary>Integrates endswith() function</summary>
		private class EndsWithTranslator : ExpressionTranslator
		{
			/// <summary>Constructs and returns a native function query</summary>
			/// <param name="query">Query buffer</param>
			/// <param name="builder">SQL builder</param>
			/// <param name="parameters">Parameter collection</param>
			/// <param name="functionName">Function name</param>
			/// <returns>Query buffer</returns>
			public override SqlBuilder2 Translate(SqlBuilder2 query, SqlBuilder builder, SqlCollection<SqlExpression> parameters, string functionName)
			{
				if (parameters.Size() != 2)
				{
					return null;
				}

				string pattern = builder.BuildExpr(parameters.Get(1));
				string text = builder.BuildExpr(parameters.Get(0));

				// This is the suffix form of the same comparison, using RIGHT.
				query.CM("(RIGHT((");
				query.CM(text);
				query.CM("), LENGTH(");
				query.CM(pattern).CM("))=(").CM(pattern);
				query.CM("))");

				return query;
			}
		}

		/// <summary>Integrates locate() function</summary>
		private class LocateTranslator : ExpressionTranslator
		{
			/// <summary>Constructs and returns a native function query</summary>
			/// <param name="query">Query buffer</param>
			/// <param name="builder">SQL builder</param>
			/// <param name="parameters">Parameter collection</param>
			/// <param name="functionName">Function name</param>
			/// <returns>Query buffer</returns>
			public override SqlBuilder2 Translate(SqlBuilder2 query, SqlBuilder builder, SqlCollection<SqlExpression> parameters, string functionName)
			{
				if (parameters.Size() != 2 && parameters.Size() != 3)
				{
					return null;
				}

				string item = builder.BuildExpr(parameters.Get(0));
				string source = builder.BuildExpr(parameters.Get(1));

				if (parameters.Size() == 2)
				{
					query.CM("POSITION((");
					query.CM(item);
					query.CM(") IN (");
					query.CM(source);
					query.CM("))");
				}
				else
				{
					string start = builder.BuildExpr(parameters.Get(2));

					SqlBuilder2 startPos = new SqlBuilder2();
					// Start positions of zero or below are clamped to 1, so the search begins at
					// the first character.
					startPos.CM("CASE WHEN (").CM(start).CM(")<=0 THEN 1 ELSE (").CM(start).CM(") END");

					SqlBuilder2 position = new SqlBuilder2();
					position.CM("POSITION(");
					position.CM(item);
					position.CM(" IN ");
					position.CM(DataAccessFactory.isRegistered ? "SUBSTRING((" : "SUBSTR((")
                        .CM(source).CM("),").CM(startPos).CM(")");
					position.CM(")");

					// POSITION inside the substring is 1-based relative to the start position, so
					// start-1 is added back to get an absolute index. A result of 0 (not found) is
					// kept as 0. For example, a match at position 2 with start 5 gives 2+5-1 = 6.
					query.CM("(CASE ");
					query.CM(position).CM(" WHEN 0 THEN 0 ELSE ").CM(position);
					query.CM("+").CM(startPos).CM("-1").CM(" END)");
				}

				return query.CM("::int4");
			}
		}

		/// <summary>Integrates split() function</summary>
		private class SplitTranslator : ExpressionTranslator
		{
			/// <summary>Constructs and returns a native function query</summary>
			/// <param name="query">Query buffer</param>
			/// <param name="builder">SQL builder</param>
			/// <param name="parameters">Parameter collection</param>
			/// <param name="functionName">Function name</param>
			/// <returns>Query buffer</returns>
			public override SqlBuilder2 Translate(SqlBuilder2 query, SqlBuilder builder, SqlCollection<SqlExpression> parameters, string functionName)
			{
				if (parameters.Size() != 3)
				{
					return null;
				}

				string text = builder.BuildExpr(parameters.Get(0));
				string separator = builder.BuildExpr(parameters.Get(1));
				string index = builder.BuildExpr(parameters.Get(2));

				query.CM("CASE ");
				// An index of 0 yields NULL. A negative index counts from the end: the text and
				// separator are reversed, part -index is taken, and the result is reversed again.
				// For example, 'a,b,c' with index -1 gives 'c'.
				query.CM("WHEN (").CM(index).CM(") = 0 THEN NULL ");
				query.CM("WHEN (").CM(index).CM(") > 0 THEN SPLIT_PART(").CM(text).CM(",").CM(separator).CM(",").CM(index).CM(") ");
				query.CM("ELSE REVERSE(SPLIT_PART(REVERSE(").CM(text).CM("),REVERSE(").CM(separator).CM(")").CM(",-(").CM(index).CM("))) ");
				query.CM("END");

				return query;
			}
		}

		/// <summary>Integrates concat() function</summary>
		private class ConcatTranslator : ExpressionTranslator
		{
			/// <summary>Constructs and returns a native function query</summary>
			/// <param name="query">Query buffer</param>
			/// <param name="builder">SQL builder</param>
			/// <param name="parameters">Parameter collection</param>
			/// <param name="functionName">Function name</param>
			/// <returns>Query buffer</returns>
			public override SqlBuilder2 Translate(SqlBuilder2 query, SqlBuilder builder, SqlCollection<SqlExpression> parameters, string functionName)
			{
				if (parameters.Size() != 3)
				{
					return null;
				}

				string c1 = builder.BuildExpr(parameters.Get(0));
				string c2 = builder.BuildExpr(parameters.Get(1));
				string c3 = builder.BuildExpr(parameters.Get(2));

				// Three arguments are folded into nested two-argument CONCAT calls, and any other
				// count is rejected.
				query.CM("CONCAT(").CM(c1).CM(", CONCAT(").CM(c2).CM(",").CM(c3).CM("))");
				return query;
			}
		}

		/// <summary>Integrates str2date() function</summary>
		private class StrToDateTranslator : ExpressionTranslator
		{
			/// <summary>Constructs and returns a native function query</summary>
			/// <param name="query">Query buffer</param>
			/// <param name="builder">SQL builder</param>
			/// <param name="parameters">Parameter collection</param>
			/// <param name="functionName">Function name</param>
			/// <returns>Query buffer</returns>
			public override SqlBuilder2 Translate(SqlBuilder2 query, SqlBuilder builder, SqlCollection<SqlExpression> parameters, string functionName)
			{
				if (parameters.Size() != 1)
				{
					return null;
				}

				string value = builder.BuildExpr(parameters.Get(0));

				query.CM(value).CM("::timestamp");

				return query;
			}
		}

		/// <summary>Integrates space() function</summary>
		private class SpaceTranslator : ExpressionTranslator
		{
			/// <summary>Constructs and returns a native function query</summary>
			/// <param name="query">Query buffer</param>
			/// <param name="builder">SQL builder</param>
			/// <param name="parameters">Parameter collection</param>
			/// <param name="functionName">Function name</param>
			/// <returns>Query buffer</returns>
			public override SqlBuilder2 Translate(SqlBuilder2 query, SqlBuilder builder, SqlCollection<SqlExpression> parameters, string functionName)
			{
				if (parameters.Size() != 1)
				{
					return null;
				}

				string count = builder.BuildExpr(parameters.Get(0));

				query.CM("REPEAT(' ',").CM(count).CM(")");

				return query;
			}
		}

		/// <summary>Integrates len function</summary>
		private class LengthTranslator : ExpressionTranslator
		{
			/// <summary>Constructs and returns a native function query</summary>
			/// <param name="query">Query buffer</param>
			/// <param name="builder">SQL builder</param>
			/// <param name="parameters">Parameter collection</param>
			/// <param name="functionName">Function name</param>
			/// <returns>Query buffer</returns>
			public override SqlBuilder2 Translate(SqlBuilder2 query, SqlBuilder builder, SqlCollection<SqlExpression> parameters, string functionName)
			{
				if (parameters.Size() != 1)
				{
					return null;
				}

				string value = builder.BuildExpr(parameters.Get(0));

				query.CM("LENGTH(").CM(value).CM(")::int4");

				return query;
			}
		}

		/// <summary>Integrates CURRENT_DATE, CURDATE function</summary>
		private class CurrentDateTranslator : ExpressionTranslator
		{
			/// <summary>Constructs and returns a native function query</summary>
			/// <param name="query">Query buffer</param>
			/// <param name="builder">SQL builder</param>
			/// <param name="parameters">Parameter collection</param>
			/// <param name="functionName">Function name</param>
			/// <returns>Query buffer</returns>
			public override SqlBuilder2 Translate(SqlBuilder2 query, SqlBuilder builder, SqlCollection<SqlExpression> parameters, string functionName)
			{
				// These translators take no arguments, and any argument rejects the call.
				if (parameters.Size() > 0)
				{
					return null;
				}

				query.CM("(CURRENT_DATE::date)");

				return query;
			}
		}

		/// <summary>Integrates CURTIME function</summary>
		private class CurrentTimeCastTranslator : ExpressionTranslator
		{
			/// <summary>Constructs and returns a native function query</summary>
			/// <param name="query">Query buffer</param>
			/// <param name="builder">SQL builder</param>
			/// <param name="parameters">Parameter collection</param>
			/// <param name="functionName">Function name</param>
			/// <returns>Query buffer</returns>
			public override SqlBuilder2 Translate(SqlBuilder2 query, SqlBuilder builder, SqlCollection<SqlExpression> parameters, string functionName)
			{
				if (parameters.Size() > 0)
				{
					return null;
				}

				query.CM("(CURRENT_TIME::time)");

				return query;
			}
		}

		/// <summary>Integrates CURTIME function</summary>
		private class CurrentTimeTranslator : ExpressionTranslator
		{
			/// <summary>Constructs and returns a native function query</summary>
			/// <param name="query">Query buffer</param>
			/// <param name="builder">SQL builder</param>
			/// <param name="parameters">Parameter collection</param>
			/// <param name="functionName">Function name</param>
			/// <returns>Query buffer</returns>
			public override SqlBuilder2 Translate(SqlBuilder2 query, SqlBuilder builder, SqlCollection<SqlExpression> parameters, string functionName)
			{
				if (parameters.Size() > 0)
				{
					return null;
				}

				query.CM("CURRENT_TIME");

				return query;
			}
		}

		/// <summary>Integrates NOW function</summary>
		private class CurrentTimestampTranslator : ExpressionTranslator
		{
			/// <summary>Constructs and returns a native function query</summary>
			/// <param name="query">Query buffer</param>
			/// <param name="builder">SQL builder</param>
			/// <param name="parameters">Parameter collection</param>
			/// <param name="functionName">Function name</param>
			/// <returns>Query buffer</returns>
			public override SqlBuilder2 Translate(SqlBuilder2 query, SqlBuilder builder, SqlCollection<SqlExpression> parameters, string functionName)
			{
				if (parameters.Size() > 0)
				{
					return null;
				}

				query.CM("CURRENT_TIMESTAMP");

				return query;
			}
		}

		/// <summary>Integrates DATEADD/TIMESTAMPADD function</summary>
		private class TimestampAddTranslator : ExpressionTranslator
		{
			/// <summary>Constructs and returns a native function query</summary>
			/// <param name="query">Query buffer</param>
			/// <param name="builder">SQL builder</param>
			/// <param name="parameters">Parameter collection</param>
			/// <param name="functionName">Function name</param>
			/// <returns>Query buffer</returns>
			public override SqlBuilder2 Translate(SqlBuilder2 query, SqlBuilder builder, SqlCollection<SqlExpression> parameters, string functionName)
			{
				if (parameters.Size() != 3)
				{
					return null;
				}

				string unit = builder.BuildExpr(parameters.Get(0));
				DatePartMap.DatePartInfo datePart = DatePartMap.Resolve(unit);
				unit = datePart.GetDatePart();
				int multiplier = datePart.GetMultiplier();

				string diff = builder.BuildExpr(parameters.Get(1));
				string dateValue = builder.BuildExpr(parameters.Get(2));

				// The shift is multiplier*INTERVAL'diff unit'. The diff text is spliced inside the
				// interval literal, so it must render as a bare number. For example, with a
				// multiplier of 3 and a diff of 2 in month, the shift is 3*INTERVAL'2 month'.
				query.CM("(").CM(dateValue).CM("::timestamp+(");
				query.CM(multiplier).CM("*INTERVAL'");
				query.CM(diff).CM(" ");
				// Under the registered setting, "ms" is written as a seconds interval divided by
				// 1000. For example, 250 ms becomes INTERVAL'250 second'/1000, which is 0.25 s.
				if (DataAccessFactory.isRegistered && unit.Equals("ms"))
				{
					query.CM("second").CM("')/1000");
				}
				else
				{
					query.CM(unit).CM("')");
				}
				query.CM(")");

				return query;
			}
		}

		/// <summary>Integrates CURRENT_USER, USER function</summary>
		private class CurrentUserTranslator : ExpressionTranslator
		{
			/// <summary>Constructs and returns a native function query</summary>
			/// <param name="query">Query buffer</param>
			/// <param name="builder">SQL builder</param>
			/// <param name="parameters">Parameter collection</param>
			/// <param name="functionName">Function name</param>
			/// <returns>Query buffer</returns>
			public override SqlBuilder2 Translate(SqlBuilder2 query, SqlBuilder builder, SqlCollection<SqlExpression> parameters, string functionName)
			{
				if (parameters.Size() > 0)
				{
					return null;
				}

				query.CM("CURRENT_USER");

				return query;
			}
		}

		/// <summary>Integrates dayname() function</summary>
		private class DayNameTranslator : ExpressionTranslator
		{
			/// <summary>Constructs and returns a native function query</summary>
			/// <param name="query">Query buffer</param>
			/// <param name="builder">SQL builder</param>
			/// <param name="parameters">Parameter collection</param>
			/// <param name="functionName">Function name</param>
			/// <returns>Query buffer</returns>
			public override SqlBuilder2 Translate(SqlBuilder2 query, SqlBuilder builder, SqlCollection<SqlExpression> parameters, string functionName)
			{
				if (parameters.Size() != 1)
				{
					return null;
				}

				string dateValue = builder.BuildExpr(parameters.Get(0));

				query.CM("TRIM(TO_CHAR((").CM(dateValue).CM(")::timestamp,'day'))");

				return query;
			}
		}

		/// <summary>Integrates monthname() function</summary>
		private class MonthNameTranslator : ExpressionTranslator
		{
			/// <summary>Constructs and returns a native function query</summary>
			/// <param name="query">Query buffer</param>
			/// <param name="builder">SQL builder</param>
			/// <param name="parameters">Parameter collection</param>
			/// <param name="functionName">Function name</param>
			/// <returns>Query buffer</returns>
			public override SqlBuilder2 Translate(SqlBuilder2 query, SqlBuilder builder, SqlCollection<SqlExpression> parameters, string functionName)
			{
				if (parameters.Size() != 1)
				{
					return null;
				}

				string dateValue = builder.BuildExpr(parameters.Get(0));

				query.CM("TRIM(TO_CHAR((").CM(dateValue).CM(")::timestamp,'month'))");

				return query;
			}
		}

		/// <summary>Handler for integrating date part() handler</summary>
		private class DatePartTranslator : ExpressionTranslator
		{
			private string partName;

			/// <summary>Constructor</summary>
			/// <param name="partName">Extract source type (dow, day, month, year, hour, minute, second, ms)</param>
			public DatePartTranslator(string partName)
			{
				this.partName = partName;
			}

			/// <summary>Constructs and returns a native function query</summary>
			/// <param name="query">Query buffer</param>
			/// <param name="builder">SQL builder</param>
			/// <param name="parameters">Parameter collection</param>
			/// <param name="functionName">Function name</param>
			/// <returns>Query buffer</returns>
			public override SqlBuilder2 Translate(SqlBuilder2 query, SqlBuilder builder, SqlCollection<SqlExpression> parameters, string functionName)
			{
				if (parameters.Size() != 1)
				{
					return null;
				}

				string dateValue = builder.BuildExpr(parameters.Get(0));

				// Parentheses wrap EXTRACT so the ::int cast applies to the whole value.
				ExtractField(query.CM("("), partName, dateValue).CM(")::int");

				return query;
			}
		}

		private class DayOfMonthTranslator : DatePartTranslator
		{
			public DayOfMonthTranslator()
				: base("day")
			{
			}
		}

		private class DayOfWeekTranslator : DatePartTranslator
		{
			public DayOfWeekTranslator()
				: base("dow")
			{
			}

			public override SqlBuilder2 Translate(SqlBuilder2 query, SqlBuilder builder, SqlCollection<SqlExpression> parameters, string functionName)
			{
				if (parameters.Size() != 1)
				{
					return null;
				}

				// EXTRACT 'dow' yields 0–6 starting at Sunday, and +1 shifts this to 1–7.
				base.Translate(query.CM("("), builder, parameters, functionName).CM("+1)");

				return query;
			}
		}

		private class DayOfYearTranslator : DatePartTranslator
		{
			public DayOfYearTranslator()
				: base("doy")
			{
			}
		}

		private class MonthTranslator : DatePartTranslator
		{
			public MonthTranslator()
				: base("month")
			{
			}
		}

		private class QuarterTranslator : DatePartTranslator
		{
			public QuarterTranslator()
				: base("quarter")
			{
			}
		}

		private class YearTranslator : DatePartTranslator
		{
			public YearTranslator()
				: base("year")
			{
			}
		}

		private class WeekTranslator : DatePartTranslator
		{
			public WeekTranslator()
				: base("week")
			{
			}
		}

		private class HourTranslator : DatePartTranslator
		{
			public HourTranslator()
				: base("hour")
			{
			}
		}

		private class MinuteTranslator : DatePartTranslator
		{
			public MinuteTranslator()
				: base("minute")
			{
			}
		}

		private class SecondTranslator : DatePartTranslator
		{
			public SecondTranslator()
				: base("second")
			{
			}
		}

		/// <summary>Integrates datediff() function</summary>
		private class TimestampDiffTranslator : ExpressionTranslator
		{
			/// <summary>Constructs and returns a native function query</summary>
			/// <param name="query">Query buffer</param>
			/// <param name="builder">SQL builder</param>
			/// <param name="parameters">Parameter collection</param>
			/// <param name="functionName">Function name</param>
			/// <returns>Query buffer</returns>
			public override SqlBuilder2 Translate(SqlBuilder2 query, SqlBuilder builder, SqlCollection<SqlExpression> parameters, string functionName)
			{
				if (parameters.Size() != 3)
				{
					return null;
				}

				string unit = builder.BuildExpr(parameters.Get(0));
				DatePartMap.DatePartInfo datePart = DatePartMap.Resolve(unit);
				unit = datePart.GetDatePart();

				string start = builder.BuildExpr(parameters.Get(1)) + "::timestamp";
				string end = builder.BuildExpr(parameters.Get(2)) + "::timestamp";
				string castSuffix = "::int4";
				// Any unit not listed here appends no expression, and only the cast suffix is
				// written.
				if (unit.Equals("year"))
				{
                    DiffYears(query, start, end);
				}
				else if (unit.Equals("month"))
				{
					// The month difference is year difference*12 plus the month-number difference.
					// For example, 2020-11 to 2021-02 gives 1*12+(2-11) = 3. When the multiplier
					// is above 1, the result is divided by it after the subtraction, so the
					// parentheses wrap the whole sum.
					query.CM("((");
					DiffYears(query, start, end).CM("*12+(");
					ExtractField(query, "month", end).CM("-").CM(ExtractField(new SqlBuilder2(), "month", start)).CM(")");
					int multiplier = datePart.GetMultiplier();
					if (multiplier > 1)
					{
						query.CM(")/").CM(multiplier).CM(")");
					}
					else
					{
						query.CM("))");
					}
				}
				else if (unit.Equals("day"))
				{
					DiffDays(query, start, end);
				}
				else if (unit.Equals("week"))
				{
					// TRUNC drops the partial week, so 13 days gives 1.
					query.CM("TRUNC(").CM(DiffDays(new SqlBuilder2(), start, end)).CM("/7)");
				}
				else if (unit.Equals("hour"))
				{
					DiffHours(query, start, end);
				}
				else if (unit.Equals("minute"))
				{
					DiffMinutes(query, start, end);
				}
				else if (unit.Equals("second"))
				{
					DiffSeconds(query, start, end);
				}
				else if (unit.Equals("ms"))
				{
					// Milliseconds are the only unit cast to int8; every other unit is truncated
					// to int4 by the suffix appended below.
					DiffMilliseconds(query, start, end);
					castSuffix = "::int8";
				}

				return query.CM(castSuffix);
			}
		}

		/// <summary>Integrates TIMESTAMPDIFF/DATEDIFF function</summary>
		private class DateDiffTranslator : ExpressionTranslator
		{
			/// <summary>Constructs and returns a native function query</summary>
			/// <param name="query">Query buffer</param>
			/// <param name="builder">SQL builder</param>
			/// <param name="parameters">Parameter collection</param>
			/// <param name="functionName">Function name</param>
			/// <returns>Query buffer</returns>
			public override SqlBuilder2 Translate(SqlBuilder2 query, SqlBuilder builder, SqlCollection<SqlExpression> parameters, string functionName)
			{
				if (parameters.Size() != 3)
				{
					return null;
				}

				string unit = builder.BuildExpr(parameters.Get(0));
				DatePartMap.DatePartInfo datePart = DatePartMap.Resolve(unit);
				unit = datePart.GetDatePart();
				int multiplier = datePart.GetMultiplier();

				string start = builder.BuildExpr(parameters.Get(1));
				string end = builder.BuildExpr(parameters.Get(2));

				if (multiplier > 1)
				{
					query.CM("(");
				}

				// The divisor is applied after the int4 or int8 cast, so the division is integer
				// division.
				query.CM("DATEDIFF('").CM(unit).CM("',").CM(start).CM(",").CM(end).CM(unit.Equals("ms") ? ")::int8" : ")::int4");

				if (multiplier > 1)
				{
					query.CM("/").CM(multiplier).CM(")");
				}

				return query;
			}
		}

		/// <summary>Integrates EXTRACT(KeyWord extractField FROM extractSource)</summary>
		private class ExtractTranslator : ExpressionTranslator
		{
			/// <summary>Constructs and returns a native function query</summary>
			/// <param name="query">Query buffer</param>
			/// <param name="builder">SQL builder</param>
			/// <param name="parameters">Parameter collection</param>
			/// <param name="functionName">Function name</param>
			/// <returns>Query buffer</returns>
			public override SqlBuilder2 Translate(SqlBuilder2 query, SqlBuilder builder, SqlCollection<SqlExpression> parameters, string functionName)
			{
				if (parameters.Size() != 2)
				{
					// A null return tells callers to treat the call as untranslatable.
					return null;	// bad parameters
				}

				// extractField
				string field = builder.BuildExpr(parameters.Get(0));
				DatePartMap.DatePartInfo datePart = DatePartMap.Resolve(field);
				field = datePart.GetSqlName();

				// extractSource
				string source = builder.BuildExpr(parameters.Get(1));

				query.CM("(EXTRACT(").CM(field).CM(" FROM ").CM(source).CM("::timestamp)::int4");

				// Day-of-week gets +1, so Sunday=0 becomes 1, matching DayOfWeekTranslator. The
				// comparison is against the quoted SQL name returned by GetSqlName.
				if (field.Equals("'dow'"))
				{
					query.CM("+1");
				}

				query.CM(")");

				return query;
			}
		}

		/// <summary>Integrates date_trunc() function</summary>
		private class DateTruncTranslator : ExpressionTranslator
		{
			/// <summary>Constructs and returns a native function query</summary>
			/// <param name="query">Query buffer</param>
			/// <param name="builder">SQL builder</param>
			/// <param name="parameters">Parameter collection</param>
			/// <param name="functionName">Function name</param>
			/// <returns>Query buffer</returns>
			public override SqlBuilder2 Translate(SqlBuilder2 query, SqlBuilder builder, SqlCollection<SqlExpression> parameters, string functionName)
			{
				if (parameters.Size() != 2)
				{
					return null;
				}

				string unit = builder.BuildExpr(parameters.Get(0));
				DatePartMap.DatePartInfo datePart = DatePartMap.Resolve(unit);
				string partName = datePart.GetOriginalName();

				string dateValue = builder.BuildExpr(parameters.Get(1));

				query.CM("DATE_TRUNC(").CM(partName).CM(",").CM(dateValue).CM("::timestamp)");

				return query;
			}
		}

		/// <summary>Integrates modulus() function</summary>
		private class ModulusTranslator : ExpressionTranslator
		{
			/// <summary>Constructs and returns a native function query</summary>
			/// <param name="query">Query buffer</param>
			/// <param name="builder">SQL builder</param>
			/// <param name="parameters">Parameter collection</param>
			/// <param name="functionName">Function name</param>
			/// <returns>Query buffer</returns>
			public override SqlBuilder2 Translate(SqlBuilder2 query, SqlBuilder builder, SqlCollection<SqlExpression> parameters, string functionName)
			{
				if (parameters.Size() != 2)
				{
					return null;
				}

				string dividend = builder.BuildExpr(parameters.Get(0));
				string divisor = builder.BuildExpr(parameters.Get(1));

				// ABS makes the result non-negative whatever the signs of the operands. For
				// example, -7 % 3 gives 1.
				query.CM("ABS(").CM(dividend).CM(" % ").CM(divisor).CM(")");

				return query;
			}
		}

		/// <summary>Integrates round function</summary>
		private class RoundTranslator : ExpressionTranslator
		{
			/// <summary>Constructs and returns a native function query</summary>
			/// <param name="query">Query buffer</param>
			/// <param name="builder">SQL builder</param>
			/// <param name="parameters">Parameter collection</param>
			/// <param name="functionName">Function name</param>
			/// <returns>Query buffer</returns>
			public override SqlBuilder2 Translate(SqlBuilder2 query, SqlBuilder builder, SqlCollection<SqlExpression> parameters, string functionName)
			{
				if (parameters.Size() != 3)
				{
					return null;
				}

				string number = builder.BuildExpr(parameters.Get(0));
				string digits = builder.BuildExpr(parameters.Get(1));
				string mode = builder.BuildExpr(parameters.Get(2));

				// A mode of "0" selects ROUND, and any other mode truncates.
				if (StringChecks.iv(mode, "0"))
				{
					query.CM("ROUND(");
				}
				else
				{
					query.CM("TRUNC(");
				}

				query.CM(number).CM(",").CM(digits).CM(")");

				return query;
			}
		}

		/// <summary>Integrates degrees function</summary>
		private class DegreesTranslator : ExpressionTranslator
		{
			/// <summary>Constructs and returns a native function query</summary>
			/// <param name="query">Query buffer</param>
			/// <param name="builder">SQL builder</param>
			/// <param name="parameters">Parameter collection</param>
			/// <param name="functionName">Function name</param>
			/// <returns>Query buffer</returns>
			public override SqlBuilder2 Translate(SqlBuilder2 query, SqlBuilder builder, SqlCollection<SqlExpression> parameters, string functionName)
			{
				if (parameters.Size() != 1)
				{
					return null;
				}

				string value = builder.BuildExpr(parameters.Get(0));

				query.CM("DEGREES((").CM(value).CM(")::float8").CM(")");

				return query;
			}
		}

		/// <summary>Integrates radians function</summary>
		private class RadiansTranslator : ExpressionTranslator
		{
			/// <summary>Constructs and returns a native function query</summary>
			/// <param name="query">Query buffer</param>
			/// <param name="builder">SQL builder</param>
			/// <param name="parameters">Parameter collection</param>
			/// <param name="functionName">Function name</param>
			/// <returns>Query buffer</returns>
			public override SqlBuilder2 Translate(SqlBuilder2 query, SqlBuilder builder, SqlCollection<SqlExpression> parameters, string functionName)
			{
				if (parameters.Size() != 1)
				{
					return null;
				}

				string value = builder.BuildExpr(parameters.Get(0));

				query.CM("RADIANS(").CM(value).CM("::float8").CM(")");

				return query;
			}
		}

		/// <summary>Integrates square function</summary>
		private class SquareTranslator : ExpressionTranslator
		{
			/// <summary>Constructs and returns a native function query</summary>
			/// <param name="query">Query buffer</param>
			/// <param name="builder">SQL builder</param>
			/// <param name="parameters">Parameter collection</param>
			/// <param name="functionName">Function name</param>
			/// <returns>Query buffer</returns>
			public override SqlBuilder2 Translate(SqlBuilder2 query, SqlBuilder builder, SqlCollection<SqlExpression> parameters, string functionName)
			{
				if (parameters.Size() != 1)
				{
					return null;
				}

				string value = builder.BuildExpr(parameters.Get(0));

				query.CM("POWER((").CM(value).CM(")::float8, 2").CM(")");

				return query;
			}
		}

		/// <summary>Integrates insert() function</summary>
		private class InsertLegacyTranslator : ExpressionTranslator
		{
			/// <summary>Constructs and returns a native function query</summary>
			/// <param name="query">Query buffer</param>
			/// <param name="builder">SQL builder</param>
			/// <param name="parameters">Parameter collection</param>
			/// <param name="functionName">Function name</param>
			/// <returns>Query buffer</returns>
			public override SqlBuilder2 Translate(SqlBuilder2 query, SqlBuilder builder, SqlCollection<SqlExpression> parameters, string functionName)
			{
				if (parameters.Size() != 4)
				{
					return null;
				}

				string text = builder.BuildExpr(parameters.Get(0));
				string start = builder.BuildExpr(parameters.Get(1));
				string length = builder.BuildExpr(parameters.Get(2));
				string insertion = builder.BuildExpr(parameters.Get(3));

				// Text before start, then the insertion, then text from start+length. For example,
				// ('abcdef',2,3,'X') gives 'aXef'.
				query.CM("CONCAT(SUBSTR(").CM(text).CM(",1,").CM(start).CM("-1),").CM(insertion).CM(",SUBSTR(").CM(text).CM(",").CM(start).CM("+").CM(length).CM("))");

				return query;
			}
		}

		/// <summary>Integrates insert() function</summary>
		private class InsertTranslator : ExpressionTranslator
		{
			/// <summary>Constructs and returns a native function query</summary>
			/// <param name="query">Query buffer</param>
			/// <param name="builder">SQL builder</param>
			/// <param name="parameters">Parameter collection</param>
			/// <param name="functionName">Function name</param>
			/// <returns>Query buffer</returns>
			public override SqlBuilder2 Translate(SqlBuilder2 query, SqlBuilder builder, SqlCollection<SqlExpression> parameters, string functionName)
			{
				if (parameters.Size() != 4)
				{
					return null;
				}

				string text = builder.BuildExpr(parameters.Get(0));
				string start = builder.BuildExpr(parameters.Get(1));
				string length = builder.BuildExpr(parameters.Get(2));
				string insertion = builder.BuildExpr(parameters.Get(3));

				// This is the same splice as the legacy form, written with nested two-argument
				// CONCAT and SUBSTRING.
				query.CM("CONCAT(CONCAT(SUBSTRING(").CM(text).CM(",1,").CM(start).CM("-1),").CM(insertion).CM("),SUBSTRING(").CM(text).CM(",").CM(start).CM("+").CM(length).CM("))");

				return query;
			}
		}

		/// <summary>Creates and returns a SQL builder (Internal use only)</summary>
		/// <returns>SQLBuilder instance</returns>
		private static SqlBuilder CreateDefaultBuilder()
		{
			return CreateBuilder(false);
		}

		/// <summary>Creates and returns a SQL builder (Internal use only)</summary>
		/// <param name="skipBuilderCore">Whether to omit builder core assignment</param>
		/// <returns>SQLBuilder instance</returns>
		public static SqlBuilder CreateBuilder(bool skipBuilderCore)
		{
			SqlBuilder builder = SqlBuilder.CreateBuilder(new PostgresDialect());
			// The core is skipped only when requested.
			if (!skipBuilderCore)
			{
				builder.SetBuilderCore(new PgsqlSqlBuilder(builder));
			}
			// The options are cloned so that each builder can modify its own copy.
			builder.SetBuildOptions(PostgresConnection.DollarRebuildOptions.Clone());
			return builder;
		}

		/// <summary>Returns valid native function expression of given formula column</summary>
		/// <param name="column">SqlFormulaColumn instance</param>
		/// <returns>Valid native function expression</returns>
		public static string TranslateFormulaColumn(SqlFormulaColumn column)
		{
			SqlCollection<SqlExpression> parameters = column.GetParameters();
			if (parameters == null)
			{
				return null;
			}
			ExpressionTranslator handler;
			// Built-in handlers take precedence over compatible handlers when both register the
			// same name.
			if ((handler = functionHandlers.a(column.GetColumnName().ToUpper())) == null
                && (handler = compatibleHandlers.a(column.GetColumnName().ToUpper())) == null)
			{
				return null;
			}

			SqlBuilder2 result = handler.Translate(new SqlBuilder2(), CreateDefaultBuilder(), parameters, column.GetColumnName());
			return result == null ? null : result.ToString();
		}

		/// <summary>Returns valid native function expression of given operation expression</summary>
		/// <param name="operation">SqlOperationExpression instance</param>
		/// <returns>Valid native function expression</returns>
		public static string TranslateOperation(SqlOperationExpression operation)
		{
			if (operation == null)
			{
				return null;
			}

			string operatorName = operation.GetOperator().ToString();

			ExpressionTranslator handler;
			if ((handler = functionHandlers.a(operatorName)) == null
                && (handler = compatibleHandlers.a(operatorName)) == null)
			{
				return null;
			}

			// The binary operation is passed to the handler as a two-element list of left then
			// right, so only two-argument handlers can accept it.
			SqlCollection<SqlExpression> parameters = new SqlCollection<SqlExpression>();

			parameters.Add(operation.GetLeft());
			parameters.Add(operation.GetRight());

			SqlBuilder2 result = handler.Translate(new SqlBuilder2(), CreateDefaultBuilder(), parameters, operatorName);
			return result == null ? null : result.ToString();
		}

		/// <summary>Returns valid native aggregate function expression of given formula column</summary>
		/// <param name="column">Formula column to convert</param>
		/// <returns>Generated native function expression</returns>
		public static string TranslateSimpleFunction(SqlFormulaColumn column)
		{
			// Aggregate names are checked before the generic name map.
			string nativeName = aggregateFunctions.a(column.GetColumnName().ToUpper());

            if (nativeName == null)
            {
                nativeName = functionNameMap.a(column.GetColumnName().ToUpper());
            }

            if (nativeName == null)
			{
				return null;
			}

			// The builder is created only when there are parameters. With none, the loop never
			// touches it, and the result is NAME().
			SqlBuilder sqlbuilder = (column.GetParameters().Size() > 0) ? CreateDefaultBuilder() : null;

			SqlBuilder2 result = new SqlBuilder2(nativeName).CM('(');
			bool needsComma = false;
			using (SqlCollectionEnum<SqlExpression> enumeration = column.GetParameters().GetEnumerator())
			{
				while (enumeration.MoveNext())
				{
					SqlExpression current = enumeration.Current;
					if (needsComma)
					{
						result.CM(',');
					}
					result.CM(sqlbuilder.BuildExpr(current));
					needsComma = true;
				}
			}
			result.CM(')');
			return result.ToString();
		}

        /// <summary>Appends the suffix registered for the formula column to the expression</summary>
        /// <param name="column">SqlFormulaColumn instance</param>
        /// <param name="expression">Expression to extend</param>
        /// <returns>Valid native function expression</returns>
        public static string TranslateSuffixFormula(SqlFormulaColumn column, string expression)
        {
            // A column with no registered suffix returns the expression unchanged.
            string suffix = formulaSuffixes.a(column.GetColumnName().ToUpper());
            if (suffix == null)
            {
                return expression;
            }
            
            SqlBuilder2 result = new SqlBuilder2("(").CM(expression).CM(")").CM(suffix);
            return result.ToString();
        }

		/// <summary>Inserts extract function</summary>
		/// <returns>Query buffer</returns>
		private static SqlBuilder2 ExtractField(SqlBuilder2 query, string field, string source)
		{
			SqlBuilder2 result = query.CM("EXTRACT('").CM(field).CM("' FROM ").CM(source).CM("::timestamp)");
			return result;
		}

		/// <summary>Inserts diff(day) function</summary>
		/// <returns>Query buffer</returns>
		private static SqlBuilder2 DiffDays(SqlBuilder2 query, string start, string end)
		{
			// EXTRACT('day' FROM end-start) reads the day field of the interval produced by
			// subtracting two timestamps. Whole days therefore come from that field, and the hour,
			// minute and second fields are added by the helpers below.
			SqlBuilder2 result = ExtractField(query, "day", new SqlBuilder2(end).CM("-").CM(start).ToString());
			return result;
		}

		/// <summary>Inserts diff(year) function</summary>
		/// <returns>Query buffer</returns>
		private static SqlBuilder2 DiffYears(SqlBuilder2 query, string start, string end)
		{
			// The year difference subtracts the calendar year numbers only. For example,
			// 2020-12-31 to 2021-01-01 counts as 1 year.
			SqlBuilder2 result = ExtractField(query.CM("("), "year", end).CM("-").CM(ExtractField(new SqlBuilder2(), "year", start)).CM(")");
			return result;
		}

		/// <summary>Inserts diff(hour) function</summary>
		/// <returns>Query buffer</returns>
		private static SqlBuilder2 DiffHours(SqlBuilder2 query, string start, string end)
		{
			// The hour difference is days*24 plus the hour field of the same interval. For
			// example, an interval of 2 days 05:10 gives 2*24+5 = 53.
			DiffDays(query.CM("("), start, end).CM("*24+");
			query.CM(ExtractField(new SqlBuilder2(), "hour", new SqlBuilder2(end).CM("-").CM(start).ToString()));
			SqlBuilder2 result = query.CM(")");
			return result;
		}

		/// <summary>Inserts diff(minute) function</summary>
		/// <returns>Query buffer</returns>
		private static SqlBuilder2 DiffMinutes(SqlBuilder2 query, string start, string end)
		{
			DiffHours(query.CM("("), start, end).CM("*60+");
			query.CM(ExtractField(new SqlBuilder2(), "minute", new SqlBuilder2(end).CM("-").CM(start).ToString()));
			SqlBuilder2 result = query.CM(")");
			return result;
		}

		/// <summary>Inserts diff(second) function</summary>
		/// <returns>Query buffer</returns>
		private static SqlBuilder2 DiffSeconds(SqlBuilder2 query, string start, string end)
		{
			DiffMinutes(query.CM("("), start, end).CM("*60+");
			query.CM(ExtractField(new SqlBuilder2(), "second", new SqlBuilder2(end).CM("-").CM(start).ToString()));
			SqlBuilder2 result = query.CM(")");
			return result;
		}

		/// <summary>Inserts diff(millisecond) function</summary>
		/// <returns>Query buffer</returns>
		private static SqlBuilder2 DiffMilliseconds(SqlBuilder2 query, string start, string end)
		{
			// Millisecond difference = total minutes*60000 plus the millisecond field of the
			// interval, which already includes the seconds. The caller casts this to int8 because
			// the value outgrows int4 after roughly 24 days (2^31 ms).
			DiffMinutes(query.CM("("), start, end).CM("*60000+");
			query.CM(ExtractField(new SqlBuilder2(), "millisecond", new SqlBuilder2(end).CM("-").CM(start).ToString()));
			SqlBuilder2 result = query.CM(")");
			return result;
		}
	}
}
