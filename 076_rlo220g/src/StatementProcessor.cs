/*
 * Turns a parsed SQL statement into pushed-down criteria and a request string, leaving most steps
 * as virtual hooks for subclasses. Once the statement, its type and the column metadata are set, F
 * runs the branch for that type. SELECT, UPDATE and DELETE walk the WHERE tree with j; INSERT and
 * UPDATE also collect assigned values with I; SELECT also passes columns, limit, offset and
 * order-by specs to hooks. Every branch ends by storing Vc's result in cuw. Conditions that can be
 * pushed down land in L, and the rest are kept in cuz for the caller.
 */
using EvdeFen.Sql;

using System;
using System.Data;

namespace rlo220g
{
	/// <summary>
	/// Determines the sql statement type and processes the query by per method call, so the same object instance can be reused
	/// </summary>
	internal class StatementProcessor
	{
		/// <summary>
		/// Column metadata used to resolve the names of assigned columns (C.d) and passed to
		/// StatementHelper when criteria are resolved; it is set through ut.
		/// </summary>
		protected internal StatementColumns C;

		protected internal EvdeFen.Sql.SqlStatement u;
		protected internal EvdeFen.Sql.StatementType b; //statement type
		protected internal EvdeFen.Sql.TableInfo y;

		protected internal string k;
		protected internal string cuw;
		protected internal string i;
		protected internal int cuy;

		/// <summary>
		/// Criteria pushed into the request, keyed by lowercased column name: WHERE conditions
		/// accepted by Oz and, for INSERT and UPDATE, the assigned values from Y. SheetRequestBase
		/// reads this map through g().
		/// </summary>
		protected internal PZl<string, ColumnCriterion> L = new PZl<string, ColumnCriterion>();

		protected internal bool cuv = false;
		private bool _hasSheetIdConditionExactMatch = false;

		/// <summary>
		/// Conditions that were not turned into entries of L, each stored with rank Where and
		/// exposed through W().
		/// </summary>
		protected internal PIQ<RowCondition> cuz = new PIQ<RowCondition>();

		/// <summary>
		/// Constructor
		/// </summary>
		public StatementProcessor()
		{
		}

		/// <summary>
		/// u, b and C must be set first through uJ, ui and ut, as SheetRequestBase does before
		/// calling this. Any other statement type leaves all state unchanged.
		/// </summary>
		public virtual void F()
		{

			// the SELECT, DELETE, INSERT, UPDATE statements are all similar, just not handle columns the same

			if (b == EvdeFen.Sql.StatementType.SELECT){ g(u);}
			else if (b == EvdeFen.Sql.StatementType.INSERT){ j();}
			else if (b == EvdeFen.Sql.StatementType.UPDATE){ o();}
			else if (b == EvdeFen.Sql.StatementType.DELETE){ v();}
		}

		public virtual void v()
		{
			if ((u).GetCriteria() != null)
			{
				PIQ<ColumnCriterion> IDs = new PIQ<ColumnCriterion>();

				// DELETE FROM table WHERE 
				j((EvdeFen.Sql.SqlExpression) (u).GetCriteria(), IDs, false);
			}

			// The base Vc throws Tn, so a subclass must override it before any branch can finish.
			cuw = Vc();

		}

		public virtual void o()
		{

			// WHERE is walked before the SET columns, so the filters and the assigned values end
			// up in the same map L.
			if ((u).GetCriteria() != null)
			{
				PIQ<ColumnCriterion> IDs = new PIQ<ColumnCriterion>(); 

				// UPDATE table SET columnname11=[columnname12], columnname21=[columnname22] WHERE columnname = 'value'
				j((EvdeFen.Sql.SqlExpression) (u).GetCriteria(), IDs, false);
			}

			I();

			cuw = Vc();
		}

		public virtual void j()
		{
			I();

			cuw = Vc();
		}

		public virtual void I()
		{
			Y(L);
		}

