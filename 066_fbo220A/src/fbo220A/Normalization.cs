/*
 * Turns a NormalizationOption into a set of rewrite passes and runs each one over a SqlStatement,
 * changing the statement in place. StatementNormalizer.Validate reads the option flags and hands
 * the matching NormalizationOptions values to AddNormalization. AddNormalization builds a
 * StatementNormalization subclass for each value and stores it in a NormalizationSaturation
 * collection, which Normalize then enumerates. Each pass uses the same template: Prenormalize
 * decides whether the statement qualifies, and only then does Normalize0 rewrite it. Most passes
 * do the rewrite through a QueryNormalization chain or a Modify helper over a SqlParser. All
 * passes share the caller's metadata and warning list, so exceptions a pass catches are added to
 * that list and the remaining passes still run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EvdeFen.Sql;
namespace fbo220A
{
	/// <summary>
	/// Drives normalization: it turns the option flags into pass objects and applies them to one
	/// statement.
	/// </summary>
	internal sealed class StatementNormalizer {
		/// <summary>
		/// Only stores the arguments; no passes exist until Normalize calls Validate. The warns
		/// list is the caller's own instance and is handed to every pass, so the caller sees every
		/// warning collected during the run.
		/// </summary>
		public StatementNormalizer(NormalizationOption option, IDataMetadata metadata, IList<Exception> warns) {
			this.Option = option;
			this.Warns = warns;
			this.Metadata = metadata;
		}
		/// <summary>
		/// Builds the passes from Option first, then runs each one against the same statement, so
		/// each pass sees the tree as left by the passes before it.
		/// </summary>
		public void Normalize(SqlStatement statement) {
		    Validate(this.Option);
			// The debug dump prints the statement before any pass and again after each pass,
			// labelled with that pass's NormalizationOptions value, so a bad rewrite can be traced
			// to the pass that made it.
			if(TestParameters.DEBUG) {
			  System.Console.Out.WriteLine("***** Entering normalization *****");
			  System.Console.Out.WriteLine(statement.ToString());
		    }
			// The enumerator is driven by hand so that the finally block disposes it even when a
			// pass throws. Passes that do not catch their own exceptions stop the loop at that
			// point.
			IEnumerator<StatementNormalization> it = this.Normalizations.GetEnumerator();
			try {
				while(it.MoveNext()) {
					StatementNormalization normalization = it.Current;
					// The statement is changed in place; nothing is returned, and later passes
					// work on the result.
					normalization.Normalize(statement);
			      if(TestParameters.DEBUG) {
				    System.Console.Out.WriteLine("*****After <" + normalization.GetOptions() + "> *****");
				    System.Console.Out.WriteLine(statement.ToString());
				  }
				}
			} finally {
			  if(it != null) it.Dispose();
			}
		}
		
		/// <summary>
		/// Maps each enabled flag to one AddNormalization call, in the order the checks appear
		/// here. That sequence is the order in which the passes are handed to the collection.
		/// </summary>
		private void Validate(NormalizationOption options) {
			// The four implicit-join flags form an else-if chain, so at most one explicit-join
			// pass is added, with the first enabled flag winning in the order comma, natural,
			// cross, inner. For example, if both natural and inner are enabled, only
			// ImplicitNaturalJoin is added.
			if(options.NormalizeImplicitCommaJoin()) {
			    AddNormalization(NormalizationOptions.ImplicitCommaJoin);
			} else if(options.NormalizeImplicitNaturalJoin()) {
			    AddNormalization(NormalizationOptions.ImplicitNaturalJoin);
			} else if(options.NormalizeImplicitCrossJoin()) {
			    AddNormalization(NormalizationOptions.ImplicitCrossJoin);
			} else if(options.NormalizeImplicitInnerJoin()) {
			    AddNormalization(NormalizationOptions.ImplicitInnerJoin);
			}
			// Each flag from here on is tested on its own, so any combination of these passes can
			// be enabled together.
			if(options.NormalizeExpandAsterisk()) {
			    AddNormalization(NormalizationOptions.ExpandAsterisk);
			}
			if(options.NormalizeConcatFlatten()) { 
			    AddNormalization(NormalizationOptions.ConcatFlatten);
			}
			if(options.NormalizeOperationExpression()) {
				AddNormalization(NormalizationOptions.OperationExpression);
			}
			if(options.NormalizeAnonymousAlias()) {
			    AddNormalization(NormalizationOptions.AnonymousAlias);
			}
			if(options.NormalizeNestedQueryTableName()) {
				AddNormalization(NormalizationOptions.AppendNestedQueryTableName);
			}
			if(options.NormalizeRightJoin()) {
				AddNormalization(NormalizationOptions.RightJoin);
			}
			if(options.NormalizeNestedJoin()) {
				AddNormalization(NormalizationOptions.NestedJoin);
			}
			if(options.NormalizeEquiInnerJoin()) {
				AddNormalization(NormalizationOptions.EquiInnerJoin);
			}
			if(options.NormalizeRemoveDistinctIfColumnUnique()) {
				AddNormalization(NormalizationOptions.RemoveDistinctIfColumnUnique);
			}
			if(options.NormalizeStrExprOrderBy()) {
				AddNormalization(NormalizationOptions.StrExprOrderBy);
			}
			if(options.NormalizeCriteriaWithSubQuery()) {
				AddNormalization(NormalizationOptions.CriteriaWithSubQuery);
			}
			if(options.NormalizedSemiAntiJoinEXISTS()) {
				AddNormalization(NormalizationOptions.SemiAntiJoinEXISTS);
			}
			if(options.NormalizedSemiAntiJoinIN()) {
				AddNormalization(NormalizationOptions.SemiAntiJoinIN);
			}
			if(options.NormalizeFormulaAlias()) {
				AddNormalization(NormalizationOptions.FormulaAlias);
			}
			if(options.NormalizeTableExprWithQuery()) {
				AddNormalization(NormalizationOptions.TableExprWithQuery);
			}
			if(options.NormalizeRemoveDistinctIfColumnUnique()) {
				AddNormalization(NormalizationOptions.RemoveDistinctIfColumnUnique);
			}
			if(options.NormalizeConstantColumn()) {
				AddNormalization(NormalizationOptions.ConstantColumn);
			}
			if(options.NormalizeDistinct()) {
				AddNormalization(NormalizationOptions.Distinct);
			}
			if(options.NormalizeReplaceAliasInGroupBy()) {
				AddNormalization(NormalizationOptions.ReplaceAliasInGroupBy);
			}
			if(options.NormalizeReplaceAliasInOrderBy()) {
				AddNormalization(NormalizationOptions.ReplaceAliasInOrderBy);
			}
			if(options.NormalizeReplaceByAliasInGroupBy()) {
				AddNormalization(NormalizationOptions.ReplaceByAliasInGroupBy);
			}
			if(options.NormalizeReplaceByAliasInOrderBy()) {
				AddNormalization(NormalizationOptions.ReplaceByAliasInOrderBy);
			}
			if(options.NormalizeCountDistinct()) {
				AddNormalization(NormalizationOptions.Count_Distinct);
			}
			if(options.NormalizeCriteriaInJoin()) {
				AddNormalization(NormalizationOptions.CriteriaInJoin);
			}
			if(options.NormalizePredictTrue()) {
				AddNormalization(NormalizationOptions.PredictTrue);
			}
			if(options.NormalizeCriteriaWithNot()) {
				AddNormalization(NormalizationOptions.CriteriaWithNot);
			}
			if(options.NormalizeCriteria()) {
				AddNormalization(NormalizationOptions.Criteria);
			}
			if(options.NormalizeMinimizeCriteria()) {
				AddNormalization(NormalizationOptions.MinimizeCriteria);
			}
			if(options.NormalizeWrapSubExpr()) {
				AddNormalization(NormalizationOptions.WrapSubExpr);
			}
			if(options.NormalizeFixUniqueAlias()) {
				AddNormalization(NormalizationOptions.FixUniqueAlias);
			}
			if(options.NormalizeUniqueAlias()) {
				AddNormalization(NormalizationOptions.UniqueAlias);
			}
			// Function substitution comes in two flavours; AddNormalization gives both the same
			// pass class but a different function map.
			if(options.NormalizedFunctionSubstitute()) {
				AddNormalization(NormalizationOptions.FunctionSubstitute);
    	    }
			if(options.NormalizedCoreFunctionSubstitute()) {
				AddNormalization(NormalizationOptions.CoreFunctionSubstitute);
    	    }
			if(options.NormalizeResolveTableAlias()) {
				AddNormalization(NormalizationOptions.ResolveTableAlias);
			}
			if(options.NormalizeDummyTable()) {
				AddNormalization(NormalizationOptions.DummyTable);
			}
			if(options.NormalizeResolveObjectNames()) {
				AddNormalization(NormalizationOptions.ResolveObjectNames);
			}
			if(options.NormalizeEmptyGroupBy()) {
				AddNormalization(NormalizationOptions.EmptyGroupBy);
			}
		}
		/// <summary>
		/// Factory from a NormalizationOptions value to its pass object, appended to
		/// Normalizations. A value with no matching case adds nothing.
		/// </summary>
		private void AddNormalization(NormalizationOptions option) {
		  switch(option) {
		    case NormalizationOptions.ImplicitCommaJoin: 
		    case NormalizationOptions.ImplicitNaturalJoin: 
		    case NormalizationOptions.ImplicitCrossJoin: 
		    case NormalizationOptions.ImplicitInnerJoin:   
		      // The four implicit-join values share one class, which receives the option itself
		      // and picks the join type from it in Normalize0.
		      this.Normalizations.Add(new ToExplicitJoin(option, this.Metadata, this.Warns));     break;
		    case NormalizationOptions.TableExprWithQuery:  
		      this.Normalizations.Add(new ToQueryTable(this.Metadata, this.Warns));               break;
		    case NormalizationOptions.CriteriaWithSubQuery:
		      this.Normalizations.Add(new ToAsteriskExists(this.Metadata, this.Warns));           break;
		    case NormalizationOptions.CriteriaWithNot:    
		      this.Normalizations.Add(new ToNonNegative(this.Metadata, this.Warns));              break;
		    case NormalizationOptions.Criteria:           
		      this.Normalizations.Add(new ToCriteria(this.Metadata, this.Warns));                 break;
		    case NormalizationOptions.ResolveTableAlias:
		      this.Normalizations.Add(new TableAliasInColumnResolver(this.Metadata, this.Warns)); break;
		    case NormalizationOptions.FixUniqueAlias:     
		      this.Normalizations.Add(new ToFixAlias(this.Metadata, this.Warns));                 break;  
		    case NormalizationOptions.UniqueAlias:        
		      this.Normalizations.Add(new ToUniqueNamedColumn(this.Metadata, this.Warns));        break;
			case NormalizationOptions.CriteriaInJoin:
				this.Normalizations.Add(new ToJoinCriteria(this.Metadata, this.Warns));     break;
			case NormalizationOptions.OperationExpression:
				this.Normalizations.Add(new ToOperationExpression(this.Metadata, this.Warns));     break;
		    case NormalizationOptions.AppendNestedQueryTableName:
				this.Normalizations.Add(new ToNestedTableName(this.Metadata, this.Warns));          break;
		    case NormalizationOptions.RightJoin:
				this.Normalizations.Add(new ToLeftJoin(this.Metadata, this.Warns));                   break;
		    case NormalizationOptions.MinimizeCriteria:
				this.Normalizations.Add(new ToMinimumCriteria(this.Metadata, this.Warns));          break;
		    case NormalizationOptions.ConstantColumn:
				this.Normalizations.Add(new ToConstantColumn(this.Metadata, this.Warns));           break;
		    case NormalizationOptions.EmptyGroupBy:
				this.Normalizations.Add(new ToEmptyGroupBy(this.Metadata, this.Warns));             break;
		    case NormalizationOptions.FormulaAlias:
				this.Normalizations.Add(new ToFormulaAlias(this.Metadata, this.Warns));             break;
			case NormalizationOptions.NestedJoin:
				this.Normalizations.Add(new ToNestedJoin(this.Metadata, this.Warns));                break;
		    case NormalizationOptions.Distinct:
				this.Normalizations.Add(new ToDistinct(this.Metadata, this.Warns));                 break;
		    case NormalizationOptions.Count_Distinct:
				this.Normalizations.Add(new ToCountDistinct(this.Metadata, this.Warns));            break;
		    case NormalizationOptions.PredictTrue:
				this.Normalizations.Add(new ToPredictTrue(this.Metadata, this.Warns));              break;
		    case NormalizationOptions.EquiInnerJoin:
				this.Normalizations.Add(new ToEquiInnerJoin(this.Metadata, this.Warns));            break;
		    case NormalizationOptions.SemiAntiJoinIN:
				this.Normalizations.Add(new ToSemiAntiJoinIn(this.Metadata, this.Warns));           break;
		    case NormalizationOptions.SemiAntiJoinEXISTS:
				this.Normalizations.Add(new ToSemiAntiJoinExists(this.Metadata, this.Warns));       break;
		    case NormalizationOptions.FunctionSubstitute:
				// Both substitution values build ToFunctionSubstitution; only the option label and
				// the map differ, FUNCTION_MAP here and CORE_FUNCTION_MAP for the core variant.
				this.Normalizations.Add(new ToFunctionSubstitution(NormalizationOptions.FunctionSubstitute, this.Metadata, this.Warns, FunctionInfoMap.FUNCTION_MAP)); 
				break;
		    case NormalizationOptions.CoreFunctionSubstitute:
				this.Normalizations.Add(new ToFunctionSubstitution(NormalizationOptions.CoreFunctionSubstitute, this.Metadata, this.Warns, FunctionInfoMap.CORE_FUNCTION_MAP)); 
				break;
		    case NormalizationOptions.RemoveDistinctIfColumnUnique:
				this.Normalizations.Add(new ToRemoveDistinctIfColumnUnique(this.Metadata, this.Warns));    break;
		    case NormalizationOptions.StrExprOrderBy:
				this.Normalizations.Add(new ToStrExprOrderBy(this.Metadata, this.Warns));                    break;
		    case NormalizationOptions.WrapSubExpr:
				this.Normalizations.Add(new ToWrapSubExpr(this.Metadata, this.Warns));                       break;
		    case NormalizationOptions.ConcatFlatten:
				this.Normalizations.Add(new ToFlatConcat(this.Metadata, this.Warns));                        break;
		    case NormalizationOptions.ExpandAsterisk:
				this.Normalizations.Add(new ToExplicitColumn(this.Metadata, this.Warns));                    break;
		    case NormalizationOptions.AnonymousAlias:
				this.Normalizations.Add(new ToAnonymousAlias(this.Metadata, this.Warns));                    break;
		    case NormalizationOptions.ReplaceAliasInGroupBy:
		    case NormalizationOptions.ReplaceAliasInOrderBy:
				// The group-by and order-by variants share one class, and the option tells it
				// which clause to work on. The same holds for the ReplaceBy pair below.
				this.Normalizations.Add(new ToThisColumnAlias(this.Metadata, this.Warns, option));           break;
		    case NormalizationOptions.ReplaceByAliasInGroupBy:
		    case NormalizationOptions.ReplaceByAliasInOrderBy:
				this.Normalizations.Add(new ToAliasedThisColumn(this.Metadata, this.Warns, option));        break;
		    case NormalizationOptions.DummyTable:
				// This pass receives only the warning list, not the metadata.
				this.Normalizations.Add(new ToDummyTable(this.Warns));                               break;
		    case NormalizationOptions.ResolveObjectNames:
				this.Normalizations.Add(new ResolveSchemaCatalogNames(this.Metadata, this.Warns));  break;
			}
		}
		/// <summary>
		/// Flags read by Validate at the start of each Normalize call.
		/// </summary>
		private readonly NormalizationOption Option;
		/// <summary>
		/// Caller-owned list shared by every pass for collecting exceptions.
		/// </summary>
		private readonly IList<Exception> Warns;
		private readonly IDataMetadata Metadata;
		/// <summary>
		/// Holds the pass objects in the order AddNormalization appends them. Normalize enumerates
		/// it after Validate has filled it.
		/// </summary>
		private NormalizationSaturation<StatementNormalization> Normalizations = new NormalizationSaturation<StatementNormalization>();
	}
	/// <summary>
	/// Base of every pass. Subclasses supply the qualifying test and the rewrite, and the public
	/// Normalize ties the two together.
	/// </summary>
	internal abstract class StatementNormalization {
	    /// <summary>
	    /// Template method: Normalize0 runs only when Prenormalize returns true. A false result
	    /// leaves the statement untouched without a warning.
	    /// </summary>
	    public void Normalize(SqlStatement statement) {
	    	bool canNormalize = Prenormalize(statement);
			if(!canNormalize) {
				return;
			}
			Normalize0(statement);
		}
		/// <summary>
		/// Rewrites the statement in place. It is called only after Prenormalize has returned true
		/// for the same statement.
		/// </summary>
		protected internal abstract void Normalize0(SqlStatement statement);
		/// <summary>
		/// Returns whether this pass applies to the statement. Several subclasses rely on it to
		/// make their later casts to SqlQueryStatement valid.
		/// </summary>
		protected internal abstract bool Prenormalize(SqlStatement statement);
		/// <summary>
		/// The option is kept so that GetOptions can label the pass in debug output, and so that
		/// ToExplicitJoin can choose its join type from it.
		/// </summary>
		protected internal StatementNormalization(NormalizationOptions option, IDataMetadata metadata) {
			this.Option = option;
			this.Metadata = metadata;
		}
		/// <summary>
		/// True only for a SqlQueryStatement that has at least one column and a non-null table. For
		/// example, a query whose GetTable() is null, or one with zero columns, returns false, and
		/// passes using this test skip it.
		/// </summary>
		protected internal static bool IsStandardQueryStatement(SqlStatement statement) {
			return statement is SqlQueryStatement queryStatement 
			       && !queryStatement.GetColumns().Size().Equals(0)
			       && queryStatement.GetTable() != (null);
		}
		public NormalizationOptions GetOptions() {
			return this.Option;
		}
	    protected internal readonly NormalizationOptions Option;
		protected internal readonly IDataMetadata Metadata;
    }
		
	/// <summary>
	/// Rewrites implicit joins as explicit ones. One class serves all four implicit-join options,
	/// and the option passed to the constructor decides which rewrite it performs.
	/// </summary>
	internal sealed class ToExplicitJoin: StatementNormalization {
		public ToExplicitJoin(NormalizationOptions option, IDataMetadata metadata, IList<Exception> warns):
		  base(option, metadata) {
			this.Warns = warns;
		}
		protected internal override void Normalize0(SqlStatement statement) {
			QueryNormalization normalization = null;
			// The cross variant builds ToExplicitCrossJoin with no inner step. The natural, comma
			// and inner variants give it a ToJoinCondition as its inner step, together with the
			// matching JoinType.
			if(NormalizationOptions.ImplicitCrossJoin == this.Option) {
				normalization = new ToExplicitCrossJoin(null, this.Warns, JoinType.CROSS);
			} else if(NormalizationOptions.ImplicitNaturalJoin == Option) {
				normalization = new ToExplicitCrossJoin(new ToJoinCondition(null, this.Warns), this.Warns, JoinType.NATURAL);
			} else if(NormalizationOptions.ImplicitCommaJoin == Option) {
				normalization = new ToExplicitCrossJoin(new ToJoinCondition(null, this.Warns), this.Warns, JoinType.COMMA);
			} else if(NormalizationOptions.ImplicitInnerJoin == Option) {
				normalization = new ToExplicitCrossJoin(new ToJoinCondition(null, this.Warns), this.Warns, JoinType.INNER);
			}
			// Any option other than the four join values leaves normalization null, and the pass
			// does nothing.
			if(normalization == null)  {
				return;
			}
			// The cast relies on Prenormalize, which has already checked that this is a
			// SqlQueryStatement.
			normalization.Normalize((SqlQueryStatement)statement, this.Metadata);
			
		}
		protected internal override bool Prenormalize(SqlStatement statement) {
			return StatementNormalization.IsStandardQueryStatement(statement);
		}
		private IList<Exception> Warns;
	}
	/// <summary>
	/// Builds a three-step QueryNormalization chain for the TableExprWithQuery option.
	/// </summary>
	internal sealed class ToQueryTable: StatementNormalization {
		public ToQueryTable(IDataMetadata metadata, IList<Exception> warns):
		  base(NormalizationOptions.TableExprWithQuery, metadata) {
			this.Warns = warns;
		}
		protected internal override void Normalize0(SqlStatement statement) {
		    // Each constructor takes the previously built normalization as its first argument.
		    // This nests ToCteSelf inside ToSortedCte inside ToAllExprAlias, and the call goes to
		    // the outermost one.
		    QueryNormalization normalization = new ToCteSelf(null, this.Warns);
			normalization = new ToSortedCte(normalization, this.Warns);
			normalization = new ToAllExprAlias(normalization, this.Warns);
			normalization.Normalize((SqlQueryStatement)statement, this.Metadata);
			
		}
		protected internal override bool Prenormalize(SqlStatement statement) {
			return StatementNormalization.IsStandardQueryStatement(statement);
		}
		private IList<Exception> Warns;
	}
	/// <summary>
	/// Hands subquery criteria to ToAsteriskSubquery, labelled with the CriteriaWithSubQuery
	/// option.
	/// </summary>
	internal sealed class ToAsteriskExists: StatementNormalization {
		public ToAsteriskExists(IDataMetadata metadata, IList<Exception> warns):
		  base(NormalizationOptions.CriteriaWithSubQuery, metadata) {
			this.Warns = warns;
		}
		protected internal override void Normalize0(SqlStatement statement) {
			ToAsteriskSubquery normalization = new ToAsteriskSubquery(NormalizationOptions.CriteriaWithSubQuery, null, this.Warns);
			normalization.Normalize((SqlQueryStatement)statement, this.Metadata);
			
		}
		protected internal override bool Prenormalize(SqlStatement statement) {
			return StatementNormalization.IsStandardQueryStatement(statement);
		}
		private IList<Exception> Warns;
	}	
	
	/// <summary>
	/// Runs ToNonNegativeCriteria through a SqlParser built over the statement.
	/// </summary>
	internal sealed class ToNonNegative: StatementNormalization {
		public ToNonNegative(IDataMetadata metadata, IList<Exception> warns):
		  base(NormalizationOptions.CriteriaWithNot, metadata) {
			this.Warns = warns;
		}
		protected internal override void Normalize0(SqlStatement statement) {
		  SqlParser parser = new SqlParser(statement);
			// Any exception from the helper is recorded in Warns instead of thrown, so the
			// remaining passes in StatementNormalizer.Normalize still run.
			try {
				new ToNonNegativeCriteria().Modify(parser);
			} catch(Exception e) {
			  Warns.Add(e);
			}
		}
		protected internal override bool Prenormalize(SqlStatement statement) {
			return StatementNormalization.IsStandardQueryStatement(statement);
		}
		private IList<Exception> Warns;
	}
	/// <summary>
	/// Same pattern as ToNonNegative, but it runs ToCriteriaHelper. Failures become warnings.
	/// </summary>
	internal sealed class ToCriteria: StatementNormalization {
		public ToCriteria(IDataMetadata metadata, IList<Exception> warns):
		  base(NormalizationOptions.Criteria, metadata) {
			this.Warns = warns;
		}
		protected internal override void Normalize0(SqlStatement statement) {
		    SqlParser parser = new SqlParser(statement);
			try {
				new ToCriteriaHelper().Modify(parser);
			} catch(Exception e) {
			  Warns.Add(e);
			}
		}

		protected internal override bool Prenormalize(SqlStatement statement) {
			return StatementNormalization.IsStandardQueryStatement(statement);
		}
		private IList<Exception> Warns;
	}
		
	/// <summary>
	/// Applies a single ToAllExprAlias step, with no inner chain, to a standard query.
	/// </summary>
	internal sealed class TableAliasInColumnResolver: StatementNormalization {
		public TableAliasInColumnResolver(IDataMetadata metadata, IList<Exception> warns):
		  base(NormalizationOptions.ResolveTableAlias, metadata) {
			this.Warns = warns;
		}
		protected internal override void Normalize0(SqlStatement statement) {
			new ToAllExprAlias(null, this.Warns).Normalize((SqlQueryStatement)statement, this.Metadata);
			
		}
		protected internal override bool Prenormalize(SqlStatement statement) {
			return StatementNormalization.IsStandardQueryStatement(statement);
		}
		private IList<Exception> Warns;
	}
		
	/// <summary>
	/// Makes duplicate column aliases in a select list distinct by adding a numeric suffix.
	/// Failures are recorded as warnings.
	/// </summary>
	internal sealed class ToFixAlias: StatementNormalization {
		public ToFixAlias(IDataMetadata metadata, IList<Exception> warns):
		  base(NormalizationOptions.FixUniqueAlias, metadata) {
			this.Warns = warns;
		}
		protected internal override void Normalize0(SqlStatement statement) {
			try {
			    FixColumnAlias((SqlQueryStatement)statement);
			} catch(Exception e) {
				Warns.Add(e);
			}
		}
		protected internal override bool Prenormalize(SqlStatement statement) {
			return StatementNormalization.IsStandardQueryStatement(statement);
		}
	    /// <summary>
	    /// Only SqlSelectStatement is processed; any other query statement is returned unchanged.
	    /// The columns are changed in place through Set and then assigned back with SetColumns.
	    /// </summary>
	    private static SqlQueryStatement FixColumnAlias(SqlQueryStatement statement) {
	    	if(statement is SqlSelectStatement) {
				SqlSelectStatement st = (SqlSelectStatement)statement;
				SqlCollection<SqlColumn> columns = st.GetColumns();
				FixColumnAlias(columns, st.GetTable());
				st.SetColumns(columns);
				return st;
			} else {
				return statement;
			}
		}
	    /// <summary>
	    /// The table argument is the statement's main table. It is used when only one of the two
	    /// compared columns names its own table. IsStandardQueryStatement in Prenormalize has
	    /// already made sure it is not null.
	    /// </summary>
	    private static void FixColumnAlias(SqlCollection<SqlColumn> columns, SqlTable table) {
	    	if(columns == null) {
	    		return;
	    	}
	    	// Walks from the last column to the first, so later duplicates are renamed before
	    	// earlier ones are checked against them. For example, with x, x, x, index 2 sees two
	    	// matches and becomes x2. Index 1 then sees x and x2, matches only x, and becomes x1.
	    	// Index 0 sees x1 and x2, finds no match, and stays x.
	    	for(int count = columns.Size()-1; count >= 0; count--) {
				SqlColumn column = columns.Get(count);
				// Because && binds tighter than ||, this reads as (a general column that is not a
				// wildcard) or (a formula column). Wildcard columns and any other column kinds
				// keep their alias.
				if(column is SqlGeneralColumn 
				   && !(column is SqlWildcardColumn) 
				   || column is SqlFormulaColumn) {
					  string alias = column.GetAlias();
					  int counter = 0;
					  // Columns without an alias are never renamed; only columns with aliases are
					  // counted against each other.
					  if(alias != (null)) {
						  for(int i = 0; i < columns.Size(); i++) {
						      SqlColumn c = columns.Get(i);
							  if(i == count) {
							  	continue;
							  }
							  if(c.GetAlias() != (null)) {
							    bool isDependent = false;
							    // An equal alias counts only when both columns resolve to the same
							    // table alias. Two null table aliases also count as the same.
							    if(alias.Equals(c.GetAlias())) {
								    if(c.GetTable() != (null) && column.GetTable() != (null)) {
									    String name1 = c.GetTable().GetAlias();
									    String name2 = column.GetTable().GetAlias();
								        if(name1 == (name2) || name1 != null && name1.Equals(name2)) {
								    	    isDependent = true;
									    }
								    } else if(c.GetTable() != (null)) {
									    String name1 = c.GetTable().GetAlias();
									    String name2 = table.GetAlias();
		    						    if(name1 == (name2) || name1 != null && name1.Equals(name2)) {
							    		    isDependent = true;
										}
								    }else if(column.GetTable() != (null)) {
									    String name1 = column.GetTable().GetAlias();
									    String name2 = table.GetAlias();
		    						    if(name1 == (name2) || name1 != null && name1.Equals(name2)) {
							    	        isDependent = true;
										}
								    } else {
									    isDependent = true;
									}
							    }
							    if(isDependent) {
							  	  counter++;
							    }
					  	   }
						}
					    // A counter of zero means no duplicate was found, and the column is left
					    // as it was.
					    if(counter > 0) {
					      // The suffix is the number of matching columns. For example, alias "x"
					      // with two matches becomes "x2".
					      string var = (alias + counter);
					      // Aliases cannot be changed on the existing column, so a new column of
					      // the same kind is built. It keeps the table, name and value expression,
					      // or for a formula column the parameters and OVER clause, and only the
					      // alias changes.
					      if(column is SqlGeneralColumn) {
					      	column = new SqlGeneralColumn(
					  	       column.GetTable(), 
					  	       column.GetColumnName(),
					  	       var,
					  	       column.GetValueExpr());
					      } else if(column is SqlFormulaColumn) {
					      	column = new SqlFormulaColumn(
					  	       column.GetColumnName(),			  	       
					  	       var,
					  	       ((SqlFormulaColumn)column).GetParameters(),
					  	       ((SqlFormulaColumn)column).GetOverClause()
					  	       );
					      }
					  	  // Replacing the entry at the current index means earlier indexes,
					  	  // checked later in the loop, compare against the new alias.
					  	  columns.Set(count, column);
					    }
				     }
				}
	    	}
	    } 
		private IList<Exception> Warns;
	}
	/// <summary>
	/// Delegates alias uniqueness to a single ToUniqueColumnAlias step.
	/// </summary>
	internal sealed class ToUniqueNamedColumn: StatementNormalization {
		public ToUniqueNamedColumn(IDataMetadata metadata, IList<Exception> warns):
		  base(NormalizationOptions.UniqueAlias, metadata) {
			this.Warns = warns;
		}
		protected internal override void Normalize0(SqlStatement statement) {
			QueryNormalization normalization = new ToUniqueColumnAlias(null, this.Warns);
			normalization.Normalize((SqlQueryStatement)statement, this.Metadata);
			
		}
		protected internal override bool Prenormalize(SqlStatement statement) {
			return StatementNormalization.IsStandardQueryStatement(statement);
		}
		private IList<Exception> Warns;
	}    
    /// <summary>
    /// Handles the CriteriaInJoin option through ToDelayedHavingConversion.
    /// </summary>
    internal sealed class ToJoinCriteria: StatementNormalization {
	    public ToJoinCriteria(IDataMetadata metadata, IList<Exception> warns):
		  base(NormalizationOptions.CriteriaInJoin, metadata) {
			this.Warns = warns;
		}
		protected internal override void Normalize0(SqlStatement statement) {
			ToDelayedHavingConversion normalization = new ToDelayedHavingConversion(null, this.Warns);
			normalization.Normalize((SqlQueryStatement)statement, this.Metadata);
			
		}
		protected internal override bool Prenormalize(SqlStatement statement) {
			return StatementNormalization.IsStandardQueryStatement(statement);
		}
		private IList<Exception> Warns;
	}
	/// <summary>
	/// Runs ToSeparatedOperators through a SqlParser and records any failure as a warning.
	/// </summary>
	internal sealed class ToOperationExpression: StatementNormalization {
		public ToOperationExpression(IDataMetadata metadata, IList<Exception> warns):
		  base(NormalizationOptions.OperationExpression, metadata) {
			  this.Warns = warns;
		}
		protected internal override void Normalize0(SqlStatement statement) {
			try {
				new ToSeparatedOperators().Modify(new SqlParser(statement));
			} catch(Exception e) {
				this.Warns.Add(e);
			}
		}
		/// <summary>
		/// Looser test than IsStandardQueryStatement: any query statement qualifies, even one with
		/// no columns or no table, and so does any update statement.
		/// </summary>
		protected internal override bool Prenormalize(SqlStatement statement) {
			return statement is SqlQueryStatement
    		       || statement is SqlUpdateStatement;
		}
		private IList<Exception> Warns;
	}
	/// <summary>
	/// Hands the statement to ToNamelessQueryTable without a cast; the base test in Prenormalize
	/// has already checked that it is a query.
	/// </summary>
	internal sealed class ToNestedTableName: StatementNormalization {
		public ToNestedTableName(IDataMetadata metadata, IList<Exception> warns):
		  base(NormalizationOptions.AppendNestedQueryTableName, metadata) {
			this.Warns = warns;
		}
		protected internal override void Normalize0(SqlStatement statement) {
			QueryNormalization normalization = new ToNamelessQueryTable(null, this.Warns);
			normalization.Normalize(statement, this.Metadata);
		}
		protected internal override bool Prenormalize(SqlStatement statement) {
    		if(!StatementNormalization.IsStandardQueryStatement(statement)) {
    			return false;
    		}
    	    SqlQueryStatement queryStatement = (SqlQueryStatement)statement;
    		// A select reading from a single source table is skipped. For example, a select whose
    		// main table is a source table and whose GetTables() has size 1 returns false. A
    		// second table, or a non-source main table, lets the pass run.
    		if(queryStatement is SqlSelectStatement 
    				&& queryStatement.GetTable().IsSourceTable() 
					&& ((SqlSelectStatement)queryStatement).GetTables().Size() == 1) {
    			return false;
    		}
    		return true;
		}
		private IList<Exception> Warns;
	}

	/// <summary>
	/// The RightJoin option is carried out by a single ToLeftCrossJoin step.
	/// </summary>
	internal sealed class ToLeftJoin:StatementNormalization {
		public ToLeftJoin(IDataMetadata metadata, IList<Exception> warns):
		  base(NormalizationOptions.RightJoin, metadata) {
			this.Warns = warns;
		}
		protected internal override void Normalize0(SqlStatement statement) {
			QueryNormalization normalization = new ToLeftCrossJoin(null, this.Warns);
			normalization.Normalize((SqlQueryStatement)statement, this.Metadata);
		}
		protected internal override bool Prenormalize(SqlStatement statement) {
			return StatementNormalization.IsStandardQueryStatement(statement);
		}
		private IList<Exception> Warns;
	}
	/// <summary>
	/// Runs ToMinimumCriteriaHelperEP through a SqlParser and records any failure as a warning.
	/// </summary>
	internal sealed class ToMinimumCriteria: StatementNormalization {
		public ToMinimumCriteria(IDataMetadata metadata, IList<Exception> warns):
		  base(NormalizationOptions.MinimizeCriteria, metadata) {
			this.Warns = warns;
		}
		protected internal override void Normalize0(SqlStatement statement) {
			try {
				new ToMinimumCriteriaHelperEP().Modify(new SqlParser(statement));
			} catch(Exception e) {
				this.Warns.Add(e);
			}
		}
		protected internal override bool Prenormalize(SqlStatement statement) {
			return StatementNormalization.IsStandardQueryStatement(statement);
		}
		private IList<Exception> Warns;

	}
	/// <summary>
	/// Delegates to ToSubstitutedConstantColumn for a standard query.
	/// </summary>
	internal sealed class ToConstantColumn: StatementNormalization {
		public ToConstantColumn(IDataMetadata metadata, IList<Exception> warns):
		  base(NormalizationOptions.ConstantColumn, metadata) {
			this.Warns = warns;
		}
		protected internal override void Normalize0(SqlStatement statement) {
			ToSubstitutedConstantColumn normalization = new ToSubstitutedConstantColumn(null, this.Warns);
			normalization.Normalize((SqlQueryStatement)statement, this.Metadata);
		}
		protected internal override bool Prenormalize(SqlStatement statement) {
			return StatementNormalization.IsStandardQueryStatement(statement);
		}
		private IList<Exception> Warns;
	}
	/// <summary>
	/// Runs ToValidGroupBy, again passing the statement without a cast.
	/// </summary>
	internal sealed class ToEmptyGroupBy: StatementNormalization {
		public ToEmptyGroupBy(IDataMetadata metadata, IList<Exception> warns):
		  base(NormalizationOptions.EmptyGroupBy, metadata) {
			this.Warns = warns;
		}
		protected internal override void Normalize0(SqlStatement statement) {
			QueryNormalization normalization = new ToValidGroupBy(null, this.Warns);
			normalization.Normalize(statement, this.Metadata);
		}
		/// <summary>
		/// Applies only to a standard query whose GROUP BY exists and has exactly one entry. A null
		/// GROUP BY or one with two or more entries makes it return false.
		/// </summary>
		protected internal override bool Prenormalize(SqlStatement statement) {
    		if(!(StatementNormalization.IsStandardQueryStatement(statement) 
    				&& ((SqlQueryStatement)statement).GetGroupBy() != (null)
    				&& ((SqlQueryStatement)statement).GetGroupBy().Size().Equals(1))) {
    			return false;
    		}
    		return true;
		}
		private IList<Exception> Warns;
	}
	/// <summary>
	/// Runs ToFormulaAliasCleaned through a SqlParser and records any failure as a warning.
	/// </summary>
	internal sealed class ToFormulaAlias: StatementNormalization {
		public ToFormulaAlias(IDataMetadata metadata, IList<Exception> warns):
		  base(NormalizationOptions.FormulaAlias, metadata) {
			this.Warns = warns;
		}
		protected internal override void Normalize0(SqlStatement statement) {
			try {
				new ToFormulaAliasCleaned().Modify(new SqlParser(statement));
			} catch(Exception e) {
				this.Warns.Add(e);
			}
		}
		/// <summary>
		/// Needs a query statement with at least one column, but unlike IsStandardQueryStatement it
		/// does not require a table.
		/// </summary>
		protected internal override bool Prenormalize(SqlStatement statement) {
		    if(!(statement is SqlQueryStatement) 
		    		|| ((SqlQueryStatement)statement).GetColumns().Size().Equals(0)) {
		    	return false;
		    } else {
		    	return true;
		    }
		}
		private IList<Exception> Warns;
	}
	/// <summary>
	/// Delegates to ToQueryJoinWithBrackets for a standard query.
	/// </summary>
	internal sealed class ToNestedJoin:StatementNormalization {
		public ToNestedJoin(IDataMetadata metadata, IList<Exception> warns):
		  base(NormalizationOptions.NestedJoin, metadata) {
			this.Warns = warns;
		}
		protected internal override void Normalize0(SqlStatement statement) {
			QueryNormalization normalization = new ToQueryJoinWithBrackets(null, this.Warns);
			normalization.Normalize((SqlQueryStatement)statement, this.Metadata);
		}
		protected internal override bool Prenormalize(SqlStatement statement) {
			return StatementNormalization.IsStandardQueryStatement(statement);
		}
		private IList<Exception> Warns;
	}
	/// <summary>
	/// Qualifies a statement by visiting it with ToDistinctChecker rather than by the standard
	/// query test.
	/// </summary>
	internal sealed class ToDistinct: StatementNormalization {
		public ToDistinct(IDataMetadata metadata, IList<Exception> warns):
		  base(NormalizationOptions.Distinct, metadata) {
			this.Warns = warns;
		}
		protected internal override void Normalize0(SqlStatement statement) {
			// ToSortedDistinct is wrapped by ToSortedCte, built with its extra true argument, and
			// the call goes to the outer ToSortedCte.
			QueryNormalization normalization = new ToSortedDistinct(null, this.Warns);
			normalization = new ToSortedCte(normalization, this.Warns, true);
			normalization.Normalize((SqlQueryStatement)statement, this.Metadata);
		}
		/// <summary>
		/// If the visit throws, the exception is recorded and the result still comes from whatever
		/// the checker saw before the failure. This test does not check the statement type, so the
		/// cast in Normalize0 relies on the checker.
		/// </summary>
		protected internal override bool Prenormalize(SqlStatement statement) {
			ToDistinctChecker checker = new ToDistinctChecker();
			try {
				statement.Accept(checker);
			} catch(Exception e) {
				this.Warns.Add(e);
			}
			return checker.HasDistinct();
		}
		private IList<Exception> Warns;
	}
}
