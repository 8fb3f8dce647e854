/*
 * Turns stored procedure and function calls into PostgreSQL SQL text and runs driver work items as
 * chains of protocol phases. The DbCommandBase factories look up a routine's overloads through
 * PostgresConnection.GetProcedures and pick the first overload whose input parameters match the
 * caller's columns or query parameters. They then write a quoted "CALL" or "SELECT * FROM"
 * statement, add the values through ParameterWriter, and clear the caller's parameter collection.
 * ChainStage subclasses supply phases one at a time through CreateHandler, and Run drives them
 * against the connection's packet stream between EnterOperation and ReleaseOperation.
 * ExecutionBase and its subclasses hold each work item's connection, run state and collected
 * errors, which the stages read and update.
 */
using System;
using System.Collections.Generic;
using System.Text;
namespace PostgresDriver
{
	/// <summary>
	/// Holds one SQL text with its cache flag, its noRawResult flag and an optional cursor column
	/// mask; its static factories build the SQL from routine metadata.
	/// </summary>
	internal abstract class DbCommandBase
	{
		private bool cache;
		private bool noRawResult;
		/// <summary>
		/// Parsed lazily with PostgresDialect on the first GetParser call, then reused.
		/// </summary>
		private EvdeFen.Sql.SqlParser parser;
		private string sql;
		private PostgresConnection engine;
		/// <summary>
		/// One entry per result column, in parameter ordinal order; a nonzero entry marks a column
		/// whose string value ExecuteFetch treats as a cursor name. The factories pass null or {1}
		/// when a cursor exists but no mask is built.
		/// </summary>
		private int[] ignColTypes;
		protected internal DbCommandBase(PostgresConnection engine, string sql, bool cache, bool noRawResult, int[] ignColTypes)
		{
			this.engine = engine;
			this.sql = sql;
			this.cache = cache;
			this.noRawResult = noRawResult;
			this.ignColTypes = ignColTypes;
		}
		/// <summary>
		/// Parses sql only when parser is still null, so repeated calls parse once.
		/// </summary>
		private void EnsureParsed()
		{
			bool flag = parser == null;
			if (!flag)
			{
			}
			else
			{
				parser = EvdeFen.Sql.SqlParser.Parse(sql, new PostgresDialect());
			}
		}
		/// <summary>
		/// Converts an evaluated literal into a CLR value by its SqlValueType: booleans default to
		/// false and numbers to 0.0, NULL gives null, and types not listed pass their original
		/// value through. A null original value gives null before the type is checked.
		/// </summary>
		private static object ToValue(EvdeFen.Sql.SqlValue op)
		{
			EvdeFen.Sql.SqlValueType valueType;
			object original;
			object result;
			bool flag = op.GetOriginalValue() == null;
			if (flag)
			{
				result = null;
			}
			else
			{
				valueType = op.GetValueType();
				flag = valueType == EvdeFen.Sql.SqlValueType.BOOLEAN;
				if (flag)
				{
					result = op.GetValueAsBool(false);
				}
				else
				{
					flag = valueType == EvdeFen.Sql.SqlValueType.DATETIME;
					if (flag)
					{
						// A DATETIME whose original value is already a DateTime is wrapped in
						// DateFormatter; any other original value goes through GetValueAsDate.
						original = op.GetOriginalValue();
						flag = (original is DateTime);
						if (flag)
						{
							result = new DateFormatter((DateTime)original);
						}
						else
						{
							result = op.GetValueAsDate(null);
						}
					}
					else
					{
						flag = valueType == EvdeFen.Sql.SqlValueType.NUMBER;
						if (flag)
						{
							result = op.GetValueAsNumber(0.0);
						}
						else
						{
							flag = valueType == EvdeFen.Sql.SqlValueType.NULL;
							if (flag)
							{
								result = null;
							}
							else
							{
								flag = valueType == EvdeFen.Sql.SqlValueType.STRING;
								if (flag)
								{
									result = op.GetValueAsString(null);
								}
								else
								{
									result = op.GetOriginalValue();
								}
							}
						}
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Builds the cursor mask from the collected output parameters. The array is sorted by
		/// ordinal so that mask positions follow declaration order, not metadata order. Example:
		/// ordinals 3 and 1 with only ordinal 3 a cursor sort to [1, 3] and give the mask [0, 1].
		/// </summary>
		private static int[] BuildCursorMask(ItemList<EvdeFen.Sql.SpParameterInfo> rl)
		{
			int[] ignColTypes = new int[rl.Count()];
			EvdeFen.Sql.SpParameterInfo[] array = rl.ToArray(typeof(EvdeFen.Sql.SpParameterInfo));
			Array.Sort<EvdeFen.Sql.SpParameterInfo>(array, new DbCommandBase.OrdinalComparer());
			int num = 0;
			EvdeFen.Sql.SpParameterInfo[] array2 = array;
			for (int i = 0; i < array2.Length; i++)
			{
				EvdeFen.Sql.SpParameterInfo spParameterInfo = array2[i];
				bool flag = spParameterInfo.GetExtraInfo("iscursor") != null;
				if (flag)
				{
					ignColTypes[num] = 1;
				}
				num++;
			}
			return ignColTypes;
		}
		/// <summary>
		/// Builds a command for an exec statement. With no query parameters it only quotes the
		/// name. Otherwise each overload from GetProcedures is tried in order, and the first one
		/// whose input parameters cover every statement column by name is used. Throws when no
		/// overload exists or none matches.
		/// </summary>
		public static DbCommandBase Create(PostgresConnection engine, EvdeFen.Sql.SqlExecStatement stmt, EvdeFen.Sql.QueryParameterCollection qph)
		{
			string tableName = stmt.GetTableName();
			string schema = stmt.GetTable().GetSchema();
			bool flag = qph == null;
			DbCommandBase result;
			if (flag)
			{
				result = new PlainCommand(engine, DbCommandBase.QuoteName(schema, tableName), true, false, null);
			}
			else
			{
				KeyValueMap<EvdeFen.Sql.SpInfo, EvdeFen.Sql.SpParameterInfo[]> parameterMap = new KeyValueMap<EvdeFen.Sql.SpInfo, EvdeFen.Sql.SpParameterInfo[]>();
				// GetProcedures fills parameterMap with each overload's parameter list, which the
				// loop below reads back per SpInfo.
				EvdeFen.Sql.SpInfo[] array = engine.GetProcedures(schema, tableName, parameterMap);
				flag = (array == null || array.Length == 0);
				if (flag)
				{
					throw new Exception("Unknown stored function/procedure " + tableName);
				}
				EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns = stmt.GetColumns();
				EvdeFen.Sql.SpInfo spInfo = null;
				EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> sqlCollection = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn>();
				bool flag2 = false;
				int[] ignColTypes = null;
				EvdeFen.Sql.SpInfo[] array2 = array;
				int i = 0;
				// For each overload, the loop collects its output parameters, notes whether any
				// parameter is a cursor, and collects the statement columns whose names match its
				// input parameters.
				while (i < array2.Length)
				{
					EvdeFen.Sql.SpInfo spInfo2 = array2[i];
					EvdeFen.Sql.SpParameterInfo[] array3 = parameterMap.Get(spInfo2);
					ItemList<EvdeFen.Sql.SpParameterInfo> outParams = new ItemList<EvdeFen.Sql.SpParameterInfo>();
					bool flag3 = false;
					// The "isrecord" flag is needed, together with a cursor and at least one
					// output parameter, before a per-column cursor mask is built.
					bool flag4 = spInfo2.GetExtraInfo("isrecord") != null;
					EvdeFen.Sql.SpParameterInfo[] array4 = array3;
					for (int j = 0; j < array4.Length; j++)
					{
						EvdeFen.Sql.SpParameterInfo spParameterInfo = array4[j];
						int paramType = spParameterInfo.GetParamType();
						// Types 2 and 4 are gathered as output parameters; types 1 and 2 are
						// matched against columns, so a type 2 parameter takes part in both.
						flag = (paramType == 2 || paramType == 4);
						if (flag)
						{
							outParams.Add(spParameterInfo);
						}
						flag = (spParameterInfo.GetExtraInfo("iscursor") != null);
						if (flag)
						{
							flag3 = true;
						}
						flag = (paramType == 1 || paramType == 2);
						if (flag)
						{
							string text = spParameterInfo.GetParameterName();
							flag = StringChecks.EqualsIgnoreCase(text, "returnValue");
							if (flag)
							{
								// This continue belongs to the inner parameter loop, so a
								// parameter named "returnValue" is skipped and never matched
								// against a column.
								continue;
							}
							// The parameter name loses a leading "$" and the column name a leading
							// "@" or "$" before the case-insensitive compare. For example, column
							// "@Id" matches parameter "$id".
							flag = text.StartsWith("$");
							if (flag)
							{
								text = StringHelper.Substring(text, 1);
							}
							EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlColumn> enumerator = columns.GetEnumerator();
							try
							{
								while (enumerator.MoveNext())
								{
									EvdeFen.Sql.SqlColumn current = enumerator.Current;
									string text2 = current.GetColumnName();
									flag = (text2.StartsWith("@") || text2.StartsWith("$"));
									if (flag)
									{
										text2 = StringHelper.Substring(text2, 1);
									}
									flag = StringChecks.EqualsIgnoreCase(text2, text);
									if (flag)
									{
										sqlCollection.Add(current);
										break;
									}
								}
							}
							finally
							{
								flag = (enumerator != null);
								if (flag)
								{
									((IDisposable)enumerator).Dispose();
								}
							}
						}
					}
					// Accepted only when the matched count equals the column count. On failure the
					// collection is reset and the next overload is tried.
					flag = (sqlCollection.Size() == columns.Size());
					if (!flag)
					{
						sqlCollection = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn>();
						i++;
						continue;
					}
					// Because sqlCollection was filled while walking parameters, values are later
					// written in the overload's parameter order, not in the statement's column
					// order.
					spInfo = spInfo2;
					flag2 = flag3;
					flag = (flag4 && flag3 && outParams.Count() > 0);
					if (flag)
					{
						ignColTypes = DbCommandBase.BuildCursorMask(outParams);
					}
					break;
				}
				flag = (spInfo == null);
				if (flag)
				{
					throw new Exception("Unknown stored function/procedure signature." + tableName);
				}
				// A cursor was found but no mask was built, so only the first result column is
				// treated as a cursor name.
				flag = (ignColTypes == null && flag2);
				if (flag)
				{
					int[] array5 = new int[1];
					array5[0] = 1;
					ignColTypes = array5;
				}
				// A routine reported as "PROCEDURE" is invoked with CALL; anything else is
				// selected from as a set-returning function.
				bool flag5 = StringChecks.EqualsIgnoreCase(spInfo.GetProcedureType(), "PROCEDURE");
				string extraInfo = spInfo.GetExtraInfo("nsOid");
				// Each path element is written as a quoted name followed by a dot. A null path
				// leaves the routine name unqualified.
				string[] array6 = DbCommandBase.ResolveSchemaPath(extraInfo, schema, engine);
				SqlBuilder2 builder = new SqlBuilder2(flag5 ? "CALL " : "SELECT * FROM ");
				flag = (array6 != null);
				if (flag)
				{
					string[] array7 = array6;
					for (int n = 0; n < array7.Length; n++)
					{
						string value = array7[n];
						builder.Append("\"").Append(value).Append("\".");
					}
				}
				builder.Append("\"").Append(tableName).Append("\"(");
				ItemList<object> values = new ItemList<object>();
				object obj = null;
				EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlColumn> enumerator2 = sqlCollection.GetEnumerator();
				try
				{
					while (enumerator2.MoveNext())
					{
						EvdeFen.Sql.SqlColumn current2 = enumerator2.Current;
						obj = null;
						flag = (current2 == null);
						if (flag)
						{
							throw new Exception("Unknown stored function/procedure signature." + tableName);
						}
						// A placeholder column takes the original value of the query parameter
						// with the same name, ignoring a leading "@" on either side. Other columns
						// evaluate their value expression through ToValue.
						flag = current2.IsValueParameter();
						if (flag)
						{
							EvdeFen.Sql.SqlValueExpression sqlValueExpression = (EvdeFen.Sql.SqlValueExpression)current2.GetValueExpr();
							string text3 = sqlValueExpression.GetParameterName();
							flag = (text3 != null && text3.StartsWith("@"));
							if (flag)
							{
								text3 = StringHelper.Substring(text3, 1);
							}
							EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.QueryParameter> enumerator3 = qph.GetEnumerator();
							try
							{
								while (enumerator3.MoveNext())
								{
									EvdeFen.Sql.QueryParameter current3 = enumerator3.Current;
									string text4 = current3.GetName();
									flag = (text4 != null && text4.StartsWith("@"));
									if (flag)
									{
										text4 = StringHelper.Substring(text4, 1);
									}
									flag = StringChecks.EqualsIgnoreCase(text4, text3);
									if (flag)
									{
										obj = current3.GetOriginalValue();
										break;
									}
								}
							}
							finally
							{
								flag = (enumerator3 != null);
								if (flag)
								{
									((IDisposable)enumerator3).Dispose();
								}
							}
						}
						else
						{
							EvdeFen.Sql.SqlValue op = (current2.GetValueExpr() != null) ? current2.GetValueExpr().Evaluate() : null;
							obj = DbCommandBase.ToValue(op);
						}
						// obj is reset for each column, so a placeholder with no same-named
						// query parameter gives null.
						values.Add(obj);
					}
				}
				finally
				{
					flag = (enumerator2 != null);
					if (flag)
					{
						((IDisposable)enumerator2).Dispose();
					}
				}
				// The values are written into the builder, and then qph is cleared so that the
				// caller does not bind them a second time.
				ParameterWriter.AppendValues(engine, builder, values);
				builder.Append(")");
				qph.Clear();
				// noRawResult carries the cursor flag of the chosen overload, which IsScrollable
				// later reports.
				result = new ResultCommand(engine, builder.ToString(), true, flag2, ignColTypes);
			}
			return result;
		}
		/// <summary>
		/// Quotes the table name when there are no query parameters; otherwise resolves the
		/// overload from the parameters through Resolve.
		/// </summary>
		public static DbCommandBase ForCallStatement(PostgresConnection engine, EvdeFen.Sql.SqlCallSPStatement sprocStmt, EvdeFen.Sql.QueryParameterCollection qph)
		{
			EvdeFen.Sql.SqlTable table = sprocStmt.GetTable();
			bool flag = qph == null;
			DbCommandBase result;
			if (flag)
			{
				result = new PlainCommand(engine, DbCommandBase.QuoteName(table.GetSchema(), table.GetName()), true, false, null);
			}
			else
			{
				result = DbCommandBase.Resolve(table.GetSchema(), table.GetName(), qph, engine);
			}
			return result;
		}
		/// <summary>
		/// Returns null when the text already carries its own argument list. With no parameters the
		/// trimmed text becomes the command as is. Otherwise the text is parsed as "SELECT * FROM "
		/// + text to pull out the schema and routine name for Resolve.
		/// </summary>
		public static DbCommandBase ForText(PostgresConnection engine, string sp, EvdeFen.Sql.QueryParameterCollection qph)
		{
			sp = sp.Trim();
			bool flag = DbCommandBase.HasArgumentList(sp);
			DbCommandBase result;
			if (flag)
			{
				result = null;
			}
			else
			{
				flag = (qph == null);
				if (flag)
				{
					result = new PlainCommand(engine, sp, true, false, null);
				}
				else
				{
					// A parse failure is reported as an unknown routine, not as a syntax error.
					EvdeFen.Sql.SqlParser sqlParser = EvdeFen.Sql.SqlParser.Parse("SELECT * FROM " + sp);
					flag = (sqlParser.failedParseException != null);
					if (flag)
					{
						throw new Exception("Unknown stored function/procedure " + sp);
					}
					EvdeFen.Sql.SqlTable table = sqlParser.GetSelect().GetTable();
					result = DbCommandBase.Resolve(table.GetSchema(), table.GetName(), qph, engine);
				}
			}
			return result;
		}
		/// <summary>
		/// True when the text ends with ")" and its first "(" is past index 1. For example, "fn(1)"
		/// has "(" at index 2 and gives true, while "(x)" has it at 0 and gives false.
		/// </summary>
		private static bool HasArgumentList(string sp)
		{
			bool result = sp.EndsWith(")") && sp.IndexOf("(") > 1;
			return result;
		}
		/// <summary>
		/// Wraps the table in double quotes and prefixes the quoted schema only when the schema is
		/// not empty, e.g. "s"."t" or just "t".
		/// </summary>
		private static string QuoteName(string schema, string table)
		{
			string text = "\"" + table + "\"";
			string result = StringChecks.IsEmpty(schema) ? text : ("\"" + schema + "\"." + text);
			return result;
		}
		/// <summary>
		/// Chooses an overload from query parameters alone. When every parameter is unnamed,
		/// matching is positional and counts each input parameter. Otherwise input parameters are
		/// matched to query parameters by name. An overload is accepted when its count equals
		/// qph.Size() minus the parameters with direction 1.
		/// </summary>
		private static DbCommandBase Resolve(string schemaName, string spName, EvdeFen.Sql.QueryParameterCollection qph, PostgresConnection engine)
		{
			KeyValueMap<EvdeFen.Sql.SpInfo, EvdeFen.Sql.SpParameterInfo[]> parameterMap = new KeyValueMap<EvdeFen.Sql.SpInfo, EvdeFen.Sql.SpParameterInfo[]>();
			EvdeFen.Sql.SpInfo[] array = engine.GetProcedures(schemaName, spName, parameterMap);
			bool flag = array == null || array.Length == 0;
			if (flag)
			{
				throw new Exception("Unknown stored function/procedure " + DbCommandBase.QuoteName(schemaName, spName));
			}
			EvdeFen.Sql.QueryParameterCollection queryParameterCollection = new EvdeFen.Sql.QueryParameterCollection();
			EvdeFen.Sql.SpInfo spInfo = null;
			bool flag2 = false;
			int num = 0;
			int num2 = 0;
			EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.QueryParameter> enumerator = qph.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					EvdeFen.Sql.QueryParameter current = enumerator.Current;
					string text = current.GetName();
					flag = (text != null && text.StartsWith("@"));
					if (flag)
					{
						text = StringHelper.Substring(text, 1);
					}
					// A name that is empty or exactly "" (two quote characters) after dropping "@"
					// counts as unnamed; flag3 becomes true only when every parameter is unnamed.
					flag = (StringChecks.IsEmpty(text) || StringChecks.EqualsIgnoreCase(text, "\"\""));
					if (flag)
					{
						num++;
					}
					flag = (current.GetDirection() == 1);
					if (flag)
					{
						num2++;
					}
				}
			}
			finally
			{
				flag = (enumerator != null);
				if (flag)
				{
					((IDisposable)enumerator).Dispose();
				}
			}
			// Example: three unnamed query parameters, one of them with direction 1, give num 3
			// and num2 1. Positional mode then accepts the first overload with exactly two input
			// parameters that are not named "returnValue".
			bool flag3 = num == qph.Size();
			int[] ignColTypes = null;
			EvdeFen.Sql.SpInfo[] array2 = array;
			int i = 0;
			while (i < array2.Length)
			{
				EvdeFen.Sql.SpInfo spInfo2 = array2[i];
				EvdeFen.Sql.SpParameterInfo[] array3 = parameterMap.Get(spInfo2);
				int num3 = 0;
				ItemList<EvdeFen.Sql.SpParameterInfo> outParams = new ItemList<EvdeFen.Sql.SpParameterInfo>();
				bool flag4 = false;
				bool flag5 = spInfo2.GetExtraInfo("isrecord") != null;
				EvdeFen.Sql.SpParameterInfo[] array4 = array3;
				for (int j = 0; j < array4.Length; j++)
				{
					EvdeFen.Sql.SpParameterInfo spParameterInfo = array4[j];
					int paramType = spParameterInfo.GetParamType();
					flag = (paramType == 2 || paramType == 4);
					if (flag)
					{
						outParams.Add(spParameterInfo);
					}
					flag = (spParameterInfo.GetExtraInfo("iscursor") != null);
					if (flag)
					{
						flag4 = true;
					}
					flag = (paramType == 1 || paramType == 2);
					if (flag)
					{
						string text2 = spParameterInfo.GetParameterName();
						flag = StringChecks.EqualsIgnoreCase(text2, "returnValue");
						if (flag)
						{
							continue;
						}
						// In positional mode nothing is added to queryParameterCollection here;
						// the whole qph replaces it once the overload is accepted.
						flag = flag3;
						if (flag)
						{
							num3++;
						}
						else
						{
							flag = text2.StartsWith("$");
							if (flag)
							{
								text2 = StringHelper.Substring(text2, 1);
							}
							EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.QueryParameter> enumerator2 = qph.GetEnumerator();
							try
							{
								while (enumerator2.MoveNext())
								{
									EvdeFen.Sql.QueryParameter current2 = enumerator2.Current;
									string text = current2.GetName();
									flag = (text != null && (text.StartsWith("@") || text.StartsWith("$")));
									if (flag)
									{
										text = StringHelper.Substring(text, 1);
									}
									flag = StringChecks.EqualsIgnoreCase(text, text2);
									if (flag)
									{
										queryParameterCollection.Add(current2);
										num3++;
										break;
									}
								}
							}
							finally
							{
								flag = (enumerator2 != null);
								if (flag)
								{
									((IDisposable)enumerator2).Dispose();
								}
							}
						}
					}
				}
				// On a mismatch the name matches collected for this overload are dropped before
				// the next one is tried.
				flag = (num3 == qph.Size() - num2);
				if (!flag)
				{
					queryParameterCollection.Clear();
					i++;
					continue;
				}
				spInfo = spInfo2;
				flag2 = flag4;
				flag = flag3;
				if (flag)
				{
					queryParameterCollection = qph;
				}
				flag = (flag5 && flag4 && outParams.Count() > 0);
				if (flag)
				{
					ignColTypes = DbCommandBase.BuildCursorMask(outParams);
				}
				break;
			}
			flag = (spInfo == null);
			if (flag)
			{
				throw new Exception("Unknown stored function/procedure signature." + DbCommandBase.QuoteName(schemaName, spName));
			}
			flag = (ignColTypes == null && flag2);
			if (flag)
			{
				int[] array5 = new int[1];
				array5[0] = 1;
				ignColTypes = array5;
			}
			bool flag6 = StringChecks.EqualsIgnoreCase(spInfo.GetProcedureType(), "PROCEDURE");
			string extraInfo = spInfo.GetExtraInfo("nsOid");
			string[] array6 = DbCommandBase.ResolveSchemaPath(extraInfo, schemaName, engine);
			SqlBuilder2 builder = new SqlBuilder2(flag6 ? "CALL " : "SELECT * FROM ");
			flag = (array6 != null);
			if (flag)
			{
				string[] array7 = array6;
				for (int n = 0; n < array7.Length; n++)
				{
					string value = array7[n];
					builder.Append("\"").Append(value).Append("\".");
				}
			}
			builder.Append("\"").Append(spName).Append("\"(");
			ItemList<object> values = new ItemList<object>();
			EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.QueryParameter> enumerator3 = queryParameterCollection.GetEnumerator();
			try
			{
				while (enumerator3.MoveNext())
				{
					EvdeFen.Sql.QueryParameter current3 = enumerator3.Current;
					flag = (current3 == null);
					if (flag)
					{
						throw new Exception("Unknown stored function/procedure signature." + DbCommandBase.QuoteName(schemaName, spName));
					}
					object originalValue = current3.GetOriginalValue();
					values.Add(originalValue);
				}
			}
			finally
			{
				flag = (enumerator3 != null);
				if (flag)
				{
					((IDisposable)enumerator3).Dispose();
				}
			}
			ParameterWriter.AppendValues(engine, builder, values);
			// For a CALL, one null is appended for each direction-1 parameter, with a comma when
			// values came before. Example: two values and num2 1 give "(v1, v2, null)"; no values
			// and num2 2 give "(null, null)".
			flag = (flag6 && num2 > 0);
			if (flag)
			{
				bool flag7 = queryParameterCollection.Size() > 0;
				while (num2-- > 0)
				{
					builder.Append(flag7 ? ", null" : "null");
					flag7 = true;
				}
			}
			builder.Append(")");
			qph.Clear();
			// Unlike Create, this path returns a PlainCommand, with the same cursor flag and mask
			// rules.
			return new PlainCommand(engine, builder.ToString(), true, flag2, ignColTypes);
		}
		/// <summary>
		/// Gives null for an empty schema so that the routine stays unqualified. Otherwise it uses
		/// the connection's path for the namespace oid, or the single schema name when that lookup
		/// gives null.
		/// </summary>
		private static string[] ResolveSchemaPath(string nsOid, string schema, PostgresConnection engine)
		{
			bool flag = StringChecks.IsEmpty(schema);
			string[] result;
			if (flag)
			{
				result = null;
			}
			else
			{
				string[] array = engine.GetSchemaPath(nsOid);
				flag = (array != null);
				if (flag)
				{
					result = array;
				}
				else
				{
					result = new string[]
					{
						schema
					};
				}
			}
			return result;
		}
		/// <summary>
		/// Triggers the lazy parse; EnsureParsed checks for null again, so the parse still happens
		/// once.
		/// </summary>
		public EvdeFen.Sql.SqlParser GetParser()
		{
			bool flag = parser == null;
			if (flag)
			{
				this.EnsureParsed();
			}
			return parser;
		}
		/// <summary>
		/// Returns true when the command was constructed with cache false.
		/// </summary>
		public bool IsCacheable()
		{
			bool result = !cache;
			return result;
		}
		/// <summary>
		/// Reports noRawResult, which the factories set when the chosen overload has a cursor
		/// parameter.
		/// </summary>
		public bool IsScrollable()
		{
			return noRawResult;
		}
		/// <summary>
		/// Runs the command and, for each result row, builds a FETCH statement for every string
		/// value in a column that the mask marks as a cursor. It then runs those FETCH statements,
		/// or the original SQL again when none were built. Any failure rolls back the transaction
		/// and rethrows.
		/// </summary>
		public EvdeFen.Sql.IResultSet ExecuteFetch(ISessionContext resolver, int getRowsStrategy)
		{
			// The fetch amount comes from getRowsStrategy: "FORWARD 1" or "FORWARD 0" for the
			// single-row modes, "ALL" otherwise.
			string text = FetchOptions.IsSingleRowOne(getRowsStrategy) ? "FORWARD 1" : (FetchOptions.IsSingleRowZero(getRowsStrategy) ? "FORWARD 0" : "ALL");
			EvdeFen.Sql.IResultSet result;
			try
			{
				// A transaction is begun unless isolation is None, since the FETCH statements must
				// run in the same transaction as the query that opened the cursors.
				bool flag = this.engine.GetIsolation() == IsolationLevel.None;
				if (!flag)
				{
					this.engine.BeginTransaction();
				}
				EvdeFen.Sql.IResultSet sourceRs = this.engine.ExecuteQuery(this.sql);
				SqlBuilder2 builder = new SqlBuilder2();
				while (sourceRs.Next())
				{
					for (int i = 0; i < ignColTypes.Length; i++)
					{
						flag = (ignColTypes[i] == 0);
						if (!flag)
						{
							object value = sourceRs.GetValue(i);
							flag = (value is string);
							if (flag)
							{
								// Embedded double quotes in the cursor name are doubled so that
								// the name stays one quoted identifier; each FETCH ends with
								// ";\n", so several cursors form one batch.
								builder.Append("FETCH ").Append(text).Append(" IN \"").Append(((string)value).Replace("\"", "\"\"")).Append("\";\n");
							}
						}
					}
				}
				string fetchSql = (builder.Length() == 0) ? this.sql : builder.ToString();
				sourceRs = this.engine.CreateStatement(this.engine, resolver, fetchSql, null, 0, true);
				result = sourceRs;
			}
			catch (Exception)
			{
				this.engine.RollbackTransaction();
				throw;
			}
			return result;
		}
		/// <summary>
		/// Orders parameters by ascending ordinal; the sign of the ordinal difference decides the
		/// order.
		/// </summary>
		public sealed class OrdinalComparer : IComparer<EvdeFen.Sql.SpParameterInfo>
		{
			public int Compare(EvdeFen.Sql.SpParameterInfo a, EvdeFen.Sql.SpParameterInfo b)
			{
				int result = a.GetOrdinal() - b.GetOrdinal();
				return result;
			}
		}
	}
}
namespace PostgresDriver
{
	/// <summary>
	/// A command built with cache and noRawResult false and no cursor mask.
	/// </summary>
	internal class SimpleCommand : DbCommandBase
	{
		public SimpleCommand(PostgresConnection engine, string sql) : base(engine, sql, false, false, null)
		{
		}
	}
}
namespace PostgresDriver
{
	internal class ResultCommand : DbCommandBase
	{
		public ResultCommand(PostgresConnection engine, string sql, bool cache, bool noRawResult, int[] ignColTypes) : base(engine, sql, cache, noRawResult, ignColTypes)
		{
		}
	}
}
namespace PostgresDriver
{
	internal class PlainCommand : DbCommandBase
	{
		public PlainCommand(PostgresConnection engine, string sql, bool cache, bool noRawResult, int[] ignColTypes) : base(engine, sql, cache, noRawResult, ignColTypes)
		{
		}
	}
}
namespace PostgresDriver
{
	/// <summary>
	/// Runs a work item as a chain of protocol phases. CreateHandler returns the first phase when
	/// given null and the next phase when given the previous one; a null result ends the chain. A
	/// phase that reports IsApplicable stops the run and is kept in pending, so the next Run
	/// resumes with it.
	/// </summary>
	internal abstract class ChainStage<TTask> : Statement where TTask : ExecutionBase
	{
		/// <summary>
		/// Built in the finally block of Run from the task's errors, one per line, each followed by
		/// "\n".
		/// </summary>
		private string messages;
		private TTask task;
		private ProtocolPhase<TTask> pending;
		/// <summary>
		/// A stage with no task and no phases.
		/// </summary>
		internal sealed class NullStage : ChainStage<ExecutionBase>
		{
			internal NullStage() : base(null)
			{
			}
			protected internal override ProtocolPhase<ExecutionBase> CreateHandler(ProtocolPhase<ExecutionBase> stt)
			{
				return null;
			}
		}
		protected internal abstract ProtocolPhase<TTask> CreateHandler(ProtocolPhase<TTask> stt);
		protected internal ChainStage(TTask srcTask)
		{
			this.task = srcTask;
		}
		/// <summary>
		/// Strict run: the task must move out of Idle through TryBegin, and the operation is always
		/// released as discarded.
		/// </summary>
		public void RunAuto(bool rethrowErrors)
		{
			this.Run(true, rethrowErrors);
		}
		public void RunPlain()
		{
			this.Run(false, false);
		}
		/// <summary>
		/// Cancels and drains the task's parent result set when the task has one.
		/// </summary>
		public void CancelParent()
		{
			bool flag = this.task.GetParentScope() != null;
			if (flag)
			{
				this.task.GetParentScope().CancelAndDrain(true);
			}
		}
		/// <summary>
		/// Runs phases until the chain ends, a phase waits, or an exception occurs. Every return
		/// inside the try still passes through finally, so the operation entered on the connection
		/// is released. The exception is a non-retryable RetryableException, where release and
		/// message collection are skipped.
		/// </summary>
		private void Run(bool strict, bool rethrowErrors)
		{
			// A task that is already out of Idle is not run again.
			bool flag = this.task.IsBusy();
			if (flag)
			{
				return;
			}
			if (strict)
			{
				flag = !this.task.TryBegin(rethrowErrors);
			}
			else
			{
				flag = false;
			}
			if (flag)
			{
				return;
			}
			bool flag2 = false;
			try
			{
				try
				{
					PacketStream stream = this.task.GetConnection().EnterOperation(this);
					// In strict mode TryBegin has already moved the task out of Idle, so this
					// check returns early unless a phase is pending from an earlier run. In plain
					// mode the task is still Idle here and the phases run.
					if (this.task.IsBusy())
					{
						flag = !this.HasPending();
					}
					else
					{
						flag = false;
					}
					if (flag)
					{
						return;
					}
					// pending is cleared before the loop, so a phase is resumed only once unless
					// it reports IsApplicable again.
					ProtocolPhase<TTask> first;
					if (this.pending != null)
					{
						first = this.pending;
					}
					else
					{
						first = this.NextPhase(null);
					}
					ProtocolPhase<TTask> phase = first;
					this.pending = null;
					while (phase != null)
					{
						Packet packet = phase.Start(this.task, stream);
						phase.ProcessOutgoing(packet, stream);
						// Phases are sent in sequence; NextPhase stops the chain as soon as the
						// task has any recorded error.
						bool flag3 = phase.IsApplicable();
						flag = flag3;
						if (flag)
						{
							this.pending = phase;
							break;
						}
						phase = this.NextPhase(phase);
					}
				}
				catch (ProtocolException ex)
				{
					// A protocol failure is recorded as an error and the connection is dropped
					// without waiting.
					this.task.AddError(ex.Message);
					this.task.GetConnection().Disconnect(false);
				}
				catch (RetryableException ex)
				{
					// A retryable failure leaves flag2 false and release proceeds normally; a
					// non-retryable one sets flag2 and skips the finally work.
					flag2 = !ex.IsRetryable();
				}
				catch (Exception ex)
				{
					string message = ex.Message;
					this.task.AddError((message != null) ? message : ex.ToString());
				}
			}
			finally
			{
				flag = !flag2;
				if (flag)
				{
					ItemList<string> errors = this.task.GetErrors();
					flag = (errors != null);
					if (flag)
					{
						// messages is rebuilt only when errors exist; when there are none, it
						// keeps its earlier value, which is null until a first error.
						this.messages = "";
						SequenceEnumerator<string> enumerator = errors.GetIterator();
						try
						{
							while (enumerator.MoveNext())
							{
								string current = enumerator.Current;
								this.messages = this.messages + current + "\n";
							}
						}
						finally
						{
							flag = (enumerator != null);
							if (flag)
							{
								((IDisposable)enumerator).Dispose();
							}
						}
					}
					PostgresConnection connection = this.task.GetConnection();
					ChainStage<TTask> stage = this;
					bool discarded;
					// The operation is released as discarded on every strict run, and on a plain
					// run only when errors were recorded.
					if (!strict)
					{
						if (errors != null)
						{
							discarded = (errors.Count() > 0);
						}
						else
						{
							discarded = false;
						}
					}
					else
					{
						discarded = true;
					}
					connection.ReleaseOperation(stage, discarded);
				}
			}
		}
		protected internal virtual void OnAttach(TTask msg)
		{
		}
		protected internal virtual ChainStage<TTask> CreateChild(ProtocolPhase<TTask> cmp, TTask checkTask)
		{
			return null;
		}
		public bool HasPending()
		{
			bool result = this.pending != null;
			return result;
		}
		public string GetMessages()
		{
			string result = this.messages;
			return result;
		}
		public WorkItem AsCommand()
		{
			WorkItem result = this.task;
			return result;
		}
		/// <summary>
		/// Stops the chain once the task has errors, because GetErrors stays null until AddError is
		/// first called.
		/// </summary>
		private ProtocolPhase<TTask> NextPhase(ProtocolPhase<TTask> stt)
		{
			ProtocolPhase<TTask> result = (this.task.GetErrors() == null) ? this.CreateHandler(stt) : null;
			return result;
		}
		public override string ToString()
		{
			string result = base.ToString() + " <-> " + this.task.ToString();
			return result;
		}
	}
}
namespace PostgresDriver
{
	/// <summary>
	/// Startup stage: with secure set, an SslHandshakePhase runs first and a HandshakePhase
	/// follows; otherwise only the HandshakePhase runs.
	/// </summary>
	internal sealed class SaslStage : ChainStage<SaslExchange>
	{
		private bool secure;
		protected internal SaslStage(SaslExchange srcTask) : base(srcTask)
		{
			this.secure = srcTask.IsSecure();
		}
		protected internal override ProtocolPhase<SaslExchange> CreateHandler(ProtocolPhase<SaslExchange> stt)
		{
			ProtocolPhase<SaslExchange> result;
			if (stt == null)
			{
				ProtocolPhase<SaslExchange> phase;
				if (!this.secure)
				{
					phase = new HandshakePhase();
				}
				else
				{
					phase = new SslHandshakePhase();
				}
				result = phase;
			}
			else
			{
				bool flag = stt is SslHandshakePhase;
				if (flag)
				{
					result = new HandshakePhase();
				}
				else
				{
					result = null;
				}
			}
			return result;
		}
	}
}
namespace PostgresDriver
{
	/// <summary>
	/// Single-phase chain that sends a TerminatePhase.
	/// </summary>
	internal sealed class BulkStage : ChainStage<SimpleExecution>
	{
		protected internal BulkStage(SimpleExecution srcTask) : base(srcTask)
		{
		}
		protected internal override ProtocolPhase<SimpleExecution> CreateHandler(ProtocolPhase<SimpleExecution> stt)
		{
			ProtocolPhase<SimpleExecution> result = (stt == null) ? new TerminatePhase() : null;
			return result;
		}
	}
}
namespace PostgresDriver
{
	/// <summary>
	/// Single-phase chain that sends a CloseStatementCommand.
	/// </summary>
	internal sealed class TypedStage : ChainStage<CursorRequest>
	{
		protected internal TypedStage(CursorRequest srcTask) : base(srcTask)
		{
		}
		protected internal override ProtocolPhase<CursorRequest> CreateHandler(ProtocolPhase<CursorRequest> stt)
		{
			ProtocolPhase<CursorRequest> result = (stt == null) ? new CloseStatementCommand() : null;
			return result;
		}
	}
}
namespace PostgresDriver
{
	/// <summary>
	/// Runs a QueryCommand and, only when the request is a MetaMessage, one CloseStatementCommand
	/// after it.
	/// </summary>
	internal sealed class ClrStage : ChainStage<CursorRequest>
	{
		private bool closeAfter;
		protected internal ClrStage(CursorRequest srcTask) : base(srcTask)
		{
			this.closeAfter = (srcTask is MetaMessage);
		}
		protected internal override ProtocolPhase<CursorRequest> CreateHandler(ProtocolPhase<CursorRequest> stt)
		{
			ProtocolPhase<CursorRequest> result;
			if (stt == null)
			{
				result = new QueryCommand<CursorRequest>();
			}
			else
			{
				// closeAfter is cleared before the close phase is returned, so the close is added
				// once even if CreateHandler is called again.
				bool flag = this.closeAfter;
				if (flag)
				{
					this.closeAfter = false;
					result = new CloseStatementCommand();
				}
				else
				{
					result = null;
				}
			}
			return result;
		}
	}
}
namespace PostgresDriver
{
	/// <summary>
	/// Builds its ExtendedQueryCommand through CreateState on the first call and returns that same
	/// command again while it reports IsSuspended, so Run keeps driving one command object until it
	/// finishes.
	/// </summary>
	internal abstract class TrackedStage : ChainStage<QueryRequest>
	{
		private ExtendedQueryCommand command;
		protected internal abstract ExtendedQueryCommand CreateState();
		protected internal TrackedStage(QueryRequest srcTask) : base(srcTask)
		{
		}
		protected internal override ProtocolPhase<QueryRequest> CreateHandler(ProtocolPhase<QueryRequest> stt)
		{
			ProtocolPhase<QueryRequest> result;
			if (stt == null)
			{
				this.command = this.CreateState();
				result = this.command;
			}
			else
			{
				// Only the command this stage created is continued; any other previous phase ends
				// the chain.
				bool flag = stt == this.command && this.command.IsSuspended();
				if (flag)
				{
					result = this.command;
				}
				else
				{
					result = null;
				}
			}
			return result;
		}
	}
}
namespace PostgresDriver
{
	/// <summary>
	/// Uses a plain ExtendedQueryCommand as the tracked command.
	/// </summary>
	internal sealed class MarkedStage : TrackedStage
	{
		protected internal MarkedStage(QueryRequest srcTask) : base(srcTask)
		{
		}
		protected internal override ExtendedQueryCommand CreateState()
		{
			return new ExtendedQueryCommand();
		}
	}
}
namespace PostgresDriver
{
	/// <summary>
	/// Single-phase chain that sends a PrepareQueryCommand.
	/// </summary>
	internal sealed class LinkStage : ChainStage<QueryRequest>
	{
		protected internal LinkStage(QueryRequest srcTask) : base(srcTask)
		{
		}
		protected internal override ProtocolPhase<QueryRequest> CreateHandler(ProtocolPhase<QueryRequest> stt)
		{
			ProtocolPhase<QueryRequest> result;
			if (stt == null)
			{
				result = new PrepareQueryCommand();
			}
			else
			{
				result = null;
			}
			return result;
		}
	}
}
namespace PostgresDriver
{
	/// <summary>
	/// Uses a BindAndExecCommand as the tracked command.
	/// </summary>
	internal sealed class AltMarkedStage : TrackedStage
	{
		protected internal AltMarkedStage(QueryRequest srcTask) : base(srcTask)
		{
		}
		protected internal override ExtendedQueryCommand CreateState()
		{
			return new BindAndExecCommand();
		}
	}
}
namespace PostgresDriver
{
	/// <summary>
	/// Single-phase chain that sends a CopyFromCommand.
	/// </summary>
	internal sealed class BulkFlowStage : ChainStage<CopyFromMessage>
	{
		public BulkFlowStage(CopyFromMessage t) : base(t)
		{
		}
		protected internal override ProtocolPhase<CopyFromMessage> CreateHandler(ProtocolPhase<CopyFromMessage> stt)
		{
			ProtocolPhase<CopyFromMessage> result;
			if (stt == null)
			{
				result = new CopyFromCommand();
			}
			else
			{
				result = null;
			}
			return result;
		}
		public override string ToString()
		{
			string result = "Bulk flow";
			return result;
		}
	}
}
namespace PostgresDriver
{
	/// <summary>
	/// Per-request state shared with the stages: the connection, the parent result set, the run
	/// state and the errors. Stages read the errors to stop their chains. RunState has only Idle
	/// and Completed, so being busy means having passed TryBegin without a later ResetState.
	/// </summary>
	internal abstract class ExecutionBase : WorkItem
	{
		private static int counter;
		private StatementKind kind;
		private ResultSetBase scope;
		private PostgresConnection connection;
		private bool asap;
		/// <summary>
		/// Stays null until the first AddError, so null means "no errors" to NextPhase and to Run.
		/// </summary>
		private ItemList<string> errors;
		private Encoding encoding;
		private bool deferred;
		private ExecutionBase.RunState state = ExecutionBase.RunState.Idle;
		/// <summary>
		/// Each instance takes the next value of the static counter, giving names "wi0", "wi1" and
		/// so on; GetScopeName falls back to this name.
		/// </summary>
		private string name = "wi" + ExecutionBase.counter++;
		protected internal ExecutionBase(StatementKind type, bool asap, bool wr, PostgresConnection conn, ResultSetBase wp)
		{
			this.kind = type;
			this.asap = asap;
			this.scope = wp;
			this.connection = conn;
			this.deferred = wr;
		}
		public StatementKind GetMode()
		{
			StatementKind result = this.kind;
			return result;
		}
		public PostgresConnection GetConnection()
		{
			PostgresConnection result = this.connection;
			return result;
		}
		public ResultSetBase GetParentScope()
		{
			ResultSetBase result = this.scope;
			return result;
		}
		/// <summary>
		/// Uses the parent result set's SQL text when there is one, otherwise the generated name.
		/// </summary>
		public string GetScopeName()
		{
			string result = (this.scope == null) ? this.name : this.scope.GetSqlText();
			return result;
		}
		public bool IsExplicit()
		{
			bool result = this.asap;
			return result;
		}
		public bool IsDeferred()
		{
			bool result = this.deferred;
			return result;
		}
		public string GetEncodingName()
		{
			string result = this.connection.GetEncoding();
			return result;
		}
		/// <summary>
		/// Looks up the connection's encoding name on the first call and caches the Encoding, so
		/// later changes to the connection are not picked up.
		/// </summary>
		public Encoding GetEncoding()
		{
			bool flag = this.encoding == null;
			if (flag)
			{
				this.encoding = Encoding.GetEncoding(this.connection.GetEncoding());
			}
			Encoding result = this.encoding;
			return result;
		}
		public void AddError(string message)
		{
			bool flag = this.errors == null;
			if (flag)
			{
				this.errors = new ItemList<string>();
			}
			this.errors.Add(message);
		}
		public ItemList<string> GetErrors()
		{
			ItemList<string> result = this.errors;
			return result;
		}
		public virtual int GetFetchSize()
		{
			int result = 0;
			return result;
		}
		public virtual WorkItem GetParentCommand()
		{
			WorkItem result = null;
			return result;
		}
		public bool IsBusy()
		{
			bool result = this.state != ExecutionBase.RunState.Idle;
			return result;
		}
		public bool IsCompleted()
		{
			bool result = this.state == ExecutionBase.RunState.Completed;
			return result;
		}
		public void ResetState()
		{
			this.state = ExecutionBase.RunState.Idle;
		}
		/// <summary>
		/// Moves an Idle task to Completed and clears asap; a busy task is left as it is and gives
		/// false. The rethrowErrors argument is not read.
		/// </summary>
		public bool TryBegin(bool rethrowErrors)
		{
			bool result;
			bool flag = this.IsBusy();
			if (flag)
			{
				result = false;
			}
			else
			{
				this.state = ExecutionBase.RunState.Completed;
				this.asap = false;
				result = true;
			}
			return result;
		}
		internal enum RunState
		{
			Idle = 0,
			Completed = 2
		}
	}
}
namespace PostgresDriver
{
	/// <summary>
	/// Startup request that carries authentication state. SCRAM-SHA-256 runs through
	/// BeginAuthentication, ProcessChallenge and ApplyServerData in that order on one mechanism
	/// object. GSS tokens go through a lazily created authenticator.
	/// </summary>
	internal class SaslExchange : ExecutionBase
	{
		private bool secure;
		private int stepNumber;
		private int lengthLimit;
		private ScramMechanism mechanism;
		private GssAuthenticator authenticator;
		/// <summary>
		/// Starts empty; this class only hands it out through GetMessageHistory.
		/// </summary>
		private ItemList<string[]> history = new ItemList<string[]>();
		public SaslExchange(PostgresConnection conn, bool isIDP) : base(StatementKind.Startup, false, true, conn, null)
		{
			this.secure = isIDP;
		}
		public bool IsSecure()
		{
			return this.secure;
		}
		public ItemList<string[]> GetMessageHistory()
		{
			ItemList<string[]> result = this.history;
			return result;
		}
		public void SetStepNumber(int processId)
		{
			this.stepNumber = processId;
		}
		public void SetLengthLimit(int secKey)
		{
			this.lengthLimit = secKey;
		}
		public int GetStepNumber()
		{
			int result = this.stepNumber;
			return result;
		}
		public int GetLengthLimit()
		{
			int result = this.lengthLimit;
			return result;
		}
		/// <summary>
		/// Requires "SCRAM-SHA-256" among the mechanisms the server offers and throws otherwise; it
		/// creates the mechanism that the later SASL calls depend on.
		/// </summary>
		public byte[] BeginAuthentication(HashSet<string> hset)
		{
			bool flag = !hset.Contains("SCRAM-SHA-256");
			if (flag)
			{
				throw new Exception("Not supported authentication mechanisms");
			}
			this.mechanism = ScramMechanism.Create("SCRAM-SHA-256", this.GetConnection().GetEncoding());
			byte[] result = this.mechanism.BuildClientFirst(this.GetConnection().GetUser());
			return result;
		}
		/// <summary>
		/// Any failure while building the final client message is replaced by a generic exception,
		/// so the original message is not passed on.
		/// </summary>
		public byte[] ProcessChallenge(byte[] serverMessage)
		{
			byte[] result;
			try
			{
				result = this.mechanism.BuildClientFinal(serverMessage, this.GetConnection().GetPassword());
			}
			catch (Exception)
			{
				throw new Exception("Broken SASL messaging");
			}
			return result;
		}
		public void ApplyServerData(byte[] serverFinal)
		{
			this.mechanism.VerifyServerFinal(serverFinal);
		}
		public string GetServerMessage()
		{
			string result = this.mechanism.MechanismName();
			return result;
		}
		/// <summary>
		/// The authenticator is created for "kerberos5" and bound to a copy helper from the
		/// connection on the first token; later tokens reuse it.
		/// </summary>
		public byte[] NextGssToken(byte[] data)
		{
			bool flag = this.authenticator == null;
			if (flag)
			{
				this.authenticator = GssAuthenticator.Create("kerberos5");
				CopyHelper helper = this.GetConnection().CreateCopyHelper();
				this.authenticator.SetSession(helper);
			}
			byte[] result = this.authenticator.ProcessToken(data);
			return result;
		}
	}
}
namespace PostgresDriver
{
	/// <summary>
	/// Work item of kind Terminate with no parent result set, used by BulkStage.
	/// </summary>
	internal sealed class SimpleExecution : ExecutionBase
	{
		public SimpleExecution(PostgresConnection conn) : base(StatementKind.Terminate, false, true, conn, null)
		{
		}
	}
}
namespace PostgresDriver
{
	/// <summary>
	/// Passes escapeStrings to the base as its secure flag and stores the pid and key given at
	/// construction.
	/// </summary>
	internal sealed class PagedSaslExchange : SaslExchange
	{
		private int processId;
		private int secretKey;
		public PagedSaslExchange(PostgresConnection conn, int pid, int key, bool escapeStrings) : base(conn, escapeStrings)
		{
			this.processId = pid;
			this.secretKey = key;
		}
		/// <summary>
		/// Returns the stored processId. This method hides the inherited bool IsBusy, so callers
		/// that hold an ExecutionBase still get the base run-state check.
		/// </summary>
		public int IsBusy()
		{
			int result = this.processId;
			return result;
		}
		public int GetPageIndex()
		{
			int result = this.secretKey;
			return result;
		}
	}
}
namespace PostgresDriver
{
	/// <summary>
	/// Holds the SQL, cursor name, statement name and fetch settings for a cursor request.
	/// </summary>
	internal abstract class CursorRequestBase : ExecutionBase
	{
		private string sql;
		private int draMode;
		private string cursorName;
		private string prepStmtName;
		private int getRowsStrategy;
		public CursorRequestBase(StatementKind type, bool wid, bool wr, string sql, PostgresConnection engine, ResultSetBase cwi, int draMode, string cursorName, string prepStmtName, int getRowsStrategy) : base(type, wid, wr, engine, cwi)
		{
			this.sql = sql;
			// Null names are stored as empty strings, so the getters never return null.
			this.cursorName = ((cursorName == null) ? "" : cursorName);
			this.prepStmtName = ((prepStmtName == null) ? "" : prepStmtName);
			this.draMode = draMode;
			this.getRowsStrategy = getRowsStrategy;
		}
		public string GetRowsetName()
		{
			string result = this.prepStmtName;
			return result;
		}
		public string GetCursorName()
		{
			string result = this.cursorName;
			return result;
		}
		/// <summary>
		/// Returns the stored SQL text; this method hides the inherited bool IsCompleted for
		/// callers typed as this class.
		/// </summary>
		public string IsCompleted()
		{
			string result = this.sql;
			return result;
		}
		public bool IsSingleRowZero()
		{
			bool result = FetchOptions.IsSingleRowZero(this.draMode);
			return result;
		}
		public bool IsSingleRowOne()
		{
			bool result = FetchOptions.IsSingleRowOne(this.draMode);
			return result;
		}
		/// <summary>
		/// Gives 1 when draMode selects either single-row mode, otherwise the getRowsStrategy given
		/// at construction.
		/// </summary>
		public override int GetFetchSize()
		{
			int result = (this.IsSingleRowZero() || this.IsSingleRowOne()) ? 1 : this.getRowsStrategy;
			return result;
		}
	}
}
namespace PostgresDriver
{
	/// <summary>
	/// Passes 0 for draMode and getRowsStrategy and null for the statement name, which the base
	/// stores as "".
	/// </summary>
	internal class CursorRequest : CursorRequestBase
	{
		public CursorRequest(StatementKind type, bool wid, bool wr, string sql, PostgresConnection engine, ResultSetBase cwi, string cursorName) : base(type, wid, wr, sql, engine, cwi, 0, cursorName, null, 0)
		{
		}
	}
}