		/// <summary>
		/// Turns each assigned column into a ColumnCriterion stored in update under its lowercased
		/// name. The key and the metadata come from C.d, so the stored key uses the metadata's
		/// spelling of the name. The value is read by StatementHelper.S and normalized by S before
		/// it is stored.
		/// </summary>
		public virtual void Y(PZl<string, ColumnCriterion> update)
		{
			SqlCollectionEnum<EvdeFen.Sql.SqlColumn> iter= u.GetColumns().GetEnumerator();
			try 
			{
				while(iter.MoveNext())
				{
					SqlColumn pair = iter.Current;
				
					ConditionOperand v3 = new ConditionOperand();

					// Skips a column without a value expression; later columns are still
					// processed.
					if (pair.GetValueExpr() == null) {continue;}

					StatementHelper.S(((SqlValueExpression) pair.GetValueExpr()), v3);
				
					// A column whose value resolves to null is left out, unless
					// _hasSheetIdConditionExactMatch is set.
					if (v3.c != null || _hasSheetIdConditionExactMatch)
					{
						ColumnCriterion a_pair = new ColumnCriterion();
	
						ColumnInfo columnInfo = C.d(pair.GetColumnName());
	
						a_pair.k(columnInfo.GetColumnName());
						a_pair.T(columnInfo);
						a_pair.m(v3.c);
						S(a_pair);
	
						update.j(a_pair.H().ToLower(), a_pair);
					}
				}
			}
			finally 
			{
				// The enumerator is disposed even when resolving a column throws.
				if (iter != null) ((IDisposable) iter).Dispose();
			}
		}
		
		/// <summary>
		/// Rewrites non-null values of data types 5 and 6 into the pattern yyyy-MM-dd'T'HH:mm:ssZ
		/// through DateTimeText; values of other types, and null values, are stored back unchanged.
		/// </summary>
		public virtual void S(ColumnCriterion column)
		{
			string value = column.m();

			int sqlType = column.S().GetDataType();
			//special handling of date/datetime translations for the 'string' type in SQL
			if(!(value == null) && (sqlType == 5 || sqlType == 6))
				// special handling
				value = DateTimeText.A(value,false,true).Os("yyyy-MM-dd'T'HH:mm:ssZ");

			column.m(value);
		}

		/// <summary>
		/// Steps run in this order: the selected columns go through m, WHERE goes through j, then
		/// LIMIT, OFFSET and each ORDER BY spec go to their hooks, and finally Vc runs. The
		/// as-casts yield an object only when the statement is a SqlQueryStatement.
		/// </summary>
		public virtual void g(EvdeFen.Sql.SqlStatement selectStatement)
		{
			A(selectStatement.GetColumns());

			if ((selectStatement).GetCriteria() != null)
			{
				PIQ<ColumnCriterion> IDs = new PIQ<ColumnCriterion>();
				j((EvdeFen.Sql.SqlExpression) (selectStatement).GetCriteria(), IDs, false);
			}

			if((selectStatement as SqlQueryStatement).GetLimitExpr() != null)
			{
				uu((selectStatement as SqlQueryStatement).GetLimitExpr());
			}
			if((selectStatement as SqlQueryStatement).GetOffsetExpr() != null)
			{
				uw((selectStatement as SqlQueryStatement).GetOffsetExpr());
			}

			if((selectStatement as SqlQueryStatement).GetOrderBy() != null)
			{
				SqlCollectionEnum<EvdeFen.Sql.SqlOrderSpec> iter= (selectStatement as SqlQueryStatement).GetOrderBy().GetEnumerator();
				
				try 
				{
					while(iter.MoveNext())
					{
						SqlOrderSpec spec = iter.Current;
						uY(spec);
					}
				}
				finally 
				{
					if (iter != null) ((IDisposable) iter).Dispose();
				}
			}


			// build the request URL
			cuw = Vc();
		}

		public virtual string Vc()
		{
			throw new Tn("Generic Core", "You must override this method.");
		}

		public virtual void A(EvdeFen.Sql.SqlCollection<SqlColumn> columns)
		{
			SqlCollectionEnum<EvdeFen.Sql.SqlColumn> iter= columns.GetEnumerator();
			
			try 
			{
				while(iter.MoveNext())
				{
					EvdeFen.Sql.SqlColumn column = iter.Current;
					m(column);
				}
			}
			finally 
			{
				if (iter != null) ((IDisposable) iter).Dispose();
			}
		}


		public virtual bool m(SqlColumn column)
		{
			return true;
		}
		



		/// <summary>
		/// Walks a WHERE tree and returns true only when every simple condition in it became a
		/// filter in L. An AND evaluates both sides before combining them, so the right side is
		/// still recorded when the left side fails. Example: for a = 1 AND b &gt; 2, where only a
		/// accepts its operator, the left side gives true and the right side gives false with b's
		/// condition put in cuz, so the result is false.
		/// </summary>
		public virtual bool j(EvdeFen.Sql.SqlExpression condition, PIQ<ColumnCriterion> restOfFormula, bool isInNot)
		{


			if ((condition as SqlCondition) != null)
			{
				SqlCondition cond = (SqlCondition) condition;
				SqlLogicalOperator sqlLogicOp =  cond.GetLogicOp();
				PIQ<ColumnCriterion> leftFormula = new PIQ<ColumnCriterion>();
				bool left = false, right = false;

				if (sqlLogicOp == SqlLogicalOperator.And)
				{
					left = j(cond.GetLeft(), leftFormula, isInNot);
					right = j(cond.GetRight(), restOfFormula, isInNot);


				} else /*OR or NULL*/  
				{
					// OR, or a missing operator, is handed to v, which does nothing in this class.
					// The branch then returns false without adding anything to L or cuz.
					v((EvdeFen.Sql.SqlCondition) (condition));
					return false; // not allowed
				}


				return (right && left);
			} 
			else if ((condition as SqlConditionNot) != null)
			{
				// NOT passes isInNot as true to everything beneath it, and the flag reaches m as
				// negate.
				return j(( (EvdeFen.Sql.SqlConditionNot) (condition)).GetCondition(),restOfFormula,true);
			} 
			else // simple criteria found
			{
				// Any expression that is neither a condition nor a NOT is treated as a
				// SqlCriteria.
				SqlCriteria criteria = (SqlCriteria) condition;

				if ((criteria.GetLeft() as SqlFormulaColumn) != null)
				{
					string functionName = ((string) (criteria.GetResolvedLeftName())).ToUpper();
					// CONTAINS(...) goes to E; any other function goes to B, which returns false
					// in this class.
					if (functionName.Equals("CONTAINS"))
					{
						return E(criteria);
					}
					else
					{
						return B(criteria);
					}
				}
				else
				{


					ComparisonType op = criteria.GetOperator();
					
					ConditionOperand  left_resolvedName = new ConditionOperand ();
					ConditionOperand right_value = new ConditionOperand();

					if (op ==  ComparisonType.CUSTOM)
					{
						// Custom operators go to the Y hook, which returns false in this class and
						// records nothing.
						return Y(criteria, left_resolvedName, right_value, C, op, "other:internalname", criteria.GetCustomOp());
					}
					else 
					{
						if(StatementHelper.G(criteria, left_resolvedName, right_value, C, op, "other:internalname"))
						{
							return m(op, left_resolvedName, right_value, isInNot, condition);
						}
						else
						{
							// When StatementHelper.G cannot resolve the two sides, the whole
							// condition is kept in cuz instead.
							cuz.Add(new RowCondition(condition, EvdeFen.Sql.OperationRank.Where));

							return false;
						}

					}

				}  

			}
		}

		public virtual void v(EvdeFen.Sql.SqlCondition condition)
		{
		}

		public virtual bool Y(EvdeFen.Sql.SqlCriteria criteria, ConditionOperand left_resolvedName, ConditionOperand right_value, StatementColumns table, EvdeFen.Sql.ComparisonType op, string infoName, string customOp)
		{
			return false;
		}

		/// <summary>
		/// Builds a query string from criterion keys and values passed through xa.hh. An empty list
		/// gives an empty string; keys a and b give ?a=x&amp;b=y, with &amp; only between pairs.
		/// </summary>
		public virtual string uA(PIQ<ColumnCriterion> outFilters)
		{	
			TextBuilder sb = new TextBuilder();

			int length = outFilters.qK();
			if (length > 0)
			{
				sb.tV("?");
			}
			for(int i = 0; i < length; i++)
			{
				string str = outFilters.nV(i).H() + "=" + xa.hh(outFilters.nV(i).m());
				sb.tV(i == length-1 ? str:str+"&");
			}

			return sb.ToString();
		}

		/// <summary>
		/// Tries Oz first and, when Oz declines, keeps the original condition in cuz so that it is
		/// still evaluated later.
		/// </summary>
		public virtual bool m(EvdeFen.Sql.ComparisonType op, ConditionOperand left_resolvedName, ConditionOperand right_value, bool negate, EvdeFen.Sql.SqlExpression condition)
		{
			bool filterApplied = Oz(op,left_resolvedName,right_value,negate);
			if(!filterApplied)
			{
				cuz.Add(new RowCondition(condition, EvdeFen.Sql.OperationRank.Where));
			}

			return filterApplied;

		}

		public virtual bool Oz(EvdeFen.Sql.ComparisonType op, ConditionOperand left_resolvedName, ConditionOperand right_value, bool negate)
		{
			bool appliedFilter = true;
			// A column is filterable only when its other:filterable extra info is true (a missing
			// value counts as false) and StatementHelper.@do accepts op for its
			// other:supportedoperators.
			bool filterable =  xa.wF(left_resolvedName.q.GetExtraInfo("other:filterable"),false) && StatementHelper.@do(left_resolvedName.q.GetExtraInfo("other:supportedoperators"), op);
			if(!filterable)
			{
				appliedFilter = false;
			}
			else
			{
				// The entry is stored under the lowercased metadata column name, with the left
				// operand's c as the key and the right operand's c as the value.
				L.j(left_resolvedName.q.GetColumnName().ToLower(), new ColumnCriterion(left_resolvedName.c, right_value.c, op, left_resolvedName.q));
			}

			return appliedFilter;
		}

		public virtual bool B(EvdeFen.Sql.SqlCriteria criteria)
		{
			return false;
		}

		/// <summary>
		/// Handles CONTAINS(name, value) = bool. The first argument is resolved through
		/// other:filtername, the second is read as a value, and the right side is parsed as a
		/// boolean that defaults to true. A false right side sets negate; for example,
		/// CONTAINS(col, 'x') = 'false' is passed on with negate true.
		/// </summary>
		public virtual bool E(EvdeFen.Sql.SqlCriteria criteria)
		{
			ConditionOperand filterName = new ConditionOperand();
			ConditionOperand filterValue = new ConditionOperand();
			EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression> left_fulCallArgs =  (criteria.GetLeft() as SqlFormulaColumn).GetParameters();

			StatementHelper.x((SqlGeneralColumn) left_fulCallArgs.Get(0), filterName, C, "other:filtername");
			StatementHelper.S((SqlValueExpression) left_fulCallArgs.Get(1), filterValue);

			// the left is a Function with args [name,value]
			// the right is its value that it evaluates to, which is determined by a column
			bool res = xa.wF((string) ((SqlValueExpression) criteria.GetRight()).GetParameterValue(), true);



			return m(EvdeFen.Sql.ComparisonType.CONTAINS, filterName, filterValue, !res, criteria);
		}



		/// <summary>
		/// In this class the order, limit and offset hooks accept every clause and change nothing.
		/// </summary>
		public virtual bool uY(EvdeFen.Sql.SqlOrderSpec orderby)
		{
			return true;
		}

		public virtual bool uu(EvdeFen.Sql.SqlExpression limitClause)
		{
			return true;
		}

		public virtual bool uw(EvdeFen.Sql.SqlExpression offsetClause)
		{
			return true;
		}

		public void uJ(EvdeFen.Sql.SqlStatement statement)
		{
			u = statement;
		}

		public void ut(StatementColumns metaData)
		{
			C = metaData;
		}

		public virtual void up(EvdeFen.Sql.TableInfo table)
		{
			y = table;
		}

		public void uS(string value)
		{
			k = value;
		}

		public void ui(EvdeFen.Sql.StatementType statementType)
		{
			b = statementType;
		}

		public virtual void uX(string value)
		{
			i = value;
		}

		public virtual void ug(int insertRowCount)
		{
			cuy = insertRowCount;
		}

		/// <summary>
		/// Returns the L map object itself, so callers see the same criteria that later processing
		/// adds.
		/// </summary>
		public PZl<string, ColumnCriterion> g()
		{
			PZl<string, ColumnCriterion> @out = L;
			return @out;
		}

		public PIQ<RowCondition> W()
		{
			return cuz;
		}

	}
}
